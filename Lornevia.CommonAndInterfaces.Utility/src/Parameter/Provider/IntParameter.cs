using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// IntParameter.
    /// </summary>
    public class IntParameter : ParameterBase, IIntParameter
    {
        #region Private attributes
        private int _parameterValue;
        private int _minValue;
        private int _maxValue;
        private int _defaultValue;
        #endregion

        #region events
        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ParameterValueChangedEventHandler<IntParameter, int> ParameterValueChanged;

        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ValueChangedHandler<int> ValueChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs an int parameter
        /// </summary>
        public IntParameter()
        {
            // Min and max are left at zero here, so until Initialize sets them, Set and Update
            // accept only zero.
            _parameterValue = 0;
            parameterType = System.Runtime.InteropServices.VarEnum.VT_I4;
        }

        /// <summary>
        /// Constructs an int parameter
        /// </summary>
        public IntParameter(string name, string description, int initialValue)
        {
            parameterType = System.Runtime.InteropServices.VarEnum.VT_I4;
            Initialize(name, description, initialValue);
        }
        #endregion

        #region Virtuals

        /// <summary>
        /// Initializes a parameter with a name, a description, and a value.
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="initialValue">The initial value of the parameter</param>
        public ParameterBase Initialize(string name, string description, int initialValue)
        {
            // The range is opened to the full int span before Set, so any initial value is
            // accepted. These are plain field writes, so no Minimum or Maximum attribute is
            // published.
            _minValue = int.MinValue;
            _maxValue = int.MaxValue;
            // The default goes through the property, so a Default attribute is updated, unlike the
            // bounds above.
            DefaultValue = 0;
            // doInit runs before the value is set so that name is available for any range log
            // message that Set writes.
            doInit(name, description);
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// Initializes a parameter with a name, a description, a value, a min val, a max value, and a default value
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="initialValue">The initial value of the parameter</param>
        /// <param name="minValue">The minimum value of the parameter</param>
        /// <param name="maxValue">The maximum value of the parameter</param>
        /// <param name="defaultValue">The default value of the parameter</param>
        public ParameterBase Initialize(string name, string description, int initialValue, int minValue, int maxValue, int defaultValue)
        {
            doInit(name, description);
            // Bounds must be in place before Set, otherwise the initial value would be checked
            // against the old range.
            valInit(minValue, maxValue, defaultValue);
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The new int value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public int Set(int val)
        {
            // An equal value is ignored without notifying anyone. This differs from Update, which
            // notifies on every value that is in range.
            if (val != _parameterValue)
            {
                // Out-of-range values are logged and dropped, not clamped. The old value is kept
                // and the caller sees it in the return value. For example, with a maximum of 10,
                // Set(12) returns the previous value.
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
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The new value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public int Set(object val)
        {
            // The argument is ignored and nothing changes; this only returns the current value.
            return _parameterValue;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The new int value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public int Update(int val)
        {
            // Unlike Set, there is no equality check here, so an in-range value notifies even when
            // it is unchanged. Out-of-range values are still rejected.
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
        /// Updates the parameter value with a timestamp
        /// </summary>
        /// <param name="val">The new value of the parameter</param>
        /// <param name="time">Timestamp for the new value</param>
        public void TimedUpdate(int val, ulong time)
        {
            // The timestamp is stored before Update so subscribers read the new time. It is stored
            // even if the value is then rejected as out of range.
            timeStamp = time;
            Update(val);
        }

        /// <summary>
        /// Gets the value of the parameter as an object, which can be int or float
        /// type. IParameter.GetValue() is used by state manager
        /// </summary>
        /// <returns>value of the parameter</returns>
        public override object GetValue()
        {
            return _parameterValue;
        }

        /// <summary>
        /// Notifies all subscribers of a paramater value change
        /// </summary>
        protected override void NotifyEventSubscribers()
        {
            // The event is read twice here, so it should not be unsubscribed from another thread
            // between the check and the call. ValueChanged below uses a local copy to avoid this.
            if (ParameterValueChanged != null)
            {
                ParameterValueChanged(this, 
                    new ParameterValueChangedEventArgs<int>(_parameterValue, name));
            }
            ValueChangedHandler<int> handler = ValueChanged;
            if (handler != null)
            {
                handler(_parameterValue, timeStamp);
            }
        }

        /// <summary>
        /// Copies the value of the parameter to the input object
        /// </summary>
        /// <param name="val">Output parameter which gets the value of this parameter</param>
        protected override void CopyTo(out object val)
        {
            val = _parameterValue;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The new value of the parameter</param>
        /// <param name="result">The result of the operation</param>
        /// <param name="additionalInfo">Additional information for the user</param>
        protected override void CopyFrom(object val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = "";
            try
            {
                // Strings are parsed with int.Parse using the current culture. Any other type goes
                // through Convert.ToInt32, which can round doubles and throws OverflowException
                // outside the int range; that maps to result -1.
                if (val.GetType() == typeof(string))
                {
                    Set(int.Parse((string)val));
                }
                else
                {
                    Set(System.Convert.ToInt32(val));
                }
            }
            catch (System.InvalidCastException exp)
            {
                result = -8;
                additionalInfo = exp.Message;
            }
            catch (System.ArgumentOutOfRangeException argExcept)
            {
                result = -9;
                additionalInfo = argExcept.Message;
            }
            catch (System.Exception except)
            {
                result = -1;
                additionalInfo = except.Message;
            }
        }

        /// <summary>
        /// The value of the parameter will be returned if a cast from an intParameter to an int is made.
        /// </summary>
        /// <param name="p">The parameter value which will be cast to an int</param>
        /// <returns>The value of the IntParameter</returns>
        public static implicit operator int(IntParameter p)
        {
            // Both conversions dereference p, so a null IntParameter throws.
            return p._parameterValue;
        }

        /// <summary>
        /// This function is to facilitate implicit conversion to boolean
        /// Any int values other than 0 will be evaluated to true
        /// </summary>
        /// <param name="p">The int parameter object</param>
        /// <returns>The int parameter cast into a boolean</returns>
        public static implicit operator bool(IntParameter p)
        {
            return p._parameterValue != 0;
        }

        /// <summary>
        /// Returns true if p.parameterValue is the same as i
        /// </summary>
        /// <param name="p">The parameter to check the == operator on</param>
        /// <param name="i">The int to compare with p._parameterValue</param>
        /// <returns>The result of the comparison</returns>
        public static bool operator ==(IntParameter p, int i)
        {
            // Only the value is compared, not the name. A null p throws NullReferenceException.
            return p._parameterValue == i;
        }

        /// <summary>
        /// Returns false if p.parameterValue is the same as i
        /// </summary>
        /// <param name="p">The parameter to check the != operator on</param>
        /// <param name="i">The int to compare with p._parameterValue</param>
        /// <returns>The result of the comparison</returns>
        public static bool operator !=(IntParameter p, int i)
        {
            return !(p == i);
        }

        /// <summary>
        /// Checks if the parameterValue, name, and type are the same.
        /// </summary>
        /// <param name="obj">The object to be compared with this object.</param>
        /// <returns>True if the objects are the same, else it returns false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            IntParameter otherp = (IntParameter)obj;
            if (!_parameterValue.Equals(otherp._parameterValue))
            {
                return false;
            }
            // name must be non-null on this instance, or this comparison throws.
            if (!this.name.Equals(otherp.name))
            {
                return false;
            }
            // This compares parameterType with itself, so the type never causes inequality.
            if (!parameterType.Equals(this.parameterType))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetHashCode for an int parameter
        /// </summary>
        /// <returns>Returns the hashcode for this object</returns>
        public override int GetHashCode()
        {
            // The hash uses only the value, so it changes whenever the value changes. A parameter
            // stored in a hashed collection is lost after Set.
            return _parameterValue.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of the int parameter
        /// </summary>
        /// <returns>A string representation of the int parameter</returns>
        public override string ToString()
        {
            return _parameterValue.ToString();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Sets/gets the the value of the parameter
        /// </summary>
        /// <remarks>
        /// The setter uses the polling method Set(int)
        /// </remarks>
        public int Value
        {
            get { return _parameterValue; }
            // The setter follows Set's rules: unchanged values do not notify, and out-of-range
            // values are silently kept out.
            set { Set(value); }
        }

        /// <summary>
        /// Provides the timestamp field in a readable manner
        /// </summary>
        public ulong Timestamp
        {
            get { return timeStamp; }
        }

        /// <summary>
        /// Sets/gets the maximum value of the parameter
        /// </summary>
        public int MaxValue
        {
            get { return _maxValue; }
            set
            {
                // Changing a bound does not recheck the current value, so it can end up outside
                // the new range.
                _maxValue = value;
                UpdateAttribute(Interop.ParameterText.ParamAttributes.Maximum, _maxValue);
            }
        }

        /// <summary>
        /// Sets/gets the minimum value of the parameter
        /// </summary>
        public int MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                UpdateAttribute(Interop.ParameterText.ParamAttributes.Minimum, _minValue);
            }
        }

        /// <summary>
        /// Sets/gets the default value of the parameter
        /// </summary>
        public int DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                UpdateAttribute(Interop.ParameterText.ParamAttributes.Default, _defaultValue);
            }
        }
        #endregion

        #region Private functions
        /// <summary>
        /// AddAttribute, not UpdateAttribute, is used here. It runs once per Initialize with range;
        /// calling that overload twice would add the attributes again.
        /// </summary>
        private void valInit(int min, int max, int def)
        {
            _minValue = min;
            _maxValue = max;
            _defaultValue = def;
            AddAttribute(Interop.ParameterText.ParamAttributes.Minimum, _minValue);
            AddAttribute(Interop.ParameterText.ParamAttributes.Maximum, _maxValue);
            AddAttribute(Interop.ParameterText.ParamAttributes.Default, _defaultValue);
        }
        #endregion
    }
}
