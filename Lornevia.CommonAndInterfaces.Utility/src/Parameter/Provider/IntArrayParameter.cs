using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Collections;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Class IntArrayParameter.
    /// </summary>
    public class IntArrayParameter : ParameterBase, IEnumerable, IGenericParameter<int[]>, IParamValue<int[]>
    {
        #region Private attributes
        private int[] _parameterValue;
        #endregion

        #region events
        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ParameterValueChangedEventHandler<IntArrayParameter, int[]> ParameterValueChanged;

        /// <summary>
        /// Raised when the value of the parameter changes
        /// </summary>
        public event ValueChangedHandler<int[]> ValueChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs an int array parameter
        /// </summary>
        public IntArrayParameter()
        {
            _parameterValue = null;
            // The type is the OR of the array flag and the element type, describing an array of
            // 32-bit ints.
            parameterType = VarEnum.VT_ARRAY | VarEnum.VT_I4;
            // ElementCount starts at 0 to match the null value, since Length reports 0 for null.
            AddAttribute(ParamAttributes.ElementCount, 0);
        }

        /// <summary>
        /// Constructs an intArray parameter
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <param name="description">The description of the parameter</param>
        /// <param name="initialValue">The initial value of the parameter</param>
        public IntArrayParameter(string name, string description, int[] initialValue)
            : this()
        {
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
        public ParameterBase Initialize(string name, string description, int[] initialValue)
        {
            doInit(name, description);
            // A null initialValue throws in HandleValueUpdate when it reads val.Length.
            Set(initialValue);
            return this;
        }

        /// <summary>
        /// Notifies the connected FMParameter that a value was changed
        /// </summary>
        public void NotifyChanged()
        {
            // This notifies even if nothing changed. Use it after writing elements through the
            // indexer, which never notifies by itself.
            NotifyValueChanged(_parameterValue);
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">an array of ints</param>
        /// <returns>Returns the value of the parameter</returns>
        public int[] Set(int[] val)
        {
            return HandleValueUpdate(val, false);
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <param name="val">The value of the parameter</param>
        /// <returns>Returns the value of the parameter</returns>
        public int[] Set(object val)
        {
            // A null val throws here. Types that are not handled are only logged, and the current
            // value is returned unchanged.
            if (val.GetType() == typeof(int[]))
            {
                Set((int[])val);
            }
            else if (val.GetType() == typeof(IntArrayParameter))
            {
                Set(((IntArrayParameter)val).GetValue() as int[]);
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type, " + name);
            }
            return _parameterValue;
        }

        /// <summary>
        /// Sets the value of the parameter
        /// </summary>
        /// <remarks>
        /// Always issues a value change notification, whereas the Set method 
        /// will only do so if the value has changed.
        /// </remarks>
        /// <param name="val">an array of unsigned ints</param>
        /// <returns>The value of the parameter</returns>
        public int[] Update(int[] val)
        {
            return HandleValueUpdate(val, true);
        }

        /// <summary>
        /// Updates the parameter value with a timestamp
        /// </summary>
        /// <param name="val">The new value of the array parameter</param>
        /// <param name="time">Timestamp for the new value</param>
        public void TimedUpdate(int[] val, ulong time)
        {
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
            if (ParameterValueChanged != null)
            {
                ParameterValueChanged(this, 
                    new ParameterValueChangedEventArgs<int[]>(_parameterValue, name));
            }
            ValueChangedHandler<int[]> handler = ValueChanged;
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
                // An int[] is taken directly; any other array type, such as uint[], falls to
                // result -8.
                Set((int[])val);
                return;
            }
            if (val is string)
            {
                int i = 0;
                // The text is comma-separated with no trimming beyond what int.Parse allows.
                // "1,,2" fails with -2, and an empty string gives one empty field, so it also
                // fails. Nothing is set unless every field parses.
                string[] numbers = ((string)val).Split(',');
                int[] intArray = new int[numbers.Length];
                foreach (string number in numbers)
                {
                    try
                    {
                        // Overflow, for example "3000000000", is not a FormatException, so it is
                        // reported as -1.
                        intArray[i++] = int.Parse(number);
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
                Set(intArray);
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
            IntArrayParameter otheripp = (IntArrayParameter)obj;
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
        /// GetHashCode for an int array parameter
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
            if (_parameterValue == null)
            {
                return string.Empty;
            }
            return string.Join(",", _parameterValue);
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
            // A parameter that was never set enumerates as empty.
            if (_parameterValue != null)
            {
                return _parameterValue.GetEnumerator();
            }
            return (new int[0]).GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Sets/gets a specific value of the int array at a given index
        /// </summary>
        /// <param name="index">The index of the value requested</param>
        /// <returns>int value at the given position in the array. </returns>
        public int this[int index]
        {
            get
            {
                if (_parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + name);
                    return 0;
                }
                // Reads outside the bounds return 0 instead of throwing, so 0 cannot be told apart
                // from a missing element.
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
                    // Element writes change the array in place and raise no notification.
                    // Out-of-range writes are silently ignored.
                    _parameterValue[index] = value;
                }
            }
        }

        /// <summary>
        /// Property gives the length of the array
        /// <remarks>
        /// This method only works after you use the Resize() method
        /// </remarks>
        /// </summary>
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
            // The array is replaced only on a length change, so resizing to the same length keeps
            // the current contents. A negative length throws.
            if (_parameterValue == null || length != _parameterValue.Length)
            {
                _parameterValue = new int[length];
                //Fill the parameter array with zero values, this is done to avoid confusions,
                //when a client first asks for the array
                for (int i = 0; i < length; i++)
                {
                    _parameterValue[i] = 0;
                }
                // The element count is published before notification, so handlers see a consistent
                // count.
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
        }

        private int[] HandleValueUpdate(int[] val, bool forceUpdateNotification)
        {
            // On a length change a new array is allocated and always notified. The array is
            // copied, so later changes to the caller's array do not reach this parameter.
            if (IsLengthDifferent(val.Length))
            {
                _parameterValue = new int[val.Length];
                val.CopyTo(_parameterValue, 0);
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
            else
            {
                // At equal length the existing array is overwritten in place. Subscribers that
                // kept the earlier reference see the new contents.
                if (forceUpdateNotification || IsValueDifferent(val))
                {
                    val.CopyTo(_parameterValue, 0);
                    NotifyValueChanged(_parameterValue);
                }
            }
            return _parameterValue;
        }

        private bool IsValueDifferent(int[] val)
        {
            // Only called when lengths match, so indexing _parameterValue is within bounds.
            for (int i = 0; i < val.Length; i++)
            {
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
        /// Gets the the value of the parameter
        /// </summary>
        public int[] Value
        {
            get { return _parameterValue;}
        }

        /// <summary>
        /// Provides the timestamp field in a readable manner
        /// </summary>
        public ulong Timestamp
        {
            get { return timeStamp; }
        }
        #endregion

    }
}
