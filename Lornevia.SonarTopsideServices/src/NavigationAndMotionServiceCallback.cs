using System;
using System.Diagnostics;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
  /// <summary>
  /// Class used to handle the callback to the client. It will ignore callback exceptions since
  /// the client may not be available all the time.
  /// </summary>
  internal class NavigationAndMotionServiceCallback
  {
    private readonly INavigationAndMotionServiceCallback _callback;

    internal NavigationAndMotionServiceCallback(INavigationAndMotionServiceCallback cb)
    {
      _callback = cb;
    }

    private static void LogMessage(string message)
    {
      Debug.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + ": " + message);
    }

    /// <summary>
    /// Called when ownship motion data has arrived from sonar.
    /// </summary>
    /// <param name="motionDataWithTimeStamp"> arriving ownship motion data</param>    
    internal void OwnshipMotionDataEvent(MotionDataWithTimeStamp motionDataWithTimeStamp)
    {
      // Each event forwards its argument unchanged in one client call, with no filtering, batching
      // or rate limiting here, so every sonar update costs one round trip. The text passed
      // alongside names the event for the failure report.
      ServiceBase.RunMethod(() => _callback.NotifyMotionData(motionDataWithTimeStamp),
        "OwnshipMotionDataEvent failed: ");
    }

    /// <summary>
    /// Called when ownship navigation data has arrived from sonar.
    /// </summary>
    /// <param name="navigationDataWithTimeStamp"> arriving ownship navigation data.</param> 
    internal void OwnshipNavigationPositionUpdateEvent(NavigationDataWithTimeStamp navigationDataWithTimeStamp)
    {
      ServiceBase.RunMethod(() => _callback.NotifyNavigationData(navigationDataWithTimeStamp),
        "OwnshipNavigationPositionUpdateEvent failed: ");
    }

    /// <summary>
    /// Called when InternalDraft data has arrived from sonar.
    /// </summary>
    /// <param name="draftSensorDataWithTimeStamp"> arriving draft sensor data</param> 
    internal void OwnshipDraftSensorUpdateEvent(DraftSensorDataWithTimeStamp draftSensorDataWithTimeStamp)
    {
      ServiceBase.RunMethod(() => _callback.NotifyDraftSensorDataWithTimeStamp(draftSensorDataWithTimeStamp),
        "OwnshipDraftSensorUpdateEvent failed: ");
    }

    /// <summary>
    /// Called when BottomDepth data has arrived from sonar.
    /// </summary>
    /// <param name="bottomDepthDataWithTimeStamp"> arriving bottom depth data</param>
    internal void OwnshipBottomDepthUpdateEvent(BottomDepthDataWithTimeStamp bottomDepthDataWithTimeStamp)
    {
      ServiceBase.RunMethod(() => _callback.NotifyBottomDepthDataWithTimeStamp(bottomDepthDataWithTimeStamp),
        "OwnshipBottomDepthUpdateEvent failed: ");
    }

    /// <summary>
    /// Called when new points are added to the navigation history.
    /// </summary>
    /// <param name="hp">New HistoryPoint</param>
    internal void TrackLineHistory_ElementAdded(HistoryPoint hp)
    {
      // Points go out one call per point, in the order the events fire, so the client can rebuild
      // the track by appending.
      ServiceBase.RunMethod(() => _callback.NavigationDataHistoryElementAdded(hp),
        "TrackLineHistory_ElementAdded failed: ");
    }

    /// <summary>
    /// Called when the list for the history navigation is cleared.
    /// </summary>
    internal void TrackLineHistory_HistoryListCleared()
    {
      // This carries no data; the client is expected to discard its own copy of the track history.
      ServiceBase.RunMethod(() => _callback.NavigationDataHistoryCleared(),
        "TrackLineHistory_HistoryListCleared failed: ");
    }

    /// <summary>
    /// The length is not range-checked here, so zero or negative minutes reach the client as given.
    /// </summary>
    internal void NavigationHistoryLineLengthInMinutesChanged(int historyLengthInMinutes)
    {
      // This failure text uses the callback's name, not this method's.
      ServiceBase.RunMethod(() => _callback.VisibleTrackLineHistoryLengthInMinutesChanged(historyLengthInMinutes),
        "VisibleTrackLineHistoryLengthInMinutesChanged failed: ");
    }
  }
}
