/*
 * Holds a double parameter in a local copy. SetValue and SetValueByTime edit the copy and raise
 * the change event, and ValueChanged overwrites it with incoming boxed doubles. AcceptChanges
 * passes the copy to the base class with or without a timestamp. RejectChanges clears the change
 * flag but leaves the edited value in place, so a later AcceptChanges still sends it.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class DoubleParameterProxy : ParameterProxy, IDoubleParameterProxy, IParameterProxyValue<Double>
    {
        protected double localValue = 0;

        public DoubleParameterProxy() : base()
        {
        }

        public DoubleParameterProxy(string path) : base(path)
        {
        }

        public void SetValue(double newValue)
        {
            // This is an exact comparison: a NaN argument never equals the stored value, so it
            // always raises the event.
            if(newValue != localValue)
            {
                hasChanged = true;
                localValue = newValue;
                ValueChangeEventArgs e = new ValueChangeEventArgs(newValue, 0, ChangeType.WithSubscription);
                OnValueChangeEvent(e);
            }
        }

        /// <summary>
        /// Always marks a change and raises the event, even for an equal value. From here on
        /// AcceptChanges sends with a timestamp, since nothing clears useSetByTime.
        /// </summary>
        public void SetValueByTime(double newValue)
        {
            useSetByTime = true;
            hasChanged = true;
            localValue = newValue;
            ValueChangeEventArgs e = new ValueChangeEventArgs(newValue, 0, ChangeType.WithSubscription);
            OnValueChangeEvent(e);
        }

        public double GetValue()
        {
            return localValue;
        }

        public override void AcceptChanges()
        {
            if(useSetByTime == true)
            {
                // The timestamp is the current time as a Windows file time, in 100-nanosecond
                // ticks, cast to ulong.
                SetByTime(localValue, (ulong)DateTime.Now.ToFileTime());
            }else
            {
                Set(localValue);
            }
            hasChanged = false;
        }

        public override void RejectChanges()
        {
            hasChanged = false;
        }

        protected override void ValueChanged(object val, ulong time, object pIUnkParam)
        {
            // Only a boxed double is stored; a boxed float or int is logged and ignored.
            if (val is double)
            {
                localValue = (double)val;
            }
            else
            {
                Logging.MsgLog.LogDebugMessage("Unexpected data type for: " + this.Path);
            }
        }

        protected override void AttributeChanged(string attributeName, Object attributeValue, Object pIUnkParam)
        {
        }
    }
}
