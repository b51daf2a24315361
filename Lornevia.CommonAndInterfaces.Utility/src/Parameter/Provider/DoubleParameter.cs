using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a Double value.
    /// </summary>
    public class DoubleParameter : ParameterBase, IGenericParameter<Double>, IParamValue<Double>, IAttributeValueChanged
    {
        /// <summary>
        /// Raised with the parameter itself and a timestamped argument object; ValueChanged is
        /// raised after it with the bare value.
        /// </summary>
        public event ParameterValueChangedEventHandler<DoubleParameter, Double> ParameterValueChanged;

        private Double _parameterValue;
        private Double _minValue;
        private Double _maxValue;
        private Double _defaultValue;
        private int _precision;

        /// <summary> Default constructor. </summary>
        public DoubleParameter()
        {
            _parameterValue = 0;
            parameterType = VarEnum.VT_R8;
            Precision = 16;
        }

        /// <summary>
        /// Initializer for lists.
        /// </summary>
        ///<param name="name">The name of this parameter.</param>
        ///<param name="description">A description of this parameter.</param>
        ///<param name="initialValue">The initial value of the parameter.</param>
        /// <returns>this.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public ParameterBase Initialize(string name, string description, Double initialValue)
        {
            doInit(name, description);
            // The full Double range is used, so every finite value and both infinities pass the
            // range test.
            valInit(Double.MinValue, Double.MaxValue, 0);
            // Set runs after valInit because the range check reads _minValue and _maxValue. A
            // field still holding 0 means an initial value of 0 is not notified.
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
        public ParameterBase Initialize(string name, string description, Double initialValue, Double minValue, Double maxValue, Double defaultValue)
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
        public Double Set(Double val)
        {
            // An equal value returns early without a range check or notification. NaN never equals
            // itself, so NaN always passes this test and then fails both range tests, so it is
            // never stored.
            if (val != _parameterValue)
            {
                // An out-of-range value is only logged at debug level; the old value stays and is
                // returned, so callers must compare the result to detect rejection.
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
        /// Only a string that parses with invariant culture is applied; any other object or a bad
        /// string returns the current value unchanged.
        /// </summary>
        public Double Set(object val)
        {
            Double d;
            string s = val as string;
            // NumberStyles.Any admits thousands separators, currency symbols and parentheses, so
            // "(1,000)" parses as -1000.
            if (s != null && Double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
            {
                return Set(d);
            }

            return _parameterValue;
        }

        /// <summary>
        /// Update the parameter value. 
        /// Will only report a new value if _minValue &lt;= val &lt;= _maxValue.
        /// </summary>
        ///<param name="val">The new value.</param>
        /// <returns>The (possibly new) value of this parameter.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public Double Update(Double val)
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
        /// The timestamp is stored before Update so the notification carries the new time. The
        /// stamp stays changed even when the value is rejected as out of range.
        /// </summary>
        public void TimedUpdate(Double val, UInt64 time)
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

        public Double Value
        {
            get { return _parameterValue; }
            set { Set(value); }
        }

        /// <summary> Format the value with the current precision. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected string ValueToString()
        {
            // With Precision 16, one third formats as "0.3333333333333333", in the invariant
            // culture like ToString.
            return _parameterValue.ToString(string.Format("G{0}", Precision), CultureInfo.InvariantCulture);
        }

        /// <summary> Notify all subscribers that the value has been changed. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        protected override void NotifyEventSubscribers()
        {
            if (ParameterValueChanged != null)
            {
                ParameterValueChanged(this, new ParameterValueChangedEventArgs<Double>(_parameterValue, name, timeStamp));
            }
            if (ValueChanged != null)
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
            // Passing the current timestamp makes timeUpdate false, so this path always goes
            // through Set and skips equal values.
            CopyFromByTime(val, timeStamp, out result, out additionalInfo);
        }

        override protected void CopyFromByTime(object val, UInt64 time, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = "";
            // A differing time forces a notification through TimedUpdate even when the value is
            // unchanged.
            Boolean timeUpdate = timeStamp != time;
            // A null val throws NullReferenceException here instead of returning an error code.
            Type t = val.GetType();

            // First check if val is of type Double. If it is, use Set(val) directly
            if (t == typeof(Double))
            {
                if (timeUpdate)
                    TimedUpdate((Double)val, time);
                else
                    Set((Double)val);
                return;
            }

            // Check if it is a string. If it is, parse it to a Double.
            if (t == typeof(string))
            {
                try
                {
                    // Double.Parse without a styles argument is stricter than Set(object): no
                    // currency symbols or parentheses are accepted.
                    Double i = Double.Parse((string)val, CultureInfo.InvariantCulture);
                    if (timeUpdate)
                        TimedUpdate(i, time);
                    else
                        Set(i);
                }
                catch (FormatException fe)
                {
                    // String does not contain a valid double
                    result = -2;
                    additionalInfo = fe.Message;
                }
                catch (ArgumentOutOfRangeException ae)
                {
                    // String does not contain a valid double
                    result = -9;
                    additionalInfo = ae.Message;
                }
                catch (Exception e)
                {
                    result = -1;
                    additionalInfo = e.Message;
                }
            }
            else
            {
                // Try converting it
                try
                {
                    Double i = Convert.ToDouble(val);
                    if (timeUpdate)
                        TimedUpdate(i, time);
                    else
                        Set(i);
                }
                catch (InvalidCastException ice)
                {
                    // Value was not a number
                    result = -8;
                    additionalInfo = ice.Message;
                }
                catch (Exception e)
                {
                    result = -1;
                    additionalInfo = e.Message;
                }
            }
        }

        static public implicit operator Double(DoubleParameter p)
        {
            return p._parameterValue;
        }

        /// <summary>
        /// p must not be null or this throws; comparing with NaN always yields false, so != yields
        /// true.
        /// </summary>
        public static bool operator ==(DoubleParameter p, Double i)
        {
            return p._parameterValue == i;
        }

        public static bool operator !=(DoubleParameter p, Double i)
        {
            return (p == i) == false;
        }

        public static Double operator +(DoubleParameter p, Double d)
        {
            return p.Value + d;
        }

        public static Double operator -(DoubleParameter p, Double d)
        {
            return p.Value - d;
        }

        /// <summary>
        /// The value is compared with Double.Equals, which treats NaN as equal to NaN, unlike the
        /// == operator.
        /// </summary>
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

            DoubleParameter p = (DoubleParameter)obj;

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
            // Only the value is hashed, so equal parameters hash equal, but the hash changes
            // whenever the value changes.
            return _parameterValue.GetHashCode();
        }

        //  Override the ToString method:
        public override string ToString()
        {
            return _parameterValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value in the given format, as the echogram writes it into its subscription commands.
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            return _parameterValue.ToString(format, provider);
        }

        public Double MaxValue
        {
            get { return _maxValue; }
            // Range limits are not checked against the current value; narrowing them leaves an
            // out-of-range value in place.
            set { _maxValue = value; UpdateAttribute(ParamAttributes.Maximum, _maxValue); }
        }

        public Double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; UpdateAttribute(ParamAttributes.Minimum, _minValue); }
        }

        public Double DefaultValue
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
        private void valInit(Double min, Double max, Double def)
        {
            // Fields are set before the attributes are added so the attributes carry the new
            // limits.
            _minValue = min;
            _maxValue = max;
            _defaultValue = def;
            AddAttribute(ParamAttributes.Minimum, _minValue);
            AddAttribute(ParamAttributes.Maximum, _maxValue);
            AddAttribute(ParamAttributes.Default, _defaultValue);
        }

        public UInt64 Timestamp { get { return timeStamp; } }

        public event ValueChangedHandler<Double> ValueChanged;
    }
}
