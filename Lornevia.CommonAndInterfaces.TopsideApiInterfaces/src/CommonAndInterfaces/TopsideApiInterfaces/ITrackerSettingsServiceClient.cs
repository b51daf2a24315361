namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Subscriber of tracker settings changes </summary>
    public interface ITrackerSettingsServiceClient
    {
        /// <summary> Called when the tracker settings have been updated </summary>
        /// <param name="trackerSettings"> The updated settings </param>
        void NotifyTrackerSettingsUpdated(TrackerSettingsStruct trackerSettings);
    }
}
