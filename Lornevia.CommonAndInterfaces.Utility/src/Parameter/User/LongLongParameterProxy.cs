/*
 * Holds an unsigned 64-bit parameter in a local copy. SetValue marks a change and raises the event
 * only for a different value, and ValueChanged overwrites the copy with incoming boxed UInt64
 * values. AcceptChanges hands the copy to the base Set. RejectChanges clears only the change flag,
 * leaving the edited value for a later AcceptChanges.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class LongLongParameterProxy : ParameterProxy, ILongLongParameterProxy
    {
        private UInt64 localValue = 0;

        public LongLongParameterProxy() : base()
        {
        }

        public LongLongParameterProxy(string path) : base(path)
        {
        }

        public void SetValue(UInt64 newValue)
        {
            if (newValue != localValue)
            {
                hasChanged = true;
                localValue = newValue;
                ValueChangeEventArgs e = new ValueChangeEventArgs(newValue, 0, ChangeType.WithSubscription);
                OnValueChangeEvent(e);
            }
        }

        public UInt64 GetValue()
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
            // Only a boxed UInt64 is accepted; a boxed long or int holding the same number is
            // logged and ignored.
            if (val is UInt64)
            {
                localValue = (UInt64)val;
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
