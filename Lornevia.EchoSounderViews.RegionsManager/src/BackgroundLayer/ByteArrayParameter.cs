/*
 * Holds a byte array as a parameter value whose variant type is an array of unsigned bytes, keeps
 * an ElementCount attribute equal to the array length, and notifies listeners through the base
 * class when the length or bytes change. Set and Update both go through HandleValueUpdate: Set
 * notifies only on a real difference, while Update always notifies. CopyFrom accepts either a byte
 * array or comma-separated decimal text and reports failures as result codes. The indexer and
 * Length return zero while no array has been assigned, and Resize replaces the array with zeros.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer
{
    public class ByteArrayParameter : ParameterBase, IEnumerable
    {
        /// <summary>
        /// Null until the first Set, Update or Resize; once assigned, its length is mirrored in the
        /// ElementCount attribute.
        /// </summary>
        private byte[] parameterValue;

        public ByteArrayParameter()
        {
            this.parameterValue = null;
            this.parameterType = VarEnum.VT_ARRAY | VarEnum.VT_UI1;
            // ElementCount starts at zero to match the null array.
            this.AddAttribute(ParamAttributes.ElementCount, 0);
        }

        /// <summary>
        /// Returns the parameter itself so creation and initialisation can be chained; because the
        /// stored value starts null, a non-null initial value always allocates and notifies.
        /// </summary>
        public ParameterBase Initialize(string name, string description, byte[] initialValue)
        {
            this.doInit(name, description);
            Set(initialValue);
            return this;
        }

        ///<summary>
        ///Communicate to parameter listeners that the value of the parameter has changed 
        ///(used by clients that changes an internal value within the parameter)
        ///</summary>
        public void NotifyChanged()
        {
            // Writes through the indexer change bytes in place without notifying, so callers use
            // this afterwards.
            this.NotifyValueChanged(this.parameterValue);
        }

        public byte[] Set(byte[] val)
        {
            // Notifies only when the length or the content differs from the stored array.
            return this.HandleValueUpdate(val, false);
        }

        public byte[] Set(object val)
        {
            // Exact runtime type comparison, so a subclass of ByteArrayParameter falls through to
            // the logging branch.
            if (val.GetType() == typeof(byte[]))
            {
                Set((byte[])val);
            }
            else if (val.GetType() == typeof(ByteArrayParameter))
            {
                Set(((ByteArrayParameter)val).GetValue());
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type " + this.name);
            }
            // Returns the stored array even when the input type was rejected, so callers get the
            // unchanged value.
            return this.parameterValue;
        }

        public byte[] Update(byte[] val)
        {
            // Unlike Set, listeners are notified even when the bytes are equal.
            return this.HandleValueUpdate(val, true);
        }

        public void TimedUpdate(byte[] val, ulong time)
        {
            // The timestamp is stored before Update so it is already in place when Update notifies
            // listeners.
            this.timeStamp = time;
            this.Update(val);
        }

        public override object GetValue()
        {
            // Returns the stored array itself, not a copy, so changes made through it bypass
            // notification.
            return this.parameterValue;
        }

        protected override void CopyTo(out object val)
        {
            val = this.parameterValue;
        }

        protected override void CopyFrom(object val, out int result, out String additionalInfo)
        {
            // Zero means success; the negative codes below separate parse failures, other failures
            // and unsupported input types.
            result = 0;
            additionalInfo = "";

            if (val.GetType() == typeof(byte[]))
            {
                this.Set((byte[])val);
            }
            else if (val.GetType() == typeof(string))
            {
                int i = 0;
                // For example "1,2,255" becomes the three-byte array {1, 2, 255}; an empty string
                // gives one empty piece, which fails to parse.
                string[] valArray = ((string)val).Split(',');
                byte[] newval = new byte[valArray.Length];

                foreach (string str in valArray)
                {
                    try
                    {
                        // A value above 255 raises OverflowException and is reported as -1 by the
                        // general handler, while non-numeric text is a FormatException reported as
                        // -2.
                        newval[i++] = byte.Parse(str, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException e)
                    {
                        // Returning here skips Set, so a single bad element leaves the stored
                        // value untouched.
                        result = -2;
                        additionalInfo = e.Message;
                        return;
                    }
                    catch (Exception e)
                    {
                        result = -1;
                        additionalInfo = e.Message;
                        return;
                    }
                }
                // Only a fully parsed array is applied.
                this.Set(newval);
            }
            else
            {
                result = -8;
                additionalInfo = "Unexpected data type";
            }
        }

        public override bool Equals(Object obj)
        {
            //Check for null and compare run-time types.
            if (obj == null)
            {
                return false;
            }
            if (base.GetType() != obj.GetType())
            {
                return false;
            }
            ByteArrayParameter p = (ByteArrayParameter)obj;
            if (!this.parameterValue.Equals(p.parameterValue))
            {
                return false;
            }
            if (!this.name.Equals(p.name))
            {
                return false;
            }
            if (!this.parameterType.Equals(this.parameterType))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return this.parameterValue.GetHashCode();
        }

        public override string ToString()
        {
            return this.parameterValue.ToString();
        }

        /// <summary>
        /// GetEnumerator method of IEnumerable.  Called to enumerate the ByteArrayParameter.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // When no array has been set the method returns null instead of an enumerator.
            if (this.parameterValue != null)
            {
                return this.parameterValue.GetEnumerator();
            }
            return null;
        }

        public byte this[int index]
        {
            get
            {
                if (this.parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + this.name);
                    // A missing array or an out-of-range index reads as 0 rather than throwing;
                    // only the null case is logged.
                    return 0;
                }
                // For a normal byte array the lower bound is 0, so valid indexes run from 0 to
                // Length - 1.
                if ((this.parameterValue.GetLowerBound(0) <= index) && (this.parameterValue.GetUpperBound(0) >= index))
                    return this.parameterValue[index];
                return 0;
            }
            set
            {
                if (this.parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + this.name);
                    return;
                }
                // Out-of-range writes are ignored, and in-range writes do not notify listeners;
                // call NotifyChanged afterwards.
                if ((this.parameterValue.GetLowerBound(0) <= index) && (this.parameterValue.GetUpperBound(0) >= index))
                    this.parameterValue[index] = value;
            }
        }

        public int Length
        {
            get
            {
                if (this.parameterValue != null)
                {
                    return this.parameterValue.Length;
                }
                // A null array reports length 0, matching the initial ElementCount.
                return 0;
            }
        }

        public void Resize(int length)
        {
            // The same length leaves the existing bytes untouched and sends no notification; only
            // a new length reallocates, e.g. Resize(4) on a 3-byte value yields four zero bytes.
            if (this.parameterValue == null || length != parameterValue.Length)
            {
                this.parameterValue = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    this.parameterValue[i] = (byte)0;
                }
                this.UpdateAttribute(ParamAttributes.ElementCount, parameterValue.Length);
                this.NotifyValueChanged(this.parameterValue);
            }
        }

        private byte[] HandleValueUpdate(byte[] val, bool forceUpdateNotification)
        {
            // A length change stores a copy rather than the caller's array, and ElementCount and
            // listeners are updated together.
            if (IsLengthDifferent(val.Length))
            {
                parameterValue = new byte[val.Length];
                val.CopyTo(this.parameterValue, 0);
                this.UpdateAttribute(ParamAttributes.ElementCount, parameterValue.Length);
                this.NotifyValueChanged(this.parameterValue);
            }
            else if (forceUpdateNotification || IsValueDifferent(val))
            {
                // At the same length the bytes are copied into the existing array in place, so
                // arrays earlier returned by GetValue see the new bytes.
                val.CopyTo(this.parameterValue, 0);
                this.NotifyValueChanged(this.parameterValue);
            }
            return this.parameterValue;
        }

        /// <summary>
        /// Expects val to be as long as the stored array; HandleValueUpdate calls it only after
        /// IsLengthDifferent returned false.
        /// </summary>
        private bool IsValueDifferent(byte[] val)
        {
            for (int i = 0; i < val.Length; i++)
            {
                if (val[i] != this.parameterValue[i])
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsLengthDifferent(int length)
        {
            // A null stored array counts as a length change, so the first assignment always
            // allocates and notifies, even for an empty input.
            if (this.parameterValue == null)
            {
                return true;
            }
            if (this.parameterValue.Length != length)
            {
                return true;
            }
            return false;
        }

    }
}
