using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Shows the value of a parameter proxy as text for WPF bindings. The shown value is the
    /// stored value times multiplyFactor, e.g. 38000 Hz with 0.001 shows as "38.0"; text entered
    /// is parsed and divided by the factor before it is stored.
    /// </summary>
    public class WpfParameterAdapterT<T> : INotifyPropertyChanged
    {
        private readonly IParameterProxyValue<T> source;
        private readonly Func<T, string> toText;
        private readonly Func<string, T> fromText;
        private readonly double multiplyFactor;
        private readonly ObservableCollection<string> valueList = new ObservableCollection<string>();

        /// <summary>
        /// src must implement IParameterProxyValue of T.
        /// </summary>
        public WpfParameterAdapterT(IParameterProxy src, Func<T, string> toText, Func<string, T> fromText, double multiplyFactor)
        {
            source = src as IParameterProxyValue<T>;
            this.toText = toText;
            this.fromText = fromText;
            this.multiplyFactor = multiplyFactor;
            src.ValueChangeEvent += SourceValueChangeEvent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Value
        {
            get { return toText(Scale(source.GetValue(), multiplyFactor)); }
            set
            {
                source.SetValue(Scale(fromText(value), 1.0 / multiplyFactor));
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// The choices, shown the same way as Value.
        /// </summary>
        public ObservableCollection<string> ValueList
        {
            get { return valueList; }
        }

        /// <summary>
        /// Replaces ValueList with the entries of a value list attribute, given in stored units.
        /// Null or empty leaves the list empty.
        /// </summary>
        public void UpdateValueListFromString(string values)
        {
            valueList.Clear();
            if (string.IsNullOrEmpty(values))
            {
                return;
            }
            foreach (string s in values.Split(ParamAttributes.ValueListSeparator[0]))
            {
                valueList.Add(toText(Scale(fromText(s), multiplyFactor)));
            }
        }

        private static T Scale(T value, double factor)
        {
            double scaled = Convert.ToDouble(value, CultureInfo.InvariantCulture) * factor;
            return (T)Convert.ChangeType(scaled, typeof(T), CultureInfo.InvariantCulture);
        }

        private void SourceValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            RaisePropertyChanged("Value");
        }

        private void RaisePropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
