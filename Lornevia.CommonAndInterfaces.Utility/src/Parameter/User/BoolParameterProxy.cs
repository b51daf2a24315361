/*
 * Holds a boolean parameter as an int, 1 for true and 0 for false, in a local copy that local
 * edits and incoming values both update. SetValue records an edit and raises the change event, and
 * AcceptChanges hands the copy to the base Set. RejectChanges clears only the change flag and
 * keeps the edited value, so a later AcceptChanges still sends it.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class BoolParameterProxy : ParameterProxy, IBoolParameterProxy
    {
        private int localValue = 0;

        public BoolParameterProxy() : base()
        {
        }

        public BoolParameterProxy(string path) : base(path)
        {
        }

        public void SetValue(bool newValue)
        {
            // Mapping to 1 or 0 lets the comparison below skip equal values, so setting true twice
            // raises one event.
            int val = newValue == true ? 1 : 0;
            if (val != localValue)
            {
                hasChanged = true;
                localValue = val;
                ValueChangeEventArgs e = new ValueChangeEventArgs(val, 0, ChangeType.WithSubscription);
                OnValueChangeEvent(e);
            }
        }

        public bool GetValue()
        {
            // Any nonzero int stored by ValueChanged, such as 2, reads as true.
            return localValue != 0;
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
