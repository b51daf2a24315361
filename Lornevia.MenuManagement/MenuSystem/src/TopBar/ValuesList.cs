using System;
using System.Collections.Generic;
using System.Text;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// The readouts the top bar knows and whether each is shown, kept as the "ValuesList" parameter
    /// in the form "Name|1;Name|0;" (1 shown, 0 hidden).
    /// </summary>
    public class ValuesList
    {
        /// <summary>
        /// One readout: registered when the top bar holds it, otherwise only named by a restored list.
        /// </summary>
        public class ValueItem : IValueItem
        {
            public ValueItem(string name, string shortName, bool isVisible, bool isRegistered)
            {
                Name = name;
                ShortName = shortName;
                IsVisible = isVisible;
                IsRegistered = isRegistered;
            }

            public string Name { get; private set; }

            public string ShortName { get; private set; }

            public bool IsRegistered { get; set; }

            public bool IsVisible { get; set; }
        }

        private readonly StringParameter _valuesListParameter = new StringParameter();

        public event EventHandler OnValuesListChanged;

        public ValuesList(ParameterProvider parameterProvider)
        {
            ValueItemDictionary = new Dictionary<string, IValueItem>();
            parameterProvider.Add(_valuesListParameter.Initialize("ValuesList", "Top bar readouts shown: Name|1 (shown) or Name|0 (hidden), separated by ;", ""));
            parameterProvider.ParameterChanged += ParameterProviderParameterChanged;
        }

        public Dictionary<string, IValueItem> ValueItemDictionary { get; private set; }

        /// <summary>
        /// Setting it updates the visibility of the listed readouts (adding the unknown ones as not
        /// registered) and raises OnValuesListChanged.
        /// </summary>
        public string ValuesListString
        {
            get
            {
                var sb = new StringBuilder();
                foreach (IValueItem item in ValueItemDictionary.Values)
                {
                    sb.Append(item.Name + "|" + (item.IsVisible ? "1" : "0") + ";");
                }
                return sb.ToString();
            }
            set
            {
                foreach (string entry in (value ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] nameAndFlag = entry.Split('|');
                    if (nameAndFlag.Length != 2)
                        continue;
                    bool visible = nameAndFlag[1] == "1";
                    IValueItem known;
                    if (ValueItemDictionary.TryGetValue(nameAndFlag[0], out known))
                        ((ValueItem)known).IsVisible = visible;
                    else
                        ValueItemDictionary.Add(nameAndFlag[0], new ValueItem(nameAndFlag[0], "", visible, false));
                }
                if (OnValuesListChanged != null)
                    OnValuesListChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A readout the list does not name is shown.
        /// </summary>
        public bool IsItemVisible(string name)
        {
            IValueItem item;
            return !ValueItemDictionary.TryGetValue(name, out item) || item.IsVisible;
        }

        /// <summary>
        /// Puts the item in the list; a visibility already listed for its name (restored earlier) wins
        /// over the item's own. With notify set, OnValuesListChanged is raised.
        /// </summary>
        public void UpdateItem(ValueItem item, bool notify)
        {
            IValueItem known;
            if (ValueItemDictionary.TryGetValue(item.Name, out known))
                item.IsVisible = known.IsVisible;
            ValueItemDictionary[item.Name] = item;
            if (notify && OnValuesListChanged != null)
                OnValuesListChanged(this, EventArgs.Empty);
        }

        private void ParameterProviderParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            if (args.Name == "ValuesList")
                ValuesListString = _valuesListParameter.Value;
        }
    }
}
