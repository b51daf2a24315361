using System;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a string value.
    /// </summary>
    public class StringParameter : ParameterBase, IGenericParameter<string>
    {
        private string _parameterValue;

        /// <summary>
        /// Raised with the parameter itself and an argument object; ValueChanged is raised after it
        /// with the bare value.
        /// </summary>
        public event ParameterValueChangedEventHandler<StringParameter, string> ParameterValueChanged;

        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ValueChangedHandler<string> ValueChanged;

        public StringParameter()
        {
            _parameterValue = string.Empty;
            parameterType = System.Runtime.InteropServices.VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Initializes a parameter with a name, a description, and a value.
        /// </summary>
        public ParameterBase Initialize(string name, string description, string initialValue)
        {
            doInit(name, description);
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// An equal value is ignored without notifying anyone.
        /// </summary>
        public string Set(string val)
        {
            if (val != _parameterValue)
            {
                _parameterValue = val;
                NotifyValueChanged(_parameterValue);
            }
            return _parameterValue;
        }

        public void SetValue(string val)
        {
            Set(val);
        }

        /// <summary>
        /// Unlike Set, notifies even when the value is unchanged.
        /// </summary>
        public string Update(string val)
        {
            _parameterValue = val;
            NotifyValueChanged(_parameterValue);
            return _parameterValue;
        }

        /// <summary>
        /// The timestamp is stored before Update so subscribers read the new time.
        /// </summary>
        public void TimedUpdate(string val, ulong time)
        {
            timeStamp = time;
            Update(val);
        }

        public override object GetValue()
        {
            return _parameterValue;
        }

        protected override void NotifyEventSubscribers()
        {
            ParameterValueChangedEventHandler<StringParameter, string> handler = ParameterValueChanged;
            if (handler != null)
            {
                handler(this, new ParameterValueChangedEventArgs<string>(_parameterValue, name));
            }
            ValueChangedHandler<string> valueChanged = ValueChanged;
            if (valueChanged != null)
            {
                valueChanged(_parameterValue, timeStamp);
            }
        }

        protected override void CopyTo(out object val)
        {
            val = _parameterValue;
        }

        /// <summary>
        /// A value of another type is stored as its invariant-culture text.
        /// </summary>
        protected override void CopyFrom(object val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = "";
            try
            {
                Set(Convert.ToString(val, CultureInfo.InvariantCulture));
            }
            catch (Exception except)
            {
                result = -1;
                additionalInfo = except.Message;
            }
        }

        public static implicit operator string(StringParameter p)
        {
            return p._parameterValue;
        }

        public override string ToString()
        {
            return _parameterValue;
        }

        public string Value
        {
            get { return _parameterValue; }
            set { Set(value); }
        }
    }
}
