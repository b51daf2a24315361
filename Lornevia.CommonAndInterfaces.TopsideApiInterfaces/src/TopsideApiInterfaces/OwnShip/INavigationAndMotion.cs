using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    /// <summary>
    /// Raised with each new bottom depth reading and its timestamp.
    /// </summary>
    public delegate void NotifyBottomDepthDataDelegate(BottomDepthDataWithTimeStamp BottomDepthDataWithTimeStamp);

    public delegate void NotifyNavigationDataDelegate(NavigationDataWithTimeStamp navigationDataWithTimeStamp);
    public delegate void NotifyMotionDataDelegate(MotionDataWithTimeStamp motionDataWithTimeStamp);
    public delegate void NotifyDraftSensorDataDelegate(DraftSensorDataWithTimeStamp draftSensorDataWithTimeStamp);

    /// <summary>
    /// Raised when the preferred track line length changes; the value is in minutes.
    /// </summary>
    public delegate void NavigationHistoryLineLengthInMinutesChangedDelegate(int historyLengthInMinutes);

    public interface INavigationAndMotion
    {
        double Heading { get; }

        DraftSensorDataWithTimeStamp DraftSensorData { get; }

        MotionDataWithTimeStamp MotionData { get; }

        NavigationDataWithTimeStamp NavigationData { get; }

        /// <summary>
        /// An updateFrequencyMs of 0 leaves the notification rate to the implementer.
        /// </summary>
        void SubscribeToMotionData(NotifyMotionDataDelegate notifyMotionDataDelegate, uint updateFrequencyMs = 0);
        void SubscribeToNavigationData(NotifyNavigationDataDelegate notifyNavigationDataDelegate, uint updateFrequencyMs = 0);
        event NotifyDraftSensorDataDelegate NotifyDraftSensorDataChanged;
        event NotifyBottomDepthDataDelegate NotifyBottomDepthDataChanged;

        /// <summary>
        /// Pass the same delegate that was used to subscribe, or it cannot be found for removal.
        /// </summary>
        void UnsubscribeMotionData(NotifyMotionDataDelegate notifyMotionDataDelegate);
        void UnsubscribeNavigationData(NotifyNavigationDataDelegate notifyNavigationDataDelegate);
        /// <summary>
        /// minimumStepMs thins the points in time and maximumHistoryDurationSec limits how far back
        /// they go; 0 leaves either one unset.
        /// </summary>
        HistoryPoint[] GetNavigationDataHistory(uint minimumStepMs = 0, uint maximumHistoryDurationSec = 0);
        void ClearNavigationDataHistory();

        /// <summary>
        /// Gets or sets the visible track line history length in minutes.
        /// This is a proposal as to how long the UI supporting
        /// this interface would prefer data for the track line.
        /// </summary>
        /// <value>
        /// The visible track line history length in minutes.
        /// </value>
        int VisibleTrackLineHistoryLengthInMinutes { get; set; }

        /// <summary>
        /// Live history behind the track line, kept in step through the IHistoryList events.
        /// </summary>
        IHistoryList<HistoryPoint> TrackLineHistory { get; }
        event NavigationHistoryLineLengthInMinutesChangedDelegate NavigationHistoryLineLengthInMinutesChanged;
    }
}
