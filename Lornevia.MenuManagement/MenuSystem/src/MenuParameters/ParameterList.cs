using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The pick list of a list parameter. Its items come from the parameter node's "list" attribute
    /// (or a List child's text) and later from the parameter's value list, each "value" or
    /// "value|text", separated by ';'. Selecting an item sets the parameter to its value.
    /// </summary>
    public class ParameterList : List<IParameterShowValues>, IParameterList
    {
        private readonly ILanguageManager _languageManager;
        private readonly List<string> _values = new List<string>();
        private int _selectedIndex = -1;

        public event EventHandler<ListIndexEventArgs> OnListIndexChanged;

        public ParameterList(ILanguageManager languageManager, XmlNode parameterNode)
        {
            _languageManager = languageManager;
            var listNode = parameterNode.SelectSingleNode("List");
            UpdateList(XmlUtilities.GetXmlAttribute(parameterNode, "list", listNode != null ? listNode.InnerText : ""), "");
        }

        public IDisplayButtonParameter Parameter { get; set; }

        public string Namespace { get; set; }

        public int? Auto { get; set; }

        /// <summary>
        /// Setting a valid index sets the parameter to the item's value and raises OnListIndexChanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < 0 || value >= Count)
                    return;
                _selectedIndex = value;
                if (Parameter != null)
                    Parameter.InternalValue = _values[value];
                RaiseListIndexChanged();
            }
        }

        /// <summary>
        /// An empty list leaves the items as they are; the item whose value is defaultValue gets "*".
        /// </summary>
        public void UpdateList(string list, string defaultValue)
        {
            if (string.IsNullOrEmpty(list))
                return;
            Clear();
            _values.Clear();
            foreach (var entry in list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var valueAndText = entry.Split('|');
                string text = valueAndText.Length == 2 ? valueAndText[1] : entry;
                _values.Add(valueAndText[0]);
                Add(new ParameterShowValues(Translate(text), valueAndText[0] == defaultValue ? "*" : string.Empty, text));
            }
        }

        /// <summary>
        /// Selects the item holding the value the parameter reports, without setting the parameter.
        /// </summary>
        public void SelectListParameter(string value)
        {
            int index = _values.IndexOf(value);
            if (index >= 0 && index != _selectedIndex)
            {
                _selectedIndex = index;
                RaiseListIndexChanged();
            }
        }

        /// <summary>
        /// The list's values, given in the shown unit, as internal values; null when the list is not
        /// numeric or there is no unit.
        /// </summary>
        public List<string> GetUnitValueList(IEngineeringUnit unit)
        {
            if (unit == null)
                return null;
            var internalValues = new List<string>(_values.Count);
            foreach (var value in _values)
            {
                double number;
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return null;
                internalValues.Add(unit.InternalValue(number).ToString(CultureInfo.InvariantCulture));
            }
            return internalValues;
        }

        /// <summary>
        /// Selects the item nearest the parameter's value in the unit; with setValueToNearest the
        /// parameter is set to it.
        /// </summary>
        public void SelectNearest(IEngineeringUnit unit, bool setValueToNearest)
        {
            var internalValues = GetUnitValueList(unit);
            double current;
            if (internalValues == null || Parameter == null ||
                !double.TryParse(Parameter.InternalValue, NumberStyles.Float, CultureInfo.InvariantCulture, out current))
                return;
            int nearest = 0;
            for (int i = 1; i < internalValues.Count; i++)
            {
                if (Math.Abs(double.Parse(internalValues[i], CultureInfo.InvariantCulture) - current) <
                    Math.Abs(double.Parse(internalValues[nearest], CultureInfo.InvariantCulture) - current))
                    nearest = i;
            }
            _selectedIndex = nearest;
            if (setValueToNearest)
                Parameter.InternalValue = internalValues[nearest];
            RaiseListIndexChanged();
        }

        private string Translate(string text)
        {
            if (_languageManager == null)
                return text;
            return string.IsNullOrEmpty(Namespace) ? _languageManager.GetString(text) : _languageManager.GetString(Namespace, text);
        }

        private void RaiseListIndexChanged()
        {
            if (OnListIndexChanged != null)
                OnListIndexChanged(this, new ListIndexEventArgs(_selectedIndex));
        }
    }
}
