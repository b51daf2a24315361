using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Parameter holding an array of doubles (a profile), sent as a whole.
    /// </summary>
    public class DoubleArrayParameterProxy : ParameterProxy
    {
        protected double[] localValue;

        public void SetValue(double[] newValue)
        {
            hasChanged = true;
            localValue = newValue;
            OnValueChangeEvent(new ValueChangeEventArgs(newValue, 0, ChangeType.WithSubscription));
        }

        public double[] GetValue()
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
            // Other values are logged and ignored, keeping the current array.
            if (val is double[])
            {
                localValue = (double[])val;
            }
            else
            {
                Logging.MsgLog.LogDebugMessage("Unexpected data type for: " + this.Path);
            }
        }
    }
}
