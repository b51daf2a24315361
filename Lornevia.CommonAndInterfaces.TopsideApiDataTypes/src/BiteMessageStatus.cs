namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Status id for error massages
    /// </summary>
    public enum BiteMessageStatus
    {
        /// <summary>
        /// Ok
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Warning
        /// </summary>
        Warning = 1,

        /// <summary>
        /// Alarm
        /// </summary>
        Alarm = 2
    }

}
