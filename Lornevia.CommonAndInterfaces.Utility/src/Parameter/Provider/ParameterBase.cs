/*
 * Keeps the shared state of a parameter: name, description, timestamp, lock flag, a SortedList of
 * named attributes and a SortedList of IParameterSubscriber2 callbacks keyed by int cookie. Each
 * COM-facing operation comes in two forms: a plain one that throws COMException or drops failures,
 * and an _r one that reports an int result and a message. Value reads and writes go through the
 * virtual CopyTo and CopyFrom, which derived classes override. Derived classes announce changes
 * with NotifyValueChanged, which runs NotifyEventSubscribers and then each subscriber. The
 * attribute enumerators share one cursor, so a GetFirst call must precede the GetNext calls.
 */
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Interop;
    using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.Utility.Logging;

    public class ParameterBase : IParameterBase, IParameter2, IParameter, IParameterDN, IParameterStatistics
    {
        protected string name;
        protected string description;
        protected int accessLevel;
        protected int status;
        /// <summary>
        /// Created on the first Subscribe call and null until then, so readers check for null
        /// first.
        /// </summary>
        protected SortedList subscribers;
        /// <summary>
        /// Created by the first attribute write. The enumerators use it without a null check, so an
        /// attribute must have been added before they run.
        /// </summary>
        protected SortedList attributes;
        /// <summary>
        /// A GetFirst call from either family resets this cursor for both families.
        /// </summary>
        protected int attributesIndex;
        protected ulong timeStamp;
        protected VarEnum parameterType;

        /// <summary>
        /// 1 when locked and 0 otherwise; the value is also published as the LockedString
        /// attribute.
        /// </summary>
        private int locked;
        /// <summary>
        /// Counts calls to NotifyValueChanged, so updates stopped before notification, such as
        /// unchanged values or notifications disabled in a derived class, are not counted.
        /// </summary>
        private int valueUpdateCount;

        public ParameterBase()
        {
        }

        protected virtual void doInit(string Name, string Description)
        {
            name = Name;
            description = Description;
            // Each AddAttribute also notifies subscribers and AttributeChanged. The Type attribute
            // records parameterType as it is now, so a derived class sets it before calling this.
            AddAttribute(ParameterText.ParamAttributes.Name, name);
            AddAttribute(ParameterText.ParamAttributes.Description, description);
            AddAttribute(ParameterText.ParamAttributes.Status, status);
            AddAttribute(ParameterText.ParamAttributes.AccessLevel, accessLevel);
            AddAttribute(ParameterText.ParamAttributes.Type, parameterType);
        }

        protected bool StringParameterIsValid(string s, string name, out int result, out string additionalInfo)
        {
            // Null and empty strings both fail with result -2.
            if (s == null || s.Length == 0)
            {
                additionalInfo = "String parameter cannot be empty, " + name;
                result = -2;
                return false;
            }
            result = 0;
            additionalInfo = "";
            return true;
        }

        public void AddAttribute(string Name, object o)
        {
            if (attributes == null)
            {
                attributes = new SortedList();
            }
            // An existing name is overwritten, and subscribers are notified either way.
            attributes[Name] = o;
            NotifySubscribersOfAttributeChanged(Name, o);
        }

        public void UpdateAttribute(string Name, object o)
        {
            if (attributes == null)
            {
                attributes = new SortedList();
            }
            if (attributes.Contains(Name) == false)
            {
                AddAttribute(Name, o);
            }
            else
            {
                attributes[Name] = o;
                NotifySubscribersOfAttributeChanged(Name, o);
            }
        }

        public void Lock()
        {
            // The lock is checked only by SetValue, SetValue_r, SetAttribute and SetAttribute_r;
            // the direct attribute methods and derived-class setters still change the parameter.
            locked = 1;
            AddAttribute(ParameterText.ParamAttributes.LockedString, locked);
        }

        public void Unlock()
        {
            locked = 0;
            AddAttribute(ParameterText.ParamAttributes.LockedString, locked);
        }

        public bool IsLocked => (locked == 1);
        public bool TimestampChangedNotificationsEnabled { get; set; }

        /// <summary>
        /// string.CompareTo is a culture-sensitive comparison, and a null Name throws
        /// NullReferenceException.
        /// </summary>
        public bool IsEqualName(string Name) => (Name.CompareTo(name) == 0);

        public event AttributeValueChangedHandler AttributeChanged;

        protected void NotifyValueChanged(object val)
        {
            // Incremented even when there are no subscribers.
            valueUpdateCount++;
            // Derived-class events run first and outside any try block, so an exception from them
            // propagates and the subscribers below are not called.
            NotifyEventSubscribers();
            if (subscribers != null)
            {
                lock (subscribers)
                {
                    // Subscribers are called by index in cookie order. A failing subscriber is
                    // logged and the loop moves on to the next one.
                    for (int i = 0; i < subscribers.Count; i++)
                    {
                        try
                        {
                            IParameterSubscriber2 sub = (IParameterSubscriber2)subscribers.GetByIndex(i);
                            if (sub != null)
                            {
                                // The key is cast back to int because Subscribe stores int
                                // cookies; each subscriber receives the cookie it registered with.
                                sub.NotifyValueChanged((int)subscribers.GetKey(i), val, timeStamp, this);
                            }
                        }
                        catch (Exception e)
                        {
                            MsgLog.LogExMessage("NotifyValueChanged failed! ", e, MessageType.ImportantWarning, true);
                            MsgLog.LogMaintenanceMessage("NotifyValueChanged failed for " + name + ". Subscriber " + i + " of " + subscribers.Count);
                        }
                    }
                }
            }
        }

        protected virtual void NotifyEventSubscribers()
        { }

        public void NotifyStatusChanged(int status)
        {
            // The parameter hides the status field, so the field keeps its value and only the
            // attribute named "status" is updated.
            UpdateAttribute("status", status);
        }

        public virtual object GetValue()
        {
            // These defaults are meant to be overridden: the value reads as 0, and CopyFrom
            // reports success without storing anything.
            return 0;
        }

        protected virtual void CopyTo(out object val)
        {
            val = 0;
        }

        protected virtual void CopyFrom(object val, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = "";
        }

        protected virtual void CopyFromByTime(object val, ulong time, out int result, out string additionalInfo)
        {
            // The time is stored before copying so that notifications raised by CopyFrom carry it.
            timeStamp = time;
            CopyFrom(val, out result, out additionalInfo);
        }

        public void ReleaseServices()
        {
            if (subscribers != null)
            {
                // Removes every subscriber, working from the end; handlers attached to
                // AttributeChanged or to derived events stay attached.
                for (int i = subscribers.Count - 1; i >= 0; i--)
                {
                    subscribers.RemoveAt(i);
                }
            }
        }

        public object Component => this;

        public void GetFirstAttribute(out string attribName)
        {
            attributesIndex = 0;
            GetNextAttribute(out attribName);
        }

        public void GetNextAttribute(out string attribName)
        {
            // Names come back in the SortedList's key order. Past the last name this throws
            // COMException, where GetNextAttribute_r returns result 1 instead.
            if (attributesIndex < attributes.Count)
            {
                attribName = attributes.GetKey(attributesIndex).ToString();
                attributesIndex++;
            }
            else
            {
                attribName = null;
                throw new COMException("No more attributes");
            }
        }

        public void GetValue(out object val, out ulong timeUpdate)
        {
            CopyTo(out val);
            timeUpdate = timeStamp;
        }

        public void SetValue(object val, ulong time)
        {
            try
            {
                // A locked parameter ignores the call without any report. The result and message
                // from CopyFrom are discarded, and exceptions are only logged.
                if (IsLocked == false)
                {
                    // Stored before CopyFrom so that any notification carries the new time; the
                    // time is kept even if CopyFrom then rejects the value.
                    timeStamp = time;
                    int res;
                    string add;
                    CopyFrom(val, out res, out add);
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Unxecpected exception while setting parameter " + name + "E: " + ex.Message);
            }
        }

        public void GetAttribute(string attribName, out object attrib)
        {
            attrib = null;
            if (attributes == null)
            {
                throw new COMException("No attribute found");
            }
            if (attributes.Contains(attribName))
            {
                attrib = attributes[attribName];
            }
            else
            {
                throw new COMException("No attribute found");
            }
        }

        public void SetAttribute(string attribName, object attrib)
        {
            if (IsLocked == false)
            {
                UpdateAttribute(attribName, attrib);
            }
        }

        public void SetAttributeWithoutNotification(string attribName, object attrib)
        {
            if (attributes == null)
            {
                attributes = new SortedList();
            }
            // Calls no subscriber and no AttributeChanged handler, and does not check the lock.
            attributes[attribName] = attrib;
        }

        public void Subscribe(int lCookie, object pIUnkCallback)
        {
            if (subscribers == null)
            {
                subscribers = new SortedList();
            }
            IParameterSubscriber2 isub = pIUnkCallback as IParameterSubscriber2;
            if (isub != null)
            {
                // A second Subscribe with the same cookie replaces the earlier callback.
                subscribers[lCookie] = isub;
            }
            else
            {
                throw new COMException("IParameterSubscriber2 interface not found");
            }
        }

        public void CloseSubscription(int lCookie, object pIUnkCallback)
        {
            if (subscribers != null)
            {
                // Removal is by cookie alone; the callback argument is not compared.
                if (subscribers.Contains(lCookie))
                {
                    subscribers.Remove(lCookie);
                }
            }
        }

        public string Name => name;

        public void Serialize(object stg)
        {
            if (stg == null)
            {
                return;
            }
            IStructuredParameterStorage2 iStg = stg as IStructuredParameterStorage2;
            if (iStg == null)
            {
                return;
            }
            try
            {
                // Attributes are written under an "attributes" key in sorted name order. A failure
                // there is logged, and the value and timestamp are still written.
                iStg.EnterKey("attributes");
                for (int i = 0; i < attributes.Count; i++)
                {
                    iStg.SetVariantValue(attributes.GetKey(i).ToString(), attributes.GetByIndex(i));

                }
                iStg.LeaveKey();
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage(ex.Message + ", " + name);
            }

            // These writes are outside the try block, so their exceptions reach the caller.
            iStg.SetStrValue("value", GetValue().ToString());
            iStg.SetStrValue("timeStamp", timeStamp.ToString());
        }

        public void Deserialize(object ppIStg)
        {
        }


        // IParameterStatistics
        public int ValueUpdateCount => valueUpdateCount;

        public int SubscriberCount
        {
            get
            {
                if (subscribers != null)
                {
                    return subscribers.Count;
                }
                return 0;
            }
        }

        public ulong TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }

        // IParameterDN
        public void GetAttribute_r(string attributeName, out object attributeValue, out int result, out string additionalInfo)
        {
            attributeValue = null;
            // Result codes here are 0 for success, -2 for a null or empty name and -6 for an
            // attribute that is not found.
            if (StringParameterIsValid(attributeName, "attributeName", out result, out additionalInfo) == false)
            {
                return;
            }
            if (attributes == null)
            {
                additionalInfo = "Didn't find parameter attribute, " + attributeName;
                result = -6;
                return;
            }
            if (attributes.Contains(attributeName))
            {
                attributeValue = attributes[attributeName];
            }
            else
            {
                additionalInfo = "Didn't find parameter attribute, " + attributeName;
                result = -6;
                return;
            }
        }

        public void GetFirstAttribute_r(out string attributeName, out int result, out string additionalInfo)
        {
            attributesIndex = 0;
            GetNextAttribute_r(out attributeName, out result, out additionalInfo);
        }

        public void Subscribe_r(int cookie, object notificationCallback, out int result, out string additionalInfo)
        {
            result = 0;
            additionalInfo = "";
            if (subscribers == null)
            {
                subscribers = new SortedList();
            }
            IParameterSubscriber2 subscriber = notificationCallback as IParameterSubscriber2;
            if (subscriber != null)
            {
                subscribers[cookie] = subscriber;
            }
            else
            {
                result = -2;
                additionalInfo = "IParameterSubscriber2 interfac must be implemented";
                return;
            }
        }

        public void CloseSubscription_r(int cookie, object notificationCallback, out int result, out string additionalInfo)
        {
            additionalInfo = "";
            result = 0;
            if (subscribers == null)
            {
                return;
            }
            if (subscribers.Contains(cookie))
            {
                subscribers.Remove(cookie);
            }
        }

        public void SetValue_r(object parameterValue, ulong time, out int result, out string additionalInfo)
        {
            if (IsLocked)
            {
                additionalInfo = "Parameter is locked";
                result = -4;
                return;
            }
            try
            {
                // Both branches store the time and then call CopyFrom; the flag makes a difference
                // only when a derived class overrides CopyFromByTime.
                if (TimestampChangedNotificationsEnabled)
                    CopyFromByTime(parameterValue, time, out result, out additionalInfo);
                else
                {
                    timeStamp = time;
                    CopyFrom(parameterValue, out result, out additionalInfo);
                }
            }
            catch (InvalidCastException e)
            {
                // Exceptions map to result codes: InvalidCastException gives -8,
                // ArgumentOutOfRangeException gives -9 and anything else gives -1.
                // ListParameter.CopyFrom also sets -8 itself for an unexpected value type.
                result = -8;
                additionalInfo = e.Message;
            }
            catch (ArgumentOutOfRangeException e)
            {
                result = -9;
                additionalInfo = e.Message;
            }
            catch (Exception ex)
            {
                result = -1;
                additionalInfo = ex.Message;
            }
        }

        public void GetNextAttribute_r(out string attributeName, out int result, out string additionalInfo)
        {
            additionalInfo = "";
            attributeName = null;
            result = 0;
            // Past the last attribute, result 1 signals the end and attributeName stays null.
            if (attributesIndex < attributes.Count)
            {
                attributeName = attributes.GetKey(attributesIndex).ToString();
                attributesIndex++;
            }
            else
            {
                result = 1;
            }
        }

        public void GetValue_r(out object parameterValue, out ulong time, out int result, out string additionalInfo)
        {
            additionalInfo = "";
            result = 0;
            CopyTo(out parameterValue);
            time = timeStamp;
        }

        public void SetAttribute_r(string attributeName, object attributeValue, out int result, out string additionalInfo)
        {
            // Unlike SetAttribute, which ignores the call, a locked parameter reports -4 here.
            if (IsLocked)
            {
                additionalInfo = "Parameter is locked";
                result = -4;
                return;
            }
            additionalInfo = "";
            result = 0;
            UpdateAttribute(attributeName, attributeValue);
        }

        /// <summary>
        /// COM subscribers are called first, then the AttributeChanged event, whether or not any
        /// subscriber is registered. Unlike NotifyValueChanged, an exception here is not caught.
        /// </summary>
        protected void NotifySubscribersOfAttributeChanged(string Name, object o)
        {
            if (subscribers != null)
            {
                for (int i = 0; i < subscribers.Count; i++)
                {
                    IParameterSubscriber2 sub = (IParameterSubscriber2)subscribers.GetByIndex(i);
                    if (sub != null)
                    {
                        sub.NotifyAttributeChanged((int)subscribers.GetKey(i), Name, o, this);
                    }
                }
            }

            if (AttributeChanged != null)
            {
                AttributeChanged(Name, o);
            }
        }

        protected virtual string ValueToString()
        {
            return GetValue().ToString();
        }
    }
}
