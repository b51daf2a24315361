/*
 * Holds an int parameter in a local copy. SetValue records a local edit and raises the change
 * event only when the value differs, and ValueChanged takes incoming boxed ints. AcceptChanges
 * passes the copy to the base Set. RejectChanges clears only the change flag, so the edited value
 * stays and a later AcceptChanges still sends it.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class IntParameterProxy : ParameterProxy, IIntParameterProxy
    {
        private int localValue = 0;

        public IntParameterProxy() : base()
        {
        }

        public IntParameterProxy(string path) : base(path)
        {
        }

        public void SetValue(int newValue)
        {
            // An equal value returns without setting hasChanged or raising the event.
            if (newValue != localValue)
            {
                hasChanged = true;
                localValue = newValue;
                ValueChangeEventArgs e = new ValueChangeEventArgs(newValue, 0, ChangeType.WithSubscription);
                OnValueChangeEvent(e);
            }
        }

        public int GetValue()
        {
            return localValue;
        }

        public override void AcceptChanges()
        {
            Set(localValue);
            hasChanged = false;
        }

        public override void RejectChanges()
        {
            hasChanged = false;
        }

        protected override void ValueChanged(object val, ulong time, object pIUnkParam)
        {
            // A boxed value of another integer type, such as long, fails this test and is only
            // logged.
            if (val is int)
            {
                localValue = (int)val;
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type for: " + this.Path);
            }
        }

        protected override void AttributeChanged(string attributeName, Object attributeValue, Object pIUnkParam)
        {
        }
    }
}
