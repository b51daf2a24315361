/*
 * Holds a list-valued parameter whose contents live in one List<T>, with its declared type set to
 * the element VarEnum combined with VT_ARRAY. Set, Update, Add, the Remove methods, Resize and
 * string input from CopyFrom all end in NotifyClients. NotifyClients hands a copied array to the
 * base class NotifyValueChanged, which raises the typed events here through NotifyEventSubscribers
 * and then calls COM subscribers. String input is split on commas and converted token by token
 * with ElementConverter. Set, Update and Resize keep the ElementCount attribute in step when the
 * length changes.
 */
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.Interop;
    using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Utility.Logging;

    public class ListParameter<T> : ParameterBase, IEnumerable
    {
        /// <summary>
        /// Returned by out-of-range indexer reads and used by Resize to fill the list.
        /// </summary>
        protected readonly T zeroVal;
        /// <summary>
        /// Compares an incoming array with the current list. HandleValueUpdate consults it only
        /// when the lengths match, and a false result makes the new values replace the old ones
        /// with a notification.
        /// </summary>
        internal readonly Func<T[], List<T>, bool> IsValueEqual;
        /// <summary>
        /// Converts one comma-separated token in Parse. A FormatException from it maps to result -2
        /// and any other exception to -1.
        /// </summary>
        internal readonly Converter<string, T> ElementConverter;

        public event ParameterValueChangedEventHandler<ListParameter<T>, List<T>> ParameterValueChanged;
        public event ValueChangedHandler<List<T>> ValueChanged;
        protected readonly List<T> parameterValue = new List<T>();

        /// <summary>
        /// When false, NotifyClients sends nothing, and a length-changing Set also skips the
        /// ElementCount update, though the contents are still replaced.
        /// </summary>
        internal bool clientNotificationsEnabled = true;

        internal ListParameter(VarEnum elementType, T zero, Converter<string, T> elementConverter, Func<T[], List<T>, bool> isValueEqual)
        {
            ElementConverter = elementConverter;
            IsValueEqual = isValueEqual;
            zeroVal = zero;

            // This must be set before Initialize calls doInit, which publishes parameterType as
            // the Type attribute.
            parameterType = elementType | VarEnum.VT_ARRAY;
            // Starting at 0 matches the empty list, so the first Set with a non-empty array takes
            // the length-changed path and publishes the real count.
            AddAttribute(ParameterText.ParamAttributes.ElementCount, 0);
        }

        public ParameterBase Initialize(string name, string description, T[] initialValue)
        {
            // doInit runs first so the name used in log messages and in raised events is in place
            // before Set can notify.
            doInit(name, description);
            Set(initialValue);

            return this;
        }

        /// <summary>
        /// Starts with an empty list.
        /// </summary>
        public ParameterBase Initialize(string name, string description)
        {
            // An empty array against an empty list has matching lengths, so whether a notification
            // goes out depends on IsValueEqual.
            return Initialize(name, description, new T[0]);
        }

        /// <summary>
        /// Publishes edits made directly through Values or the indexer, which raise nothing
        /// themselves.
        /// </summary>
        public void NotifyChanged()
        {
            NotifyClients();
        }

        public bool ClientNotificationsEnabled
        {
            get { return clientNotificationsEnabled; }
            set { clientNotificationsEnabled = value; }
        }
        public T[] Set(T[] val)
        {
            return HandleValueUpdate(val, false);
        }

        public T[] Set(List<T> val)
        {
            // A null list becomes an empty array, which clears the parameter.
            return HandleValueUpdate(val == null ? new T[0] : val.ToArray(), false);
        }

        public T[] Set(Object val)
        {
            // Dispatch is on the exact runtime type, so a subclass of List<T> falls through to the
            // debug log. val must not be null, since GetType is called on it. The returned copy
            // reflects the current contents whether or not anything was set.
            if (val.GetType() == typeof(T[]))
            {
                Set((T[])val);
            }
            else if (val.GetType() == typeof(List<T>))
            {
                Set((List<T>)val);
            }
            else if (val.GetType() == typeof(ListParameter<T>))
            {
                // GetValue is typed object, so this re-enters Set(object), whose T[] branch then
                // applies the array.
                Set(((ListParameter<T>)val).GetValue());
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type, " + name);
            }

            return parameterValue.ToArray();
        }

        public T[] Update(T[] val)
        {
            // Passing true forces a notification even when the values equal the current ones.
            return HandleValueUpdate(val, true);
        }

        public void TimedUpdate(T[] val, ulong time)
        {
            // The timestamp is stored first so the notification raised by Update carries it to
            // subscribers.
            timeStamp = time;
            Update(val);
        }

        public void Add(T newValue)
        {
            // Add, AddRange, RemoveAt and RemoveAll notify clients but leave the ElementCount
            // attribute as it was.
            parameterValue.Add(newValue);
            NotifyClients();
        }

        public void AddRange(T[] newValues)
        {
            parameterValue.AddRange(newValues);
            NotifyClients();
        }

        public void RemoveAt(int index)
        {
            // Unlike the indexer, an index outside 0..Length-1 throws ArgumentOutOfRangeException
            // from List<T>.
            parameterValue.RemoveAt(index);
            NotifyClients();
        }

        public void RemoveAll()
        {
            parameterValue.Clear();
            NotifyClients();
        }

        /// <summary>
        /// Returns a copy, so changing the array does not change the parameter.
        /// </summary>
        public override object GetValue() => parameterValue.ToArray();

        /// <summary>
        /// Exposes the live list. Edits made through it raise no notification and do not update
        /// ElementCount.
        /// </summary>
        public List<T> Values => parameterValue;

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            ListParameter<T> cp = (ListParameter<T>)obj;
            if (parameterValue.Equals(cp.parameterValue) == false)
            {
                return false;
            }
            if (name.Equals(cp.name) == false)
            {
                return false;
            }
            if (parameterType.Equals(this.parameterType) == false)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode() => parameterValue.GetHashCode();
        public override string ToString() => parameterValue.ToString();

        /// <summary>
        /// Enumerates the live list, so changing the parameter during enumeration makes the
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            if (parameterValue == null)
                return null;

            return parameterValue.GetEnumerator();
        }

        public T this[int index]
        {
            get
            {
                if (parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + name);
                    return zeroVal;
                }
                // Out-of-range reads return zeroVal instead of throwing; with Length 3, both
                // this[3] and this[-1] give zeroVal.
                if ((0 <= index && parameterValue.Count > index) == false)
                {
                    return zeroVal;
                }

                return parameterValue[index];
            }
            set
            {
                if (parameterValue == null)
                {
                    MsgLog.LogDebugMessage("parameterValue == null, " + name);
                    return;
                }
                // Out-of-range writes are ignored without any log.
                if ((0 <= index && parameterValue.Count > index) == false)
                {
                    return;
                }

                // In-range writes change the element without notifying clients or event
                // subscribers.
                parameterValue[index] = value;
            }
        }

        public int Length
        {
            get
            {
                if (parameterValue == null)
                {
                    return 0;
                }
                return parameterValue.Count;
            }
        }

        public void Resize(int length)
        {
            // Only a change of length has any effect, and then every existing element is
            // discarded. For example, [4, 5] resized to 3 becomes three copies of zeroVal, while
            // resizing it to 2 leaves it as it is and notifies nobody.
            if (parameterValue == null || (length != parameterValue.Count))
            {
                parameterValue.Clear();
                // Clear runs first so that Count is 0 and any non-negative capacity is accepted; a
                // negative length throws ArgumentOutOfRangeException here.
                parameterValue.Capacity = length;
                for (int i = 0; i < length; i++)
                {
                    parameterValue.Add(zeroVal);
                }

                UpdateAttribute(ParameterText.ParamAttributes.ElementCount, this.parameterValue.Count);
                NotifyClients();
            }
        }

        protected override void NotifyEventSubscribers()
        {
            if (ParameterValueChanged != null)
            {
                // Event handlers get the live list, whereas COM subscribers get the array copy
                // made in NotifyClients.
                ParameterValueChanged(this, new ParameterValueChangedEventArgs<List<T>>(parameterValue, name));
            }
            // Passes the stored timeStamp, which Add, Resize and Set leave unchanged. Only
            // TimedUpdate, the TimeStamp property and the base class value setters change it.
            ValueChanged?.Invoke(parameterValue, timeStamp);
        }

        internal delegate T[] Parser(string val, out int result, out string additionalInfo);

        protected override void CopyTo(out Object val)
        {
            val = parameterValue.ToArray();
        }

        protected override void CopyFrom(Object val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = string.Empty;
            // Arrays go to Set with result 0 even when nothing changes; anything other than T[] or
            // string gives result -8.
            if (val.GetType() == typeof(T[]))
            {
                Set((T[])val);
            }
            else if (val.GetType() == typeof(string))
            {
                T[] parsedVals = Parse((string)val, out result, out additionalInfo);
                // A null result means Parse failed and has already filled result and
                // additionalInfo; the current value stays as it was.
                if (parsedVals == null)
                {
                    return;
                }

                Set(parsedVals);
            }
            else
            {
                result = -8;
                additionalInfo = "Unexpected data type";
            }
        }

        private T[] Parse(string val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = string.Empty;

            int i = 0;
            // Each token becomes one element, so "1,2,3" gives three elements. Tokens are not
            // trimmed, so "1, 2" hands " 2" to ElementConverter.
            string[] valStrings = val.Split(new char[] { ',' });
            T[] parsedVals = new T[valStrings.Length];

            foreach (string s in valStrings)
            {
                try
                {
                    // The first failing token ends the parse with null, so a partly converted
                    // array is never applied.
                    parsedVals[i++] = ElementConverter(s);
                }
                catch (FormatException fe)
                {
                    result = -2;
                    additionalInfo = fe.Message;
                    return null;
                }
                catch (Exception e)
                {
                    result = -1;
                    additionalInfo = e.Message;
                    return null;
                }
            }

            return parsedVals;
        }

        private T[] HandleValueUpdate(T[] val, bool forceUpdateNotification)
        {
            // val must not be null, because Set(T[]) passes it straight through. A length change
            // replaces the contents with no equality check: for current [1, 2] and val [1, 2, 3],
            // the list becomes [1, 2, 3], ElementCount becomes 3 and clients are notified if
            // enabled.
            if (IsLengthDifferent(val.Length))
            {
                parameterValue.Clear();
                parameterValue.AddRange(val);
                if (clientNotificationsEnabled)
                {
                    UpdateAttribute(ParameterText.ParamAttributes.ElementCount, parameterValue.Count);
                    NotifyClients();
                }
            }
            else if (forceUpdateNotification == true || IsValueEqual(val, parameterValue) == false)
            {
                parameterValue.Clear();
                parameterValue.AddRange(val);
                NotifyClients();
            }

            return parameterValue.ToArray();
        }

        private bool IsLengthDifferent(int length)
        {
            if (parameterValue == null)
            {
                return true;
            }
            return (parameterValue.Count != length);
        }

        private void NotifyClients()
        {
            if (clientNotificationsEnabled)
            {
                // Hands a fresh array, separate from the list, to the base class, which counts the
                // update and passes it on to subscribers.
                NotifyValueChanged(parameterValue.ToArray());
            }
        }
    }
}
