/*
 * Receives own-ship motion, navigation, draft, bottom-depth and track-history notifications from
 * the service callback contract and republishes each one as a .NET event carrying the received
 * object. Most handlers check their event for subscribers, invoke it on the calling thread, and
 * log a formatted summary only when their matching Show flag is set. GetValue and GetLatLon turn
 * value-with-validity, manual-setting and position pairs into short text for those log lines. The
 * only state is the public flags and the event fields, and both are read again on every
 * notification.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.WcfUtilities.Client;

namespace SonarTopsideProxies.Ownship
{
    /// <summary>
    /// Raises an event for each server notification; the Show flags turn on per-message logging,
    /// which is off by default because motion and navigation data can arrive often.
    /// </summary>
    class NavigationAndMotionServiceCallback : ServiceCallbackBase, INavigationAndMotionServiceCallback
    {
        /// <summary>
        /// These are public fields read on each call, so setting one at run time changes logging
        /// from the next notification on; the track-line length change has no flag and is never
        /// logged.
        /// </summary>
        public bool ShowNotifyMotionDataCallbacks = false;
        public bool ShowNotifyNavigationDataCallbacks = false;
        public bool ShowNotifyDraftSensorDataCallbacks = false;
        public bool ShowNotifyBottomDepthDataCallbacks = false;
        public bool ShowNavigationDataHistoryElementAdded = false;
        public bool ShowNavigationDataHistoryCleared = false;

        /// <summary>
        /// Each event is raised on whatever thread delivers the service callback, and the received
        /// object is passed on as is; with no subscriber the notification is only logged, or
        /// dropped if its flag is off.
        /// </summary>
        public event Action<MotionDataWithTimeStamp> NotifyMotionDataChanged;
        public event Action<NavigationDataWithTimeStamp> NotifyNavigationDataChanged;
        public event Action<DraftSensorDataWithTimeStamp> NotifyDraftSensorData;
        public event Action<BottomDepthDataWithTimeStamp> NotifyBottomDepthData;
        public event Action<HistoryPoint> NotifyNavigationDataHistoryElementAdded;
        public event Action NotifyNavigationDataHistoryCleared;
        public event Action<int> NotifyVisibleTrackLineHistoryLengthInMinutesChanged;


        /// <summary>
        /// Handlers run before logging here, but after logging in the draft and depth handlers, so
        /// a throwing handler suppresses this log line.
        /// </summary>
        public void NotifyMotionData(MotionDataWithTimeStamp motionDataWithTimeStamp)
        {
            if (NotifyMotionDataChanged != null)
                NotifyMotionDataChanged(motionDataWithTimeStamp);

            if (ShowNotifyMotionDataCallbacks)
                LogMessage(String.Format("NotifyMotionData, heave:{0}, pitch:{1}, roll:{2}", 
                    motionDataWithTimeStamp.MotionData.Heave, 
                    motionDataWithTimeStamp.MotionData.Pitch, 
                    motionDataWithTimeStamp.MotionData.Roll));
        }

        public void NotifyNavigationData(NavigationDataWithTimeStamp navigationDataWithTimeStamp)
        {
            // The null check and the invoke read the event field separately, so an unsubscribe on
            // another thread between them could leave a null delegate.
            if (NotifyNavigationDataChanged != null)
                NotifyNavigationDataChanged(navigationDataWithTimeStamp);

            // Reading Position.DepthValue throws if Position is null, but only when this logging
            // is enabled.
            if (ShowNotifyNavigationDataCallbacks)
                LogMessage(String.Format(
                    "NotifyNavigationData: heading, course, speed: ({0}, {1}, {2})\n"+
                    "Lat-lon, depth: ({3}, {4})\n", 
                        GetValue(navigationDataWithTimeStamp.NavigationData.HeadingValue, navigationDataWithTimeStamp.NavigationData.ManualHeadingSetting),
                        GetValue(navigationDataWithTimeStamp.NavigationData.CourseValue, navigationDataWithTimeStamp.NavigationData.ManualCourseSetting),
                        GetValue(navigationDataWithTimeStamp.NavigationData.SpeedValue, navigationDataWithTimeStamp.NavigationData.ManualSpeedSetting),
                        GetLatLon(navigationDataWithTimeStamp.NavigationData.Position),
                        GetValue(navigationDataWithTimeStamp.NavigationData.Position.DepthValue, navigationDataWithTimeStamp.NavigationData.Position.ManualVesselDepthSetting) 
                        ));
        }

        public void NotifyDraftSensorDataWithTimeStamp(DraftSensorDataWithTimeStamp draftSensorDataWithTimeStamp)
        {
            if (ShowNotifyDraftSensorDataCallbacks)
                LogMessage("NotifyDraftSensorDataChanged: " + GetValue(draftSensorDataWithTimeStamp.DraftValue, draftSensorDataWithTimeStamp.ManualDraftSetting));

            if (NotifyDraftSensorData != null)
                NotifyDraftSensorData(draftSensorDataWithTimeStamp);
        }

        public void NotifyBottomDepthDataWithTimeStamp(BottomDepthDataWithTimeStamp bottomDepthDataWithTimeStamp)
        {
            if (ShowNotifyBottomDepthDataCallbacks)
                LogMessage("NotifyBottomDepthDataCallbacks: " + GetValue(bottomDepthDataWithTimeStamp.BottomDepthValue, bottomDepthDataWithTimeStamp.ManualBottomDepthSetting));
            
            if (NotifyBottomDepthData != null)
                NotifyBottomDepthData(bottomDepthDataWithTimeStamp);
        }

        /// <summary>
        /// The HistoryPoint itself is never logged; the log line only marks that an element
        /// arrived.
        /// </summary>
        public void NavigationDataHistoryElementAdded(HistoryPoint historyPoint)
        {
            if (ShowNavigationDataHistoryElementAdded)
                LogMessage("NavigationDataHistoryElementAdded!");

            if (NotifyNavigationDataHistoryElementAdded != null)
                NotifyNavigationDataHistoryElementAdded(historyPoint);
        }

        public void NavigationDataHistoryCleared()
        {
            if (ShowNavigationDataHistoryCleared)
                LogMessage("NavigationDataHistoryCleared!");

            if (NotifyNavigationDataHistoryCleared != null)
                NotifyNavigationDataHistoryCleared();
        }

        /// <summary>
        /// The minute count is forwarded with no range check, so zero or negative values reach
        /// subscribers exactly as sent.
        /// </summary>
        public void VisibleTrackLineHistoryLengthInMinutesChanged(int visibleHistoryLengthInMinutes)
        {
            if (NotifyVisibleTrackLineHistoryLengthInMinutesChanged != null)
                NotifyVisibleTrackLineHistoryLengthInMinutesChanged(visibleHistoryLengthInMinutes);
        }

        /// <summary>
        /// Returns "Invalid" when the flag is off and otherwise the plain number, with no manual
        /// prefix, unlike GetValue.
        /// </summary>
        private string GetDepthValue(DoubleValueWithValidity depthValue)
        {
            if (!depthValue.IsValid)
            {
                return "Invalid";
            }
            return depthValue.Value.ToString();
        }
        private string GetLatLon(PositionInfo position)
        {
            // The prefix goes on both coordinates, for example "Manual 60.1, Manual 5.2".
            string manualPrefix = "Manual ";
            // Validity is checked before the manual flag, the reverse of GetValue, so an invalid
            // position logs "Invalid, Invalid" even if it was set manually.
            if (!position.IsValidSurfacePosition)
            {
                return "Invalid, Invalid";
            }
            if (!position.IsManualSurfacePosition)
            {
                manualPrefix = String.Empty;
            }
            // double.ToString() uses the current culture, so under a culture with a decimal comma
            // the ", " separator between latitude and longitude becomes hard to read.
            return manualPrefix + position.SurfacePosition.Latitude.ToString() + ", " + manualPrefix + position.SurfacePosition.Longitude.ToString();
        }

        /// <summary>
        /// A manual setting takes precedence over validity, so its value is shown even when flagged
        /// invalid, for example "Manual 3.5".
        /// </summary>
        private string GetValue(DoubleValueWithValidity value, ManualSetting manualSetting)
        {
            if (manualSetting.IsManual)
            {
                // The shown number comes from value.Value, not from manualSetting.ManualValue, so
                // it is whatever the value field holds while manual mode is on.
                return "Manual " + value.Value.ToString();
            }
            if (!value.IsValid)
            {
                return "Invalid";
            }
            return value.Value.ToString();
        }

        /// <summary>
        /// Puts "Auto " or "Manual " before the stored ManualValue, for example "Auto 2.5" when not
        /// manual, so the manual number is printed in either mode.
        /// </summary>
        private string PrintManualSetting(ManualSetting setting)
        {
            string manualString = "Auto ";
            if (setting.IsManual)
            {
                manualString = "Manual ";
            }
            return manualString + setting.ManualValue;
        }
    }
}
