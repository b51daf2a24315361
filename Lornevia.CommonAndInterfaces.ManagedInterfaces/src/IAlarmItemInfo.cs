namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The alarm item info interface.
    /// </summary>
    public interface IAlarmItemInfo : IItemInfo
    {
        /// <summary>
        /// Gets the type of the alarm item.
        /// </summary>
        /// <value>The type of the alarm item.</value>
        CraneAndWinchAlarms Type
        {
            // Alarm types come from the CraneAndWinchAlarms enumeration.
            get;
        }

        /// <summary>
        /// Gets whether the alarm is activated or not.
        /// </summary>
        /// <value><c>true</c> if alarm activated; otherwise, <c>false</c>.</value>
        bool AlarmActivated
        {
            get;
        }
    }
}
