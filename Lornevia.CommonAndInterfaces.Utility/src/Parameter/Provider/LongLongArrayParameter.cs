using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Collections;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region LongLongArrayParameter
    /// <summary>
    /// Class LongLongArrayParameter.
    /// </summary>
    public class LongLongArrayParameter : ParameterBase, IEnumerable, IGenericParameter<ulong[]>, IParamValue<ulong[]>
    {
        #region Private attributes
        private ulong[] _parameterValue;
        #endregion

        #region events
        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ParameterValueChangedEventHandler<LongLongArrayParameter, ulong[]> ParameterValueChanged;

        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ValueChangedHandler<ulong[]> ValueChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a long long array parameter.
        /// </summary>
        public LongLongArrayParameter()
        {
            _parameterValue = null;
            // The type is the array flag ORed with VT_I8, although the elements are unsigned.
            parameterType = VarEnum.VT_ARRAY | VarEnum.VT_I8;
            // ElementCount starts at 0 to match the null value.
            AddAttribute(ParamAttributes.ElementCount, 0);
        }
        #endregion

        #region Virtuals
        /// <summary>
        /// Initializes a parameter with a name, a description, and a value.
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="initialValue">The initial value of the parameter</param>
        public ParameterBase Initialize(string name, string description, ulong[] initialValue)
        {
            doInit(name, description);
            // A null initialValue throws when HandleValueUpdate reads val.Length.
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// Notifies the connected FMParameter that a value was changed
        /// </summary>
        public void NotifyChanged()
        {
            // This notifies unconditionally. Use it after writing through the indexer, which
            // raises nothing.
            NotifyValueChanged(_parameterValue);
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">Long array</param>
        /// <returns>Returns the value of the parameter</returns>
        public ulong[] Set(ulong[] val)
        {
            return HandleValueUpdate(val, false);
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The value of the parameter</param>
        /// <returns>Returns the value of the parameter</returns>
        public ulong[] Set(object val)
        {
            // A null val throws here. Other types are only logged and leave the value unchanged.
            if (val.GetType() == typeof(ulong[]))
            {
                Set((ulong[])val);
            }
            else if (val.GetType() == typeof(LongLongArrayParameter))
            {
                Set(((LongLongArrayParameter)val).GetValue() as ulong[]);
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type, " + name);
            }
            return _parameterValue;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// Always issues a value change notification, whereas the Set method 
        /// will only do so if the value has changed.
        /// </summary>
        /// <param name="val">The array of values for the new value of the parameter</param>
        /// <returns>The value of the parameter</returns>
        public ulong[] Update(ulong[] val)
        {
            return HandleValueUpdate(val, true);
        }

        /// <summary>
        /// Updates the parameter value with a timestamp
        /// </summary>
        /// <param name="val">The new value of the array parameter</param>
        /// <param name="time">Timestamp for the new value</param>
        public void TimedUpdate(ulong[] val, ulong time)
        {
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
            if (ParameterValueChanged != null)
            {
                ParameterValueChanged(this, 
                    new ParameterValueChangedEventArgs<ulong[]>(_parameterValue, name));
            }
            ValueChangedHandler<ulong[]> handler = ValueChanged;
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

            if (val.GetType() == typeof(int[]))
            {
                // Each int is converted to ulong. A negative element gives -1 and nothing is set.
                int[] intArray = (int[])val;
                ulong[] longArray = new ulong[intArray.Length];
                try
                {
                    for (int i = 0; i < intArray.Length; i++)
                    {
                        longArray[i] = checked((ulong)intArray[i]);
                    }
                }
                catch (OverflowException overflowException)
                {
                    result = -1;
                    additionalInfo = overflowException.Message;
                    return;
                }
                Set(longArray);
                return;
            }
            if (val.GetType() == typeof(string))
            {
                int i = 0;
                // Fields are split on commas. A sign, empty field or non-number gives -2, values
                // above ulong.MaxValue give -1, and nothing is set unless every field parses.
                string[] numbers = ((string)val).Split(',');
                ulong[] longArray = new ulong[numbers.Length];
                foreach (string number in numbers)
                {
                    try
                    {
                        longArray[i++] = ulong.Parse(number);
                    }
                    catch (FormatException formatException)
                    {
                        result = -2;
                        additionalInfo = formatException.Message;
                        return;
                    }
                    catch (Exception exception)
                    {
                        result = -1;
                        additionalInfo = exception.Message;
                        return;
                    }
                }
                Set(longArray);
                return;
            }

            result = -8;
            additionalInfo = "Unexpected data type";
        }

        /// <summary>
        /// Checks if the _parameterValue, name, and type are the same.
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
            LongLongArrayParameter otheripp = (LongLongArrayParameter)obj;
            // Arrays are compared by contents, and two null values are equal.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(_parameterValue, otheripp._parameterValue))
            {
                return false;
            }
            if (!this.name.Equals(otheripp.name))
            {
                return false;
            }
            if (!parameterType.Equals(this.parameterType))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetHashCode for an long array parameter
        /// </summary>
        /// <returns>Returns the hashcode for this object</returns>
        public override int GetHashCode()
        {
            // The hash follows the array contents, and a null value gives 0.
            return StructuralComparisons.StructuralEqualityComparer.GetHashCode(_parameterValue);
        }

        /// <summary>
        /// ToString for an int array parameter
        /// </summary>
        /// <returns>Returns a string representation of the object</returns>
        public override string ToString()
        {
            // The elements are joined with commas; a null value gives an empty string.
            return _parameterValue == null ? string.Empty : string.Join(",", _parameterValue);
        }
        #endregion

        #region Public properties

        #region IEnumerable implementation
        /// <summary>
        /// Gets an enumerator to the underlying array
        /// </summary>
        /// <returns>An enumeratort to the underlying array</returns>
        public IEnumerator GetEnumerator()
        {
            if (_parameterValue != null)
            {
                return _parameterValue.GetEnumerator();
            }
            // A parameter that was never set enumerates as empty.
            return (new ulong[0]).GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Sets/gets a specific value of the long long array at a given index
        /// </summary>
        /// <param name="index">The index of the value requested</param>
        /// <returns>value at the given position in the array. </returns>
        public ulong this[int index]
        {
            get
            {
                if (_parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + name);
                    return 0;
                }
                // Reads outside the bounds return 0 and writes are ignored; neither raises a
                // notification.
                if (_parameterValue.GetLowerBound(0) <= index && _parameterValue.GetUpperBound(0) >= index)
                {
                    return _parameterValue[index];
                }
                return 0;
            }
            set
            {
                if (_parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + name);
                    return;
                }
                if (_parameterValue.GetLowerBound(0) <= index && _parameterValue.GetUpperBound(0) >= index)
                {
                    _parameterValue[index] = value;
                }
            }
        }

        /// <summary>
        /// Property gives the length of the array
        /// </summary>
        /// <remarks>
        /// This method only works after you use the Resize() method
        /// </remarks>
        /// <returns>Length of the parameter array</returns>
        public int Length
        {
            get
            {
                if (_parameterValue != null)
                {
                    return _parameterValue.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Resizes the array
        /// </summary>
        /// <param name="length">Length of array after this call</param>
        public void Resize(int length)
        {
            // Only a length change reallocates, and the new array is zeroed. A negative length
            // throws.
            if (_parameterValue == null || length != _parameterValue.Length)
            {
                _parameterValue = new ulong[length];
                //Fill the parameter array with zero values, this is done to avoid confusions,
                //when a client first asks for the array
                for (int i = 0; i < length; i++)
                {
                    _parameterValue[i] = 0;
                }
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
        }

        private ulong[] HandleValueUpdate(ulong[] val, bool forceUpdateNotification)
        {
            // A new length reallocates and copies, so the caller's array is not shared. An equal
            // length overwrites in place.
            if (IsLengthDifferent(val.Length))
            {
                _parameterValue = new ulong[val.Length];
                val.CopyTo(_parameterValue, 0);
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
            else
            {
                if (forceUpdateNotification || IsValueDifferent(val))
                {
                    val.CopyTo(_parameterValue, 0);
                    NotifyValueChanged(_parameterValue);
                }
            }
            return _parameterValue;
        }

        private bool IsValueDifferent(ulong[] val)
        {
            for (int i = 0; i < val.Length; i++)
            {
                // Only reached when lengths match, so the index is within range.
                if (val[i] != _parameterValue[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if the length of var is different from the actualLength
        /// </summary>
        /// <param name="length">The actual length of the array</param>
        /// <returns>True if there the length is different, else returns false.</returns>
        private bool IsLengthDifferent(int length)
        {
            if (_parameterValue == null)
            {
                return true;
            }
            if (_parameterValue.Length != length)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Provides the timestamp field in a readable manner
        /// </summary>
        public ulong Timestamp
        {
            get { return TimeStamp; }
        }

        /// <summary>
        /// Gets the the value of the parameter
        /// </summary>
        public ulong[] Value
        {
            // GetValue returns the stored array itself, so the caller can change it without any
            // notification.
            get { return (ulong[])GetValue(); }
        }
        #endregion
    }
    #endregion
}
