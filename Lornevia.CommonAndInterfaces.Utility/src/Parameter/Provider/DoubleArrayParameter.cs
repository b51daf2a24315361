using System;
using System.Collections;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Concrete implementation of the ParameterBase class for a Double array.
    /// </summary>
    public class DoubleArrayParameter : ParameterBase, IEnumerable, IGenericParameter<Double[]>, IParamValue<Double[]>, IAttributeValueChanged
    {
        /// <summary>
        /// Arguments carry the live array, not a copy; subscribers that modify it change the
        /// parameter's value.
        /// </summary>
        public event ParameterValueChangedEventHandler<DoubleArrayParameter, Double[]> ParameterValueChanged;

        /// <summary>Parameter value</summary>
        private Double[] _parameterValue;
        private int _precision;

        /// <summary> default constructor </summary>
        public DoubleArrayParameter()
        {
            // The value stays null until the first Set or Resize; ValueToString dereferences it,
            // while the other members handle null.
            _parameterValue = null;
            // The variant type combines the array flag with the element type so it describes an
            // array of doubles.
            parameterType = (VarEnum)((int)VarEnum.VT_ARRAY | (int)VarEnum.VT_R8);
            AddAttribute(ParamAttributes.ElementCount, 0);
            Precision = 16;
        }

        /// <summary>
        /// Initializer
        /// </summary>
        ///<param name="name">Paramter name.</param>
        ///<param name="description">Brief description.</param>
        ///<param name="initialValue">Initial value.</param>
        /// <returns></returns>
        /// <exception cref="T:MemberAccessException"></exception>
        public ParameterBase Initialize(string name, string description, Double[] initialValue)
        {
            doInit(name, description);
            // A null initialValue throws in HandleValueUpdate when it reads val.Length.
            Set(initialValue);
            return this;
        }

        /// <summary> Notifies subscribers of current value. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        public void NotifyChanged()
        {
            NotifyValueChanged(_parameterValue);
        }

        /// <summary>
        /// Update the parameter value. Will not report the same value again.
        /// </summary>
        ///<param name="val">The new value.</param>
        /// <returns>The new value, possibly different than the input.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public Double[] Set(Double[] val)
        {
            return HandleValueUpdate(val, false);
        }

        /// <summary>
        /// A DoubleArrayParameter argument arrives as object from GetValue, so Set(object) is
        /// called again and unwraps it on the second pass.
        /// </summary>
        public Double[] Set(object val)
        {
            if (val.GetType() == typeof(Double[]))
            {
                Set((Double[])val);
            }
            else if (val.GetType() == typeof(DoubleArrayParameter))
            {
                Set(((DoubleArrayParameter) val).GetValue());
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type " + name);
            }
            return _parameterValue;
        }

        /// <summary>
        /// Update the parameter value. Will report the same value again.
        /// </summary>
        ///<param name="val">The new value.</param>
        /// <returns>The new value, possibly different than the input.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public Double[] Update(Double[] val)
        {
            return HandleValueUpdate(val, true);
        }

        public void TimedUpdate(Double[] val, UInt64 time)
        {
            timeStamp = time;
            Update(val);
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

        /// <summary> Get the parameter value. </summary>
        ///<returns>parameter value</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        override public object GetValue()
        {
            return _parameterValue;
        }

        /// <summary> Format the values as a comma separated list with the current precision. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected string ValueToString()
        {
            string[] arr = new string[_parameterValue.Length];
            string s = string.Format("G{0}", Precision);
            for (int i = 0; i < _parameterValue.Length; i++)
            {
                arr[i] = _parameterValue[i].ToString(s, CultureInfo.InvariantCulture);
            }
            return string.Join(",", arr);
        }

        /// <summary> Notify subscribers that the value has been changed. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected void NotifyEventSubscribers()
        {
            if (ParameterValueChanged != null)
            {
                ParameterValueChanged(this, new ParameterValueChangedEventArgs<Double[]>(_parameterValue, name, timeStamp));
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
            result = 0;
            additionalInfo = "";

            // First check if val is of type Double[]. If it is, use Set(val) directly
            if (val.GetType() == typeof(Double[]))
            {
                Set((Double[]) val);
                return;
            }

            // Check if it is a string. If it is, parse it to a Double.
            if (val.GetType() == typeof(string))
            {
                int k = 0;
                // "1.5,2,3" yields three elements; an empty string or a trailing comma produces an
                // empty entry that fails to parse with result -2.
                string[] strArray = ((string) val).Split(new char[] {','});
                Double[] newArr = new Double[strArray.Length];

                foreach (string s in strArray)
                {
                    try
                    {
                        // Any bad element aborts the whole update; the stored array is left as it
                        // was.
                        newArr[k++] = Double.Parse(s, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException fe)
                    {
                        // String does not contain a valid double
                        result = -2;
                        additionalInfo = fe.Message;
                        return;
                    }
                    catch (Exception e)
                    {
                        result = -1;
                        additionalInfo = e.Message;
                        return;
                    }
                }
                Set(newArr);
                return;
            }

            // Value was not a number
            result = -8;
            additionalInfo = "Unexpected data type";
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

            DoubleArrayParameter p = (DoubleArrayParameter)obj;
            // Arrays are compared by contents, and two null values are equal.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(_parameterValue, p._parameterValue))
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
            return StructuralComparisons.StructuralEqualityComparer.GetHashCode(_parameterValue);
        }

        //  Override the ToString method:
        public override string ToString()
        {
            // The elements are joined with commas; a null value gives an empty string.
            return _parameterValue == null ? string.Empty : string.Join(",", _parameterValue);
        }

        public IEnumerator GetEnumerator()
        {
            if (_parameterValue != null)
            {
                return _parameterValue.GetEnumerator();
            }
            // With no value this returns an empty enumerator, so foreach yields nothing.
            return new Double[0].GetEnumerator();
        }

        public Double this[int index]
        {
            get
            {
                if (_parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + name);
                    return 0;
                }
                // Out-of-range reads return 0 and writes are ignored without logging.
                if (_parameterValue.GetLowerBound(0) <= index && _parameterValue.GetUpperBound(0) >= index)
                {
                    return _parameterValue[index];
                }
                // Throwing exceptions will crash us all the time right now, and it's difficult to protect against this.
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
                    // Writing through the indexer changes the array in place without notifying
                    // subscribers; call NotifyChanged afterwards.
                    _parameterValue[index] = value;
                }
            }
        }

        public int Length
        {
            get { if (_parameterValue != null) return _parameterValue.Length; return 0; }
        }

        public void Resize(int length)
        {
            if (_parameterValue == null || length != _parameterValue.Length)
            {
                // Resizing discards all previous contents, even when growing. A negative length
                // throws.
                _parameterValue = new Double[length];
                for (int i = 0; i < length; i++)
                {
                    _parameterValue[i] = 0.0;
                }
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
        }

        private Double[] HandleValueUpdate(Double[] val, bool forceUpdateNotification)
        {
            // A length change always replaces the array and publishes the new ElementCount before
            // notifying.
            if (IsLengthDifferent(val.Length))
            {
                _parameterValue = new Double[val.Length];
                // Values are copied, so the caller's array is not shared with the parameter.
                val.CopyTo(_parameterValue, 0);
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
            else if(forceUpdateNotification || IsValueDifferent(val))
            {
                val.CopyTo(_parameterValue, 0);
                NotifyValueChanged(_parameterValue);
            }

            return _parameterValue;
        }

        private bool IsValueDifferent(Double[] val)
        {
            for (int i = 0; i < val.Length; i++)
            {
                // A stored NaN counts as different every time, so a NaN element forces a
                // notification on every Set.
                if (val[i] != _parameterValue[i] || Double.IsNaN(_parameterValue[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsLengthDifferent(int length)
        {
            if (_parameterValue == null || _parameterValue.Length != length)
            {
                return true;
            }

            return false;
        }

        public UInt64 Timestamp { get { return TimeStamp; } }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public Double[] Value { get { return (Double[])GetValue(); } }

        public event ValueChangedHandler<Double[]> ValueChanged;
    }
}
