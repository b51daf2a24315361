using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region LongLongParameter
    /// <summary>
    /// LongLongParameter.
    /// </summary>
    public class LongLongParameter : ParameterBase, IGenericParameter<ulong>, IParamValue<ulong>
    {
        #region Private attributes
        private ulong _parameterValue;
        private ulong _minValue;
        private ulong _maxValue;
        private ulong _defaultValue;
        #endregion

        #region events
        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ParameterValueChangedEventHandler<LongLongParameter, ulong> ParameterValueChanged;

        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ValueChangedHandler<ulong> ValueChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a long long parameter
        /// </summary>
        public LongLongParameter()
        {
            _parameterValue = 0;
            // VT_I8 is a signed 64-bit tag, but the value held here is an unsigned ulong.
            parameterType = System.Runtime.InteropServices.VarEnum.VT_I8;
        }
        #endregion

        #region Virtuals
        /// <summary>
        /// Initializes a parameter with a name, a description, and a value.
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="initialValue">The initial value of the parameter</param>
        public ParameterBase Initialize(string name, string description, ulong initialValue)
        {
            doInit(name, description);
            // The range starts as the full ulong span, so any initial value is accepted. Unlike
            // IntParameter, the attributes are added here.
            valInit(0, ulong.MaxValue, 0);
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
        public ParameterBase Initialize(string name, string description, ulong initialValue, ulong minValue, ulong maxValue, ulong defaultValue)
        {
            doInit(name, description);
            valInit(minValue, maxValue, defaultValue);
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The new int value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public ulong Set(ulong val)
        {
            // An equal value is ignored without notifying. Out-of-range values are logged and kept
            // out, with no clamping.
            if (val != _parameterValue)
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
            }
            return _parameterValue;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The new value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public ulong Set(object val)
        {
            // The argument is ignored; this only returns the current value.
            return _parameterValue;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The new int value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public ulong Update(ulong val)
        {
            // There is no equality check, so every in-range value notifies, even when unchanged.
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
        public void TimedUpdate(ulong val, ulong time)
        {
            // The timestamp is stored before Update so subscribers see it, even if the value is
            // then rejected.
            timeStamp = time;
            Update(val);
        }

        /// <summary>
        /// Gets the value of the parameter as an object, which can be long long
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
            // The event is read twice; ValueChanged below is copied to a local first to avoid a
            // race with unsubscribing.
            if (ParameterValueChanged != null)
            {
                ParameterValueChanged(this, 
                    new ParameterValueChangedEventArgs<ulong>(_parameterValue, name));
            }
            ValueChangedHandler<ulong> handler = ValueChanged;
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
                // An unboxing cast only accepts a boxed ulong. A boxed int, long or string throws
                // InvalidCastException and gives -8, so text input is not parsed here.
                Set((ulong)val);
            }
            catch (System.InvalidCastException exp)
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

        /// <summary>
        /// The value of the parameter will be returned if a cast from an longParameter to an long is made.
        /// </summary>
        /// <param name="p">The parameter value which will be cast to an long long</param>
        /// <returns>The value of the LongParameter</returns>
        public static implicit operator ulong(LongLongParameter p)
        {
            return p._parameterValue;
        }

        /// <summary>
        /// This function is to facilitate implicit conversion to boolean
        /// Any int values other than 0 will be evaluated to true
        /// </summary>
        /// <param name="p">The int long parameter object</param>
        /// <returns>The int long parameter cast into a boolean</returns>
        public static implicit operator bool(LongLongParameter p)
        {
            // Both implicit conversions dereference p, so a null parameter throws.
            return p._parameterValue != 0;
        }

        /// <summary>
        /// Returns true if p.parameterValue is the same as u
        /// </summary>
        /// <param name="p">The parameter to check the == operator on</param>
        /// <param name="u">The ulong to compare with p._parameterValue</param>
        /// <returns>The result of the comparison</returns>
        public static bool operator ==(LongLongParameter p, ulong u)
        {
            return p._parameterValue == u;
        }

        /// <summary>
        /// Returns false if p.parameterValue is the same as u
        /// </summary>
        /// <param name="p">The parameter to check the != operator on</param>
        /// <param name="u">An ulong to compare with p._parameterValue</param>
        /// <returns>The result of the comparison</returns>
        public static bool operator !=(LongLongParameter p, ulong u)
        {
            return !(p == u);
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
            LongLongParameter otheripp = (LongLongParameter)obj;
            // name must be non-null on this instance, or this comparison throws.
            if (!_parameterValue.Equals(otheripp._parameterValue))
            {
                return false;
            }
            if (!this.name.Equals(otheripp.name))
            {
                return false;
            }
            // This compares the field with itself, so the type never causes inequality.
            if (!parameterType.Equals(this.parameterType))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetHashCode for an ulong parameter
        /// </summary>
        /// <returns>Returns the hashcode for this object</returns>
        public override int GetHashCode()
        {
            // The hash follows the value, so it changes on every Set.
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
        /// <remarks>
        /// The setter uses the polling method Set(ulong)
        /// </remarks>
        /// </summary>
        public ulong Value
        {
            get { return _parameterValue; }
            set { Set(value); }
        }

        /// <summary>
        /// Sets/gets the maximum value of the parameter
        /// </summary>
        public ulong MaxValue
        {
            get { return _maxValue; }
            // Changing a bound does not recheck the current value.
            set { _maxValue = value; UpdateAttribute(Interop.ParameterText.ParamAttributes.Maximum, _maxValue); }
        }

        /// <summary>
        /// Sets/gets the minimum value of the parameter
        /// </summary>
        public ulong MinValue
        {
            get { return _minValue; }
            set { _minValue = value; UpdateAttribute(Interop.ParameterText.ParamAttributes.Minimum, _minValue); }
        }

        /// <summary>
        /// Sets/gets the default value of the parameter
        /// </summary>
        public ulong DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; UpdateAttribute(Interop.ParameterText.ParamAttributes.Default, _defaultValue); }
        }
        #endregion

        #region Private functions
        /// <summary>
        /// AddAttribute is used, so each Initialize call adds the attributes again.
        /// </summary>
        private void valInit(ulong min, ulong max, ulong def)
        {
            _minValue = min;
            _maxValue = max;
            _defaultValue = def;
            AddAttribute(Interop.ParameterText.ParamAttributes.Minimum, _minValue);
            AddAttribute(Interop.ParameterText.ParamAttributes.Maximum, _maxValue);
            AddAttribute(Interop.ParameterText.ParamAttributes.Default, _defaultValue);
        }
        #endregion

        /// <summary>
        /// Provides the timestamp field in a readable manner
        /// </summary>
        public ulong Timestamp
        {
            // This reads the TimeStamp member of the base class, not the timeStamp field used by
            // the other classes.
            get { return TimeStamp; }
        }
    }
    #endregion
}
