namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Subscriber of object alarm settings changes </summary>
    public interface IObjectAlarmSettingsServiceClient
    {
        /// <summary> Called when the object alarm settings have been updated </summary>
        /// <param name="objectAlarmSettings"> The updated settings </param>
        void NotifyObjectAlarmSettingsUpdated(ObjectAlarmSettingsStruct objectAlarmSettings);
    }
}
