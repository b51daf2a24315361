/*
 * Holds a queue of T as a named parameter whose value is exchanged as arrays. Values arrive
 * through Set, Update and TimedUpdate in code, or through CopyFrom as a T[] or a comma-separated
 * string run through Parse. Each of these paths ends in HandleValueUpdate, which refills the queue
 * and calls NotifyClients. NotifyClients hands an array snapshot to
 * ParameterBase.NotifyValueChanged, which raises ParameterValueChanged through the
 * NotifyEventSubscribers override and then calls the COM subscribers. The
 * clientNotificationsEnabled flag gates every notification and also the ElementCount refresh.
 */
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.Interop;
    using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
    using Lornevia.CommonAndInterfaces.Utility.Logging;

    /// <summary>
    /// Queue-backed counterpart of ListParameter. It uses the same parsing, update and notification
    /// rules, but has no Resize or indexer.
    /// </summary>
    public class QueueParameter<T> : ParameterBase, IEnumerable
    {
        protected readonly T zeroVal;
        /// <summary>
        /// Compares an incoming array with the current queue. It is consulted only when the lengths
        /// match and the update is not forced.
        /// </summary>
        internal readonly Func<T[], Queue<T>, bool> IsValueEqual;
        /// <summary>
        /// Turns one comma-split piece of a string into T inside Parse. Any exception it throws is
        /// turned into a result code there rather than passed on.
        /// </summary>
        internal readonly Converter<string, T> ElementConverter;

        public event ParameterValueChangedEventHandler<QueueParameter<T>, Queue<T>> ParameterValueChanged;

        /// <summary>
        /// One queue serves for the object's whole life, because updates clear and refill it rather
        /// than replace it.
        /// </summary>
        protected readonly Queue<T> parameterValue = new Queue<T>();

        /// <summary>
        /// While this is false, NotifyClients does nothing and length-changing updates also skip
        /// ElementCount. The attribute can then lag the queue until a later length-changing update
        /// runs with notifications on.
        /// </summary>
        internal bool clientNotificationsEnabled = true;

        internal QueueParameter(VarEnum elementType, T zero, Converter<string, T> elementConverter, Func<T[], Queue<T>, bool> isValueEqual)
        {
            ElementConverter = elementConverter;
            IsValueEqual = isValueEqual;
            zeroVal = zero;

            // For VT_R8 elements, for example, the stored type tag becomes VT_R8|VT_ARRAY.
            parameterType = elementType | VarEnum.VT_ARRAY;
            // Starts at 0 to match the empty queue. Only a length-changing update in
            // HandleValueUpdate changes it later.
            AddAttribute(ParameterText.ParamAttributes.ElementCount, 0);
        }

        public ParameterBase Initialize(string name, string description, T[] initialValue)
        {
            // doInit stores the name before Set runs, so the initial value's notification already
            // carries the name. A null initialValue throws when HandleValueUpdate reads its
            // Length.
            doInit(name, description);
            Set(initialValue);

            return this;
        }

        public void NotifyChanged()
        {
            // Resends the current contents without changing them, and still only when
            // notifications are enabled.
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

        /// <summary>
        /// Accepts only a T[] or another QueueParameter&lt;T&gt;. A List&lt;T&gt; is logged and
        /// ignored.
        /// </summary>
        public T[] Set(Object val)
        {
            if (val.GetType() == typeof(T[]))
            {
                Set((T[])val);
            }
            else if (val.GetType() == typeof(QueueParameter<T>))
            {
                // GetValue returns object, so this call resolves back to Set(Object), and its T[]
                // branch then takes the other queue's array copy.
                Set(((QueueParameter<T>)val).GetValue());
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type, " + name);
            }

            return parameterValue.ToArray();
        }

        public T[] Update(T[] val)
        {
            // Forced, so at an unchanged length the queue is refilled and subscribers are notified
            // even when IsValueEqual reports equal contents.
            return HandleValueUpdate(val, true);
        }

        public void TimedUpdate(T[] val, ulong time)
        {
            // The timestamp is set first, so the forced notification from Update carries the new
            // time.
            timeStamp = time;
            Update(val);
        }

        /// <summary>
        /// Enqueue, EnqueueRange, Dequeue and RemoveAll notify but leave ElementCount unchanged.
        /// Dequeue on an empty queue throws before any notification.
        /// </summary>
        public void Enqueue(T newValue)
        {
            parameterValue.Enqueue(newValue);
            NotifyClients();
        }

        public void EnqueueRange(T[] newValues)
        {
            foreach (T val in newValues)
                parameterValue.Enqueue(val);
            NotifyClients();
        }

        public T Dequeue()
        {
            T result = parameterValue.Dequeue();
            NotifyClients();

            return result;
        }

        public void RemoveAll()
        {
            parameterValue.Clear();
            NotifyClients();
        }

        public int Count => parameterValue.Count;

        protected override void NotifyEventSubscribers()
        {
            // Runs from ParameterBase.NotifyValueChanged before any COM subscriber is called.
            ParameterValueChanged?.Invoke(this, new ParameterValueChangedEventArgs<Queue<T>>(parameterValue, name));
        }

        public override object GetValue() => parameterValue.ToArray();

        /// <summary>
        /// Queue.Equals is reference equality, so separate instances holding the same items do not
        /// compare equal.
        /// </summary>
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
            QueueParameter<T> cp = (QueueParameter<T>)obj;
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

        public IEnumerator GetEnumerator()
        {
            if (parameterValue == null)
                return null;

            return parameterValue.GetEnumerator();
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

        internal delegate T[] Parser(string val, out int result, out string additionalInfo);

        protected override void CopyTo(out Object val)
        {
            val = parameterValue.ToArray();
        }

        protected override void CopyFrom(Object val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = string.Empty;
            // The match is on the exact type, and a null val throws at GetType. SetValue_r reports
            // that null case as -1.
            if (val.GetType() == typeof(T[]))
            {
                Set((T[])val);
            }
            else if (val.GetType() == typeof(string))
            {
                T[] parsedVals = Parse((string)val, out result, out additionalInfo);
                if (parsedVals == null)
                {
                    return;
                }

                Set(parsedVals);
            }
            else
            {
                // This is the same code that SetValue_r gives for an InvalidCastException.
                result = -8;
                additionalInfo = "Unexpected data type";
            }
        }

        /// <summary>
        /// Splits on commas without trimming. The first element that fails conversion aborts the
        /// parse with -2 for a format error or -1 otherwise, and nothing is stored.
        /// </summary>
        private T[] Parse(string val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = string.Empty;

            int i = 0;
            // "1,,2" gives three pieces, and the middle piece reaches the converter as an empty
            // string.
            string[] valStrings = val.Split(new char[] { ',' });
            T[] parsedVals = new T[valStrings.Length];

            foreach (string s in valStrings)
            {
                try
                {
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

        /// <summary>
        /// Rebuilds the queue in array order, so val[0] becomes the next item to be dequeued.
        /// </summary>
        private T[] HandleValueUpdate(T[] val, bool forceUpdateNotification)
        {
            // For example, if the queue holds [1,2], Set([3]) takes this branch. The queue becomes
            // [3] and ElementCount becomes 1.
            if (IsLengthDifferent(val.Length))
            {
                parameterValue.Clear();
                foreach (T value in val)
                    parameterValue.Enqueue(value);
                if (clientNotificationsEnabled)
                {
                    UpdateAttribute(ParameterText.ParamAttributes.ElementCount, parameterValue.Count);
                    NotifyClients();
                }
            }
            else if (forceUpdateNotification == true || IsValueEqual(val, parameterValue) == false)
            {
                parameterValue.Clear();
                foreach (T value in val)
                    parameterValue.Enqueue(value);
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
                // ToArray gives subscribers a new array rather than the live queue, so later queue
                // changes do not alter what they received.
                NotifyValueChanged(parameterValue.ToArray());
            }
        }
    }
}
