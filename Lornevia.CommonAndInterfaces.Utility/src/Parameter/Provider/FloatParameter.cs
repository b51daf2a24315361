using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a float value.
    /// </summary>
    public class FloatParameter : ParameterBase, IGenericParameter<float>, IParamValue<float>, IAttributeValueChanged
    {
        /// <summary>
        /// Raised with the parameter itself and a timestamped argument object; ValueChanged is
        /// raised after it.
        /// </summary>
        public event ParameterValueChangedEventHandler<FloatParameter, float> ParameterValueChanged;

        private float _parameterValue;
        private float _minValue;
        private float _maxValue;
        private float _defaultValue;
        private int _precision;

        /// <summary>Default constructor.</summary>
        public FloatParameter()
        {
            _parameterValue = 0;
            parameterType = VarEnum.VT_R4;
            // Precision 8 is enough to round-trip a single-precision value with the G format.
            Precision = 8;
        }

        /// <summary>
        /// Initializer for lists.
        /// </summary>
        ///<param name="name">The name of this parameter.</param>
        ///<param name="description">A description of this parameter.</param>
        ///<param name="initialValue">The initial value of the parameter.</param>
        /// <returns>this.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public ParameterBase Initialize(string name, string description, float initialValue)
        {
            doInit(name, description);
            // The full float range is used, so every finite float and both infinities pass the
            // range test.
            valInit(float.MinValue, float.MaxValue, 0);
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// Initializer for most cases.
        /// </summary>
        ///<param name="name">The name of this parameter.</param>
        ///<param name="description">A description of this parameter.</param>
        ///<param name="initialValue">The initial value.</param>
        ///<param name="minValue">The minimum value supported.</param>
        ///<param name="maxValue">The maximum value supported.</param>
        ///<param name="defaultValue">The default value. </param>
        /// <returns>this.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public ParameterBase Initialize(string name, string description, float initialValue, float minValue, float maxValue, float defaultValue)
        {
            doInit(name, description);
            valInit(minValue, maxValue, defaultValue);
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// Update the parameter value.
        /// Will not be updated if val is identical to last value.
        /// Will only report a valid value if _minValue &lt;= val &lt;= _maxValue.
        /// </summary>
        ///<param name="val">The new value.</param>
        /// <returns>The (possibly) new value.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public float Set(float val)
        {
            // NaN never equals the stored value and fails both range tests, so it is never stored.
            if (val != _parameterValue)
            {
                // Out-of-range values are only logged; the previous value stays and is returned.
                if (val > _maxValue)
                {
                    MsgLog.LogDebugMessage(string.Format("Parameter value {0} = {1} is above maxValue ({2})", name, val, _maxValue));
                }
                else if (val < _minValue)
                {
                    MsgLog.LogDebugMessage(string.Format("Parameter value {0} = {1} is below minValue ({2})", name, val, _minValue));
                }
                else
                {
                    _parameterValue = val;

                    NotifyValueChanged(_parameterValue);
                }
            }
            return _parameterValue;
        }
        
        /// <summary>
        /// Ignores its argument entirely and returns the current value.
        /// </summary>
        public float Set(object val)
        {
            return _parameterValue;
        }

        /// <summary>
        /// Update the parameter value. 
        /// Will only report a new value if _minValue &lt;= val &lt;= _maxValue.
        /// </summary>
        ///<param name="val">The new value.</param>
        /// <returns>The (possibly new) value of this parameter.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public float Update(float val)
        {
            if (val > _maxValue)
            {
                MsgLog.LogDebugMessage(string.Format("Parameter value {0} = {1} is above maxValue ({2})", name, val, _maxValue));
            }
            else if (val < _minValue)
            {
                MsgLog.LogDebugMessage(string.Format("Parameter value {0} = {1} is below minValue ({2})", name, val, _minValue));
            }
            else
            {
                _parameterValue = val;

                NotifyValueChanged(_parameterValue);
            }
            return _parameterValue;
        }

        /// <summary>
        /// The timestamp is stored before Update so the notification carries it, even if the value
        /// is rejected.
        /// </summary>
        public void TimedUpdate(float val, UInt64 time)
        {
            timeStamp = time;
            Update(val);
        }

        /// <summary> Get the parameter value. </summary>
        ///<returns>parameter value</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        override public object GetValue()
        {
            return _parameterValue;
        }

        public int Precision
        {
            get { return _precision; }
            set
            {
                _precision = value;
                UpdateAttribute(ParamAttributes.Precision, Precision);
            }
        }

        /// <summary> Format the value with the current precision. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected string ValueToString()
        {
            return _parameterValue.ToString(string.Format("G{0}", Precision), CultureInfo.InvariantCulture);
        }

        /// <summary> Notify all subscribers that the value has been changed. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        protected override void NotifyEventSubscribers()
        {
            if (ParameterValueChanged != null)
            {
                ParameterValueChanged(this, new ParameterValueChangedEventArgs<float>(_parameterValue, name, timeStamp));
            }
            if(ValueChanged != null)
            {
                ValueChanged(_parameterValue, timeStamp);
            }
        }

        /// <summary> Copy the value to the output object. </summary>
        ///<param name="val">Object to write to.</param>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected void CopyTo(out object val)
        {
            val = _parameterValue;
        }

        /// <summary> Copy the input object to the value. </summary>
        ///<param name="val">Object to read from.</param>
        ///<param name="result">Error code, 0 if no error.</param>
        ///<param name="additionalInfo">Additional info, like error message (if any).</param>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected void CopyFrom(object val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = "";

            // First check if val is of type float. If it is, use Set(val) directly
            Type t = val.GetType();
            // Always goes through Set, so an equal value never notifies here.
            if (t == typeof(float))
            {
                Set((float)val);
                return;
            }

            // Check if it is a string. If it is, parse it to a float.
            if (t == typeof(string))
            {
                // Parse and conversion failures are not caught here and propagate to the caller;
                // result stays 0 only on success.
                Set(float.Parse((string) val, CultureInfo.InvariantCulture));
                return;
            }

            // Try converting it
            Set(Convert.ToSingle(val));
        }

        static public implicit operator float(FloatParameter p)
        {
            return p._parameterValue;
        }

        public static bool operator ==(FloatParameter p, float i)
        {
            return p._parameterValue == i;
        }

        public static bool operator !=(FloatParameter p, float i)
        {
            return (p == i) == false;
        }

        public override bool Equals(object obj)
        {
            //Check for null and compare run-time types.
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }

            FloatParameter p = (FloatParameter) obj;

            // float.Equals treats NaN as equal to NaN, unlike the == operator.
            if (!_parameterValue.Equals(p._parameterValue))
            {
                return false;
            }

            if (!name.Equals(p.name))
            {
                return false;
            }

            if (!parameterType.Equals(parameterType))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Only the value is hashed, so the hash changes whenever the value changes.
            return _parameterValue.GetHashCode();
        }

        //  Override the ToString method:
        public override string ToString()
        {
            return _parameterValue.ToString(CultureInfo.InvariantCulture);
        }

        public float Value
        {
            get { return _parameterValue; }
            set { Set(value); }
        }

        public float MaxValue
        {
            get { return _maxValue; }
            // Limits are not checked against the current value; narrowing them leaves it in place.
            set { _maxValue = value; UpdateAttribute(ParamAttributes.Maximum, _maxValue); }
        }

        public float MinValue
        {
            get { return _minValue; }
            set { _minValue = value; UpdateAttribute(ParamAttributes.Minimum, _minValue); }
        }

        public float DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; UpdateAttribute(ParamAttributes.Default, _defaultValue); }
        }

        /// <summary>
        /// Helper method for parameter init.
        /// </summary>
        ///<param name="min">The minimum value.</param>
        ///<param name="max">The maximum value.</param>
        ///<param name="def">The default value.</param>
        private void valInit(float min, float max, float def)
        {
            _minValue = min;
            _maxValue = max;
            _defaultValue = def;
            AddAttribute(ParamAttributes.Minimum, _minValue);
            AddAttribute(ParamAttributes.Maximum, _maxValue);
            AddAttribute(ParamAttributes.Default, _defaultValue);
        }

        public UInt64 Timestamp { get { return TimeStamp; } }

        public event ValueChangedHandler<float> ValueChanged;
    }
}
