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
    /// Concrete implementation of the ParameterBase class for a float array.
    /// </summary>
    public class FloatArrayParameter : ParameterBase, IEnumerable, IGenericParameter<float[]>, IParamValue<float[]>, IAttributeValueChanged
    {
        /// <summary> Signal that value has been changed </summary>
        public event ParameterValueChangedEventHandler<FloatArrayParameter, float[]> ParameterValueChanged;

        /// <summary>Parameter value</summary>
        private float[] _parameterValue;
        private int _precision;

        /// <summary> default constructor </summary>
        public FloatArrayParameter()
        {
            _parameterValue = null;
            // The variant type combines the array flag with the float element type.
            parameterType = (VarEnum)((int)VarEnum.VT_ARRAY | (int)VarEnum.VT_R4);
            AddAttribute(ParamAttributes.ElementCount, 0);
            Precision = 8;
        }

        /// <summary>
        /// Initializer
        /// </summary>
        ///<param name="name">Paramter name.</param>
        ///<param name="description">Brief description.</param>
        ///<param name="initialValue">Initial value.</param>
        /// <returns></returns>
        /// <exception cref="T:MemberAccessException"></exception>
        public ParameterBase Initialize(string name, string description, float[] initialValue)
        {
            doInit(name, description);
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
        public float[] Set(float[] val)
        {
            return HandleValueUpdate(val, false);
        }

        /// <summary>
        /// A FloatArrayParameter argument arrives as object from GetValue, so the call recurses
        /// once to unwrap it.
        /// </summary>
        public float[] Set(object val)
        {
            if (val.GetType() == typeof(float[]))
            {
                Set((float[])val);
            }
            else if (val.GetType() == typeof(FloatArrayParameter))
            {
                Set(((FloatArrayParameter)val).GetValue());
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type, " + name);
            }
            return _parameterValue;
        }

        /// <summary>
        /// Update the parameter value. Will report the same value again.
        /// </summary>
        ///<param name="val">The new value.</param>
        /// <returns>The new value, possibly different than the input.</returns>
        /// <exception cref="T:AccessViolationException"></exception>
        public float[] Update(float[] val)
        {
            return HandleValueUpdate(val, true);
        }

        public void TimedUpdate(float[] val, UInt64 time)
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

        /// <summary> Copy the value to the output object. </summary>
        ///<param name="val">Object to write to.</param>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected void CopyTo(out object val)
        {
            val = _parameterValue;
        }

        /// <summary> Notify subscribers that the value has been changed. </summary>
        /// <exception cref="T:AccessViolationException"></exception>
        override protected void NotifyEventSubscribers()
        {
            if (ParameterValueChanged != null)
            {
                // Unlike the other array parameter, this argument is built without the timestamp;
                // ValueChanged still receives timeStamp.
                ParameterValueChanged(this, new ParameterValueChangedEventArgs<float[]>(_parameterValue, name));
            }
            if (ValueChanged != null)
            {
                ValueChanged(_parameterValue, timeStamp);
            }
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

            // First check if val is of type float[]. If it is, use Set(val) directly
            if (val.GetType() == typeof(float[]))
            {
                Set((float[]) val);
                return;
            }

            // Check if it is a string. If it is, parse it to a float.
            string valString = val as string;
            if (valString != null)
            {
                int k = 0;
                // "1.5,2" yields two elements; an empty entry fails to parse and returns -2
                // without changing the value.
                string[] strArray = valString.Split(new char[] {','});
                float[] newArr = new float[strArray.Length];

                foreach (string s in strArray)
                {
                    try
                    {
                        newArr[k++] = float.Parse(s, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException fe)
                    {
                        // String does not contain a valid float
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

            FloatArrayParameter p = (FloatArrayParameter)obj;
            // Arrays are compared by contents, and two null values are equal.
            if (!StructuralComparisons.StructuralEqualityComparer.Equals(_parameterValue, p._parameterValue))
            {
                return false;
            }

            if (!name.Equals(p.name))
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
            return _parameterValue == null ? string.Empty : string.Join(",", _parameterValue);
        }

        public IEnumerator GetEnumerator()
        {
            if (_parameterValue != null)
            {
                return _parameterValue.GetEnumerator();
            }
            // With no value this returns an empty enumerator, so foreach yields nothing.
            return new float[0].GetEnumerator();
        }

        public float this[int index]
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
                    // Writing through the indexer does not notify; call NotifyChanged afterwards.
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
                // Resizing discards all previous contents, even when growing.
                _parameterValue = new float[length];
                for (int i = 0; i < length; i++)
                {
                    _parameterValue[i] = 0.0F;
                }
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
        }

        private float[] HandleValueUpdate(float[] val, bool forceUpdateNotification)
        {
            // A null val throws NullReferenceException here, before IsValueDifferent's null check
            // is reached.
            if (IsLengthDifferent(val.Length))
            {
                _parameterValue = new float[val.Length];
                val.CopyTo(_parameterValue, 0);
                UpdateAttribute(ParamAttributes.ElementCount, _parameterValue.Length);
                NotifyValueChanged(_parameterValue);
            }
            else if(forceUpdateNotification || IsValueDifferent(val) || AlwaysNotifyOnUpdate)
            {
                val.CopyTo(_parameterValue, 0);
                NotifyValueChanged(_parameterValue);
            }

            return _parameterValue;
        }

        public bool AlwaysNotifyOnUpdate { get; set; }

        private bool IsValueDifferent(float[] val)
        {
            if (val == null)
            {
                throw new ArgumentNullException("val");
            }

            for(int i = 0; i < val.Length; i++)
            {
                // float.Epsilon is the smallest positive float, so this catches any numeric
                // difference; a stored NaN always counts as different.
                if (Math.Abs(val[i] - _parameterValue[i]) > float.Epsilon || float.IsNaN(_parameterValue[i]) || float.IsNaN(val[i]))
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

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public float[] Value { get { return _parameterValue; } }

        public UInt64 Timestamp { get { return timeStamp; } }

        public event ValueChangedHandler<float[]> ValueChanged;
    }
}
