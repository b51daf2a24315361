/*
 * Collects the telegram values named in a semicolon-separated list into one dictionary. On
 * FlushValues it hands the whole group, with its name, its telegram name and a timestamp, to any
 * subscribers of OnGroupValueChanged.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams
{
    public class ValueGroup : IValueGroup
    {
        internal readonly Dictionary<string, ITelegramValue> ValueList = new Dictionary<string, ITelegramValue>();

        public ValueGroup(string name, string valueNames, string telegramName)
        {
            // Only the name and the value name list are required, and TelegramName may be null.
            if (name == null || valueNames == null )
                throw new ArgumentNullException();

            Name = name;
            ValueNames = valueNames;
            TelegramName = telegramName;
        }

        public string Name { get; internal set; }
        public string TelegramName { get; internal set; }
        
        public string ValueNames { get; internal set; }

        public event OnGroupValueChangedEventHandler OnGroupValueChanged;

        public void AddValue(ITelegramValue telegramValue)
        {
            // A value is stored only when its name appears in the list. A name listed twice, or a
            // value added twice, makes Dictionary.Add throw.
            foreach (string item in ValueNames.Split(';')) 
            {
               if (item == telegramValue.Name)
                  ValueList.Add(telegramValue.Name, telegramValue);
            }
        }
        public void FlushValues(ulong time)
        {
            // Without subscribers, flushing does nothing.
            if (OnGroupValueChanged != null)
                OnGroupValueChanged(Name, TelegramName, time, ValueList);
        }
    }
}
