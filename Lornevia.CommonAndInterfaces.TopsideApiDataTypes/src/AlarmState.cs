namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Describes alarm state
    /// </summary>
    public enum AlarmState
    {
        /// <summary>
        /// Alarm state disabled
        /// </summary>
        Disabled = 0,
        /// <summary>
        /// Alarm state ok: on guard, not alarming
        /// </summary>
        Ok = 1,
        /// <summary>
        /// Alarm state on
        /// </summary>
        On = 2,
        /// <summary>
        /// Alarm state silenced
        /// </summary>
        Silenced = 3
    }
}
