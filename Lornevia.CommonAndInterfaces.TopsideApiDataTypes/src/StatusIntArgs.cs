using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Event arguments carrying a new integer status value.
    /// </summary>
    public class StatusIntArgs : EventArgs
    {
        public StatusIntArgs(string parameterName, UInt64 updateTime, Int32 parameterValue)
        {
            ParameterName = parameterName;
            UpdateTime = updateTime;
            ParameterValue = parameterValue;
        }

        /// <summary>
        /// Name of the parameter.
        /// </summary>
        public string ParameterName { get; private set; }

        /// <summary>
        /// The time of the update.
        /// </summary>
        public UInt64 UpdateTime { get; private set; }

        /// <summary>
        /// The new value.
        /// </summary>
        public Int32 ParameterValue { get; private set; }
    }
}
