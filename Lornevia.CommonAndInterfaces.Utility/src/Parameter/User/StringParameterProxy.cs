/*
 * Holds a string parameter's value in a local field. SetValue and SetValueNn edit that field and
 * mark the proxy changed, and only SetValue raises ValueChangeEvent. AcceptChanges passes the
 * field to the base Set and clears the mark, while ValueChanged writes incoming string values into
 * the same field.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// String parameter holding local edits until AcceptChanges sends them.
    /// </summary>
    public class StringParameterProxy : ParameterProxy, IStringParameterProxy
    {
        protected string localValue = string.Empty;

        public StringParameterProxy() : base()
        {
        }

        public StringParameterProxy(string path) : base(path)
        {
        }

        public void SetValue(string newValue)
        {
            // Plain string equality means writing the current text again neither marks the proxy
            // changed nor raises an event, while null and the empty initial value count as
            // different.
            if (newValue != localValue)
            {
                hasChanged = true;
                localValue = newValue;
                ValueChangeEventArgs e = new ValueChangeEventArgs(newValue, 0, ChangeType.WithSubscription);
                OnValueChangeEvent(e);
            }
        }

        /// <summary>
        /// Same as SetValue, but raises no event.
        /// </summary>
        public void SetValueNn(string newValue)
        {
            if (newValue != localValue)
            {
                hasChanged = true;
                localValue = newValue;
            }
        }

        public string GetValue()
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
            // Only the flag is cleared, so localValue keeps the rejected edit and GetValue still
            // returns it.
            hasChanged = false;
        }

        protected override void ValueChanged(object val, ulong time, object pIUnkParam)
        {
            // Non-string values are logged and ignored, keeping the current value.
            if (val is string)
            {
                // An incoming value overwrites localValue without setting hasChanged or raising
                // ValueChangeEvent, even when a local edit is pending.
                localValue = (string)val;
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
