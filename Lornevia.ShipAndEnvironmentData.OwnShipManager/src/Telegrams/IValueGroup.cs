/*
 * Defines a named group of telegram values tied to one telegram; values are added one at a time,
 * FlushValues takes a time, and the change event carries group name, telegram name, a time and a
 * string-keyed dictionary of values.
 */
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams
{
    using System.Collections.Generic;

    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.Utility.Parameter.Provider;

    public delegate void OnGroupValueChangedEventHandler(
        string groupName,
        string telegramName, 
        ulong time,
        Dictionary<string, ITelegramValue> valueList);

    public interface IValueGroup
    {
        event OnGroupValueChangedEventHandler OnGroupValueChanged;
        string Name { get; }
        string TelegramName { get; }
        string ValueNames { get; }
        void AddValue(ITelegramValue telegramValue);
        void FlushValues(ulong time);
    }
}
