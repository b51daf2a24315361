using System;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Float parameter: GetValue gives the last value the service sent.
    /// </summary>
    public class FloatParameterProxy : ParameterProxy
    {
        private float localValue = 0;

        public float GetValue()
        {
            return localValue;
        }

        protected override void ValueChanged(object val, ulong time, object pIUnkParam)
        {
            // Non-float values are logged and ignored, keeping the current value.
            if (val is float)
            {
                localValue = (float)val;
            }
            else
            {
                MsgLog.LogDebugMessage("Unexpected data type for: " + this.Path);
            }
        }
    }
}
