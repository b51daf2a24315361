using System;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a bool value. Subscribers and
    /// readers through the provider get the value as an int, 1 for true and 0 for false.
    /// </summary>
    public class BoolParameter : ParameterBase, IGenericParameter<bool>
    {
        private bool _parameterValue;

        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ParameterValueChangedEventHandler<BoolParameter, bool> ParameterValueChanged;

        public BoolParameter()
        {
            _parameterValue = false;
            parameterType = System.Runtime.InteropServices.VarEnum.VT_I4;
        }

        /// <summary>
        /// Initializes a parameter with a name, a description, and a value.
        /// </summary>
        public ParameterBase Initialize(string name, string description, bool initialValue)
        {
            doInit(name, description);
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// An equal value is ignored without notifying anyone.
        /// </summary>
        public bool Set(bool val)
        {
            if (val != _parameterValue)
            {
                _parameterValue = val;
                NotifyValueChanged(GetValue());
            }
            return _parameterValue;
        }

        /// <summary>
        /// Updates the parameter value with a timestamp; notifies even when the value is unchanged.
        /// </summary>
        public void TimedUpdate(bool val, ulong time)
        {
            timeStamp = time;
            _parameterValue = val;
            NotifyValueChanged(GetValue());
        }

        public override object GetValue()
        {
            return _parameterValue ? 1 : 0;
        }

        protected override void NotifyEventSubscribers()
        {
            ParameterValueChangedEventHandler<BoolParameter, bool> handler = ParameterValueChanged;
            if (handler != null)
            {
                handler(this, new ParameterValueChangedEventArgs<bool>(_parameterValue, name));
            }
        }

        protected override void CopyTo(out object val)
        {
            val = GetValue();
        }

        /// <summary>
        /// Any value that converts to a nonzero int is true, e.g. true, 1 or "1".
        /// </summary>
        protected override void CopyFrom(object val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = "";
            try
            {
                Set(Convert.ToInt32(val) != 0);
            }
            catch (InvalidCastException exp)
            {
                result = -8;
                additionalInfo = exp.Message;
            }
            catch (Exception except)
            {
                result = -1;
                additionalInfo = except.Message;
            }
        }

        public static implicit operator bool(BoolParameter p)
        {
            return p._parameterValue;
        }

        public bool Value
        {
            get { return _parameterValue; }
            set { Set(value); }
        }
    }
}
