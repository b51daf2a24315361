/*
 * Client-side proxy for the tracker configuration service: it reads and writes tracker and
 * object-alarm settings over the service connection and fans server change notifications out to
 * local subscribers. ConnectToServer must run first, because it creates the callback object whose
 * subscriber lists every counted subscribe and unsubscribe overload reads. The settings properties
 * convert between the service data types and the interface structs; reads call the service
 * synchronously, while writes are queued to the thread pool. The callback counts local
 * subscribers, so the remote subscription is opened only for the first one and closed when the
 * last one leaves. The converter class at the end maps each ranged setting between a
 * Value/MaxValue/MinValue object and three flat fields.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.CATA;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.CATA
{
    /// <summary>
    /// When a synchronous call fails, the proxy marks the service faulted and logs the error, then
    /// rethrows with a bare throw so the caller gets the original exception and stack trace. The
    /// two property setters instead handle the error on their pool thread.
    /// </summary>
    [ServiceProxyBehaviorAttribute()]
    public class TrackerConfigurationProxy : IntranetProxyBase<ITrackerConfigurationService>, ITrackerConfiguration
    {
        /// <summary>
        /// Null until ConnectToServer runs. The counted subscribe and unsubscribe overloads
        /// dereference it, so calling them first throws NullReferenceException.
        /// </summary>
        private TrackerConfigurationServiceCallback _callback;

        /// <summary>
        /// Even when Terminate fails, the service is flagged faulted before the exception reaches
        /// the caller.
        /// </summary>
        public override void Shutdown()
        {
            try
            {
                Terminate();
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage("Shutdown failed: " + ex.Message, LogLevel.ERROR);
                throw;
            }
        }

        public override void ConnectToServer(string baseAddress)
        {
            // Each connect builds a fresh callback with empty subscriber lists, so subscribers
            // registered before a reconnect are not carried over and must subscribe again.
            _callback = new TrackerConfigurationServiceCallback();
            Initialize(_callback, baseAddress);
        }

        /// <summary>
        /// Opens the remote subscription for tracker-settings pushes. The counted overload below
        /// calls it for the first local subscriber. Calling it directly bypasses that count.
        /// </summary>
        public void SubscribeTrackerSettingsChanges()
        {
            try
            {
                Service.SubscribeTrackerSettingsChanges();
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage("SubscribeTrackerSettingsChanges failed: " + ex.Message, LogLevel.ERROR);
                throw;
            }
        }

        /// <summary>
        /// Remote counterpart of the call above. The counted overload sends it only once the last
        /// local tracker-settings subscriber has been removed.
        /// </summary>
        public void UnsubscribeTrackerSettingsChanges()
        {
            try
            {
                Service.UnsubscribeTrackerSettingsChanges();
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage("UnsubscribeTrackerSettingsChanges failed: " + ex.Message, LogLevel.ERROR);
                throw;
            }
        }

        /// <summary>
        /// Object-alarm version of the remote subscribe. It is driven by its own subscriber count,
        /// independent of the tracker-settings one.
        /// </summary>
        public void SubscribeObjectAlarmSettingsChanges()
        {
            try
            {
                Service.SubscribeObjectAlarmSettingsChanges();
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage("SubscribeObjectAlarmSettingsChanges failed: " + ex.Message, LogLevel.ERROR);
                throw;
            }
        }

        /// <summary>
        /// Sent by the counted object-alarm overload when that list becomes empty.
        /// </summary>
        public void UnsubscribeObjectAlarmSettingsChanges()
        {
            try
            {
                Service.UnsubscribeObjectAlarmSettingsChanges();
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage("UnsubscribeObjectAlarmSettingsChanges failed: " + ex.Message, LogLevel.ERROR);
                throw;
            }
        }

        /// <summary>
        /// Each read is a new synchronous service round trip with nothing cached, so two reads can
        /// differ if the server changed in between.
        /// </summary>
        public TrackerSettingsStruct TrackerSettings
        {
            get
            {
                // This qualified name resolves to the converter in Lornevia.SonarTopsideServices,
                // which is a different type from the CataControlDataConverters declared at the end
                // of this file.
                var dataConverters = new Lornevia.SonarTopsideServices.CataControlDataConverters();
                return dataConverters.Convert2TrackerSettings(Service.TrackerSettings);
            }
            set
            {
                // The converter is created on the caller's thread, but the conversion of value
                // runs inside the work item, after the setter has already returned.
                var dataConverters = new Lornevia.SonarTopsideServices.CataControlDataConverters();
                // The setter returns at once and the service call runs on a pool thread. A failure
                // there is logged and marks the service faulted. Two quick sets may also reach the
                // service in either order.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    // Nothing is rethrown here: an exception escaping a thread-pool work item
                    // would terminate the process, and no caller is waiting for the result.
                    try
                    {
                        Service.TrackerSettings = dataConverters.Convert2WcfTrackerSettings(value);
                    }
                    catch (Exception ex)
                    {
                        SetServiceFaulted();
                        LogMessage("Set TrackerSettings failed: " + ex.Message, LogLevel.ERROR);
                    }
                });
            }
        }

        /// <summary>
        /// Counts local subscribers so that only the first one opens the remote subscription.
        /// Example: A arrives at count 0, so the service is subscribed and the list becomes [A]; B
        /// arrives at count 1 and is only added. It returns true whenever it returns at all.
        /// </summary>
        public bool SubscribeTrackerSettingsChanges(ITrackerSettingsServiceClient theSubscriber)
        {
            if (_callback.TrackerSettingsSubscriberCount == 0)
            {
                // The remote subscribe runs before the add, so if it throws, the count stays at 0
                // and the next caller tries the remote subscription again.
                SubscribeTrackerSettingsChanges();
            }
            // The list accepts duplicates. Adding the same subscriber twice makes it receive each
            // update twice, and it needs two unsubscribes before the count can reach 0.
            _callback.AddTrackerSettingsSubscriber(theSubscriber);
            return true;
        }

        /// <summary>
        /// Continuing the example: removing A leaves [B], so the remote subscription stays open;
        /// removing B empties the list, so the remote unsubscribe is sent.
        /// </summary>
        public bool UnsubscribeTrackerSettingsChanges(ITrackerSettingsServiceClient theSubscriber)
        {
            // Removal comes first so that the count checked next already excludes this subscriber.
            // List.Remove drops only the first match and does nothing for a subscriber that is not
            // in the list.
            _callback.RemoveTrackerSettingsSubscriber(theSubscriber);
            if (_callback.TrackerSettingsSubscriberCount == 0)
            {
                // If this throws, the local removal above has already taken effect.
                UnsubscribeTrackerSettingsChanges();
            }
            return true;
        }

        /// <summary>
        /// Same pattern as TrackerSettings, applied to object-alarm settings: a synchronous
        /// converted read and a queued write.
        /// </summary>
        public ObjectAlarmSettingsStruct ObjectAlarmSettings
        {
            get
            {
                var dataConverters = new Lornevia.SonarTopsideServices.CataControlDataConverters();
                return dataConverters.Convert2ObjectAlarmSettings(Service.ObjectAlarmSettings);
            }
            set
            {
                var dataConverters = new Lornevia.SonarTopsideServices.CataControlDataConverters();
                // Fire-and-forget, like the TrackerSettings setter. The caller never gets an
                // error; a failure shows up only as a log entry and the faulted flag.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        Service.ObjectAlarmSettings = dataConverters.Convert2WcfObjectAlarmSettings(value);
                    }
                    catch (Exception ex)
                    {
                        SetServiceFaulted();
                        LogMessage("Set ObjectAlarmSettings failed: " + ex.Message, LogLevel.ERROR);
                    }
                }
                );
            }
        }

        /// <summary>
        /// Same first-subscriber counting as the tracker overload, on the separate object-alarm
        /// list, so the two remote subscriptions open and close independently.
        /// </summary>
        public bool SubscribeObjectAlarmSettingsChanges(IObjectAlarmSettingsServiceClient theSubscriber)
        {
            if (_callback.ObjectAlarmSettingsSubscriberCount == 0)
            {
                SubscribeObjectAlarmSettingsChanges();
            }
            _callback.AddObjectAlarmSettingsSubscriber(theSubscriber);
            return true;
        }

        /// <summary>
        /// The remote unsubscribe is sent only when this removal leaves the object-alarm list
        /// empty.
        /// </summary>
        public bool UnsubscribeObjectAlarmSettingsChanges(IObjectAlarmSettingsServiceClient theSubscriber)
        {
            _callback.RemoveObjectAlarmSettingsSubscriber(theSubscriber);
            if (_callback.ObjectAlarmSettingsSubscriberCount == 0)
            {
                UnsubscribeObjectAlarmSettingsChanges();
            }
            return true;
        }
    }

    /// <summary>
    /// Receives the service's push notifications and hands each one to the local subscribers of
    /// that kind, after converting the service data type into the interface struct. Both lists are
    /// plain List instances with no locking; the proxy's counted overloads write to them and the
    /// notify methods read them.
    /// </summary>
    internal class TrackerConfigurationServiceCallback : ServiceCallbackBase
        , ITrackerConfigurationServiceCallback
    {
        List<ITrackerSettingsServiceClient> _trackerSettingsSubscribers = new List<ITrackerSettingsServiceClient>();
        List<IObjectAlarmSettingsServiceClient> _objectAlarmSettingsSubscribers = new List<IObjectAlarmSettingsServiceClient>();

        public void NotifyTrackerSettingsUpdated(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.TrackerSettings trackerSettings)
        {
            // Looping over a ToArray snapshot lets a subscriber add or remove itself inside its
            // handler without foreach throwing InvalidOperationException. Such changes take effect
            // from the next notification. An empty list means nothing is converted.
            foreach (var subscriber in _trackerSettingsSubscribers.ToArray())
            {
                Lornevia.SonarTopsideServices.CataControlDataConverters dataConverters = new Lornevia.SonarTopsideServices.CataControlDataConverters();
                // The conversion is repeated for each subscriber. An exception thrown by one
                // subscriber leaves the loop, so later subscribers in the snapshot miss this
                // update.
                subscriber.NotifyTrackerSettingsUpdated(dataConverters.Convert2TrackerSettings(trackerSettings));
            }
        }

        public void NotifyObjectAlarmSettingsUpdated(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.ObjectAlarmSettings objectAlarmSettings)
        {
            // Same snapshot loop as the tracker notification, over the object-alarm list.
            foreach (var subscriber in _objectAlarmSettingsSubscribers.ToArray())
            {
                Lornevia.SonarTopsideServices.CataControlDataConverters dataConverters = new Lornevia.SonarTopsideServices.CataControlDataConverters();
                subscriber.NotifyObjectAlarmSettingsUpdated(dataConverters.Convert2ObjectAlarmSettings(objectAlarmSettings));
            }
        }

        public void AddTrackerSettingsSubscriber(ITrackerSettingsServiceClient subscriber)
        {
            _trackerSettingsSubscribers.Add(subscriber);
        }

        public void RemoveTrackerSettingsSubscriber(ITrackerSettingsServiceClient subscriber)
        {
            _trackerSettingsSubscribers.Remove(subscriber);
        }

        /// <summary>
        /// The proxy reads this to decide when to open or close the remote subscription. Duplicate
        /// entries each count.
        /// </summary>
        public int TrackerSettingsSubscriberCount
        {
            get { return _trackerSettingsSubscribers.Count; }
        }

        public void AddObjectAlarmSettingsSubscriber(IObjectAlarmSettingsServiceClient subscriber)
        {
            _objectAlarmSettingsSubscribers.Add(subscriber);
        }

        public void RemoveObjectAlarmSettingsSubscriber(IObjectAlarmSettingsServiceClient subscriber)
        {
            _objectAlarmSettingsSubscribers.Remove(subscriber);
        }

        public int ObjectAlarmSettingsSubscriberCount
        {
            get { return _objectAlarmSettingsSubscribers.Count; }
        }
    }

    /// <summary>
    /// Maps settings field by field between the service data types and the interface structs. On
    /// the service side each ranged setting is an object with Value, MaxValue and MinValue; on the
    /// struct side these become X, XMax and XMin. For example, DetectorGuard with Value 3, MaxValue
    /// 10 and MinValue 1 becomes DetectorGuard 3, DetectorGuardMax 10, DetectorGuardMin 1, and the
    /// reverse method rebuilds the same triple.
    /// </summary>
    public class CataControlDataConverters
    {
        public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.DetectorSettings Convert2WcfDetectorSettings(DetectorSettingsStruct detectorSettings)
        {
            // Values are written through members of the new object, so its constructor must
            // already have created each ranged member; a null member would throw
            // NullReferenceException here.
            var wcfDetectorSettings = new Lornevia.CommonAndInterfaces.TopsideApiDataTypes.DetectorSettings();
            wcfDetectorSettings.DetectorReference.Value = detectorSettings.DetectorReference;
            wcfDetectorSettings.DetectorReference.MaxValue = detectorSettings.DetectorReferenceMax;
            wcfDetectorSettings.DetectorReference.MinValue = detectorSettings.DetectorReferenceMin;
            wcfDetectorSettings.DetectorGuard.Value = detectorSettings.DetectorGuard;
            wcfDetectorSettings.DetectorGuard.MaxValue = detectorSettings.DetectorGuardMax;
            wcfDetectorSettings.DetectorGuard.MinValue = detectorSettings.DetectorGuardMin;
            wcfDetectorSettings.DetectorCut.Value = detectorSettings.DetectorCut;
            wcfDetectorSettings.DetectorCut.MaxValue = detectorSettings.DetectorCutMax;
            wcfDetectorSettings.DetectorCut.MinValue = detectorSettings.DetectorCutMin;
            wcfDetectorSettings.BlobAreaMaximum.Value = detectorSettings.BlobAreaMaximum;
            wcfDetectorSettings.BlobAreaMaximum.MaxValue = detectorSettings.BlobAreaMaximumMax;
            wcfDetectorSettings.BlobAreaMaximum.MinValue = detectorSettings.BlobAreaMaximumMin;
            wcfDetectorSettings.BlobAreaMinimum.Value = detectorSettings.BlobAreaMinimum;
            wcfDetectorSettings.BlobAreaMinimum.MaxValue = detectorSettings.BlobAreaMinimumMax;
            wcfDetectorSettings.BlobAreaMinimum.MinValue = detectorSettings.BlobAreaMinimumMin;
            wcfDetectorSettings.DetectorRangeMinimum.Value = detectorSettings.DetectorRangeMinimum;
            wcfDetectorSettings.DetectorRangeMinimum.MaxValue = detectorSettings.DetectorRangeMinimumMax;
            wcfDetectorSettings.DetectorRangeMinimum.MinValue = detectorSettings.DetectorRangeMinimumMin;
            wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.Value = detectorSettings.DetectorProbabilityOfFalseAlarm;
            wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.MaxValue = detectorSettings.DetectorProbabilityOfFalseAlarmMax;
            wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.MinValue = detectorSettings.DetectorProbabilityOfFalseAlarmMin;
            // DetectorMode carries only a Value, so no range travels in either direction.
            wcfDetectorSettings.DetectorMode.Value = detectorSettings.DetectorMode;
            return wcfDetectorSettings;
        }
        /// <summary>
        /// Inverse of Convert2WcfDetectorSettings. A null input or a null ranged member throws
        /// NullReferenceException.
        /// </summary>
        public Lornevia.CommonAndInterfaces.TopsideApiInterfaces.DetectorSettingsStruct Convert2DetectorSettings(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.DetectorSettings wcfDetectorSettings)
        {
            var detectorSettings = new Lornevia.CommonAndInterfaces.TopsideApiInterfaces.DetectorSettingsStruct();
            detectorSettings.DetectorReference = wcfDetectorSettings.DetectorReference.Value;
            detectorSettings.DetectorReferenceMax = wcfDetectorSettings.DetectorReference.MaxValue;
            detectorSettings.DetectorReferenceMin = wcfDetectorSettings.DetectorReference.MinValue;
            detectorSettings.DetectorGuard = wcfDetectorSettings.DetectorGuard.Value;
            detectorSettings.DetectorGuardMax = wcfDetectorSettings.DetectorGuard.MaxValue;
            detectorSettings.DetectorGuardMin = wcfDetectorSettings.DetectorGuard.MinValue;
            detectorSettings.DetectorCut = wcfDetectorSettings.DetectorCut.Value;
            detectorSettings.DetectorCutMax = wcfDetectorSettings.DetectorCut.MaxValue;
            detectorSettings.DetectorCutMin = wcfDetectorSettings.DetectorCut.MinValue;
            detectorSettings.BlobAreaMaximum = wcfDetectorSettings.BlobAreaMaximum.Value;
            detectorSettings.BlobAreaMaximumMax = wcfDetectorSettings.BlobAreaMaximum.MaxValue;
            detectorSettings.BlobAreaMaximumMin = wcfDetectorSettings.BlobAreaMaximum.MinValue;
            detectorSettings.BlobAreaMinimum = wcfDetectorSettings.BlobAreaMinimum.Value;
            detectorSettings.BlobAreaMinimumMax = wcfDetectorSettings.BlobAreaMinimum.MaxValue;
            detectorSettings.BlobAreaMinimumMin = wcfDetectorSettings.BlobAreaMinimum.MinValue;
            detectorSettings.DetectorRangeMinimum = wcfDetectorSettings.DetectorRangeMinimum.Value;
            detectorSettings.DetectorRangeMinimumMax = wcfDetectorSettings.DetectorRangeMinimum.MaxValue;
            detectorSettings.DetectorRangeMinimumMin = wcfDetectorSettings.DetectorRangeMinimum.MinValue;
            detectorSettings.DetectorProbabilityOfFalseAlarm = wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.Value;
            detectorSettings.DetectorProbabilityOfFalseAlarmMax = wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.MaxValue;
            detectorSettings.DetectorProbabilityOfFalseAlarmMin = wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.MinValue;
            detectorSettings.DetectorMode = wcfDetectorSettings.DetectorMode.Value;
            return detectorSettings;
        }

        public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.TrackerSettings Convert2WcfTrackerSettings(TrackerSettingsStruct trackerSettings)
        {
            var wcfTrackerSettings = new Lornevia.CommonAndInterfaces.TopsideApiDataTypes.TrackerSettings();
            // The nested detector settings go through the detector mapping above, which tracker
            // and object-alarm settings share.
            wcfTrackerSettings.DetectorSettings = Convert2WcfDetectorSettings(trackerSettings.DetectorSettings);
            // AutoTrackInit, like DetectorMode, has no range fields.
            wcfTrackerSettings.AutoTrackInit.Value = trackerSettings.AutoTrackInit;
            wcfTrackerSettings.TrackerStateCandidateToTracked.Value = trackerSettings.TrackerStateCandidateToTracked;
            wcfTrackerSettings.TrackerStateCandidateToTracked.MaxValue = trackerSettings.TrackerStateCandidateToTrackedMax;
            wcfTrackerSettings.TrackerStateCandidateToTracked.MinValue = trackerSettings.TrackerStateCandidateToTrackedMin;
            wcfTrackerSettings.TrackerStateMissingToLost.Value = trackerSettings.TrackerStateMissingToLost;
            wcfTrackerSettings.TrackerStateMissingToLost.MaxValue = trackerSettings.TrackerStateMissingToLostMax;
            wcfTrackerSettings.TrackerStateMissingToLost.MinValue = trackerSettings.TrackerStateMissingToLostMin;
            wcfTrackerSettings.TrackerMaxSpeed.Value = trackerSettings.TrackerMaxSpeed;
            wcfTrackerSettings.TrackerMaxSpeed.MaxValue = trackerSettings.TrackerMaxSpeedMax;
            wcfTrackerSettings.TrackerMaxSpeed.MinValue = trackerSettings.TrackerMaxSpeedMin;
            wcfTrackerSettings.TrackerMinSpeed.Value = trackerSettings.TrackerMinSpeed;
            wcfTrackerSettings.TrackerMinSpeed.MaxValue = trackerSettings.TrackerMinSpeedMax;
            wcfTrackerSettings.TrackerMinSpeed.MinValue = trackerSettings.TrackerMinSpeedMin;
            return wcfTrackerSettings;
        }

        /// <summary>
        /// Inverse of Convert2WcfTrackerSettings. It starts with the nested detector settings, then
        /// copies each tracker triple back into flat fields.
        /// </summary>
        public TrackerSettingsStruct Convert2TrackerSettings(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.TrackerSettings wcfTrackerSettings)
        {
            var trackerSettings = new TrackerSettingsStruct();
            trackerSettings.DetectorSettings = Convert2DetectorSettings(wcfTrackerSettings.DetectorSettings);
            trackerSettings.AutoTrackInit = wcfTrackerSettings.AutoTrackInit.Value;
            trackerSettings.TrackerStateCandidateToTracked = wcfTrackerSettings.TrackerStateCandidateToTracked.Value;
            trackerSettings.TrackerStateCandidateToTrackedMax = wcfTrackerSettings.TrackerStateCandidateToTracked.MaxValue;
            trackerSettings.TrackerStateCandidateToTrackedMin = wcfTrackerSettings.TrackerStateCandidateToTracked.MinValue;
            trackerSettings.TrackerStateMissingToLost = wcfTrackerSettings.TrackerStateMissingToLost.Value;
            trackerSettings.TrackerStateMissingToLostMax = wcfTrackerSettings.TrackerStateMissingToLost.MaxValue;
            trackerSettings.TrackerStateMissingToLostMin = wcfTrackerSettings.TrackerStateMissingToLost.MinValue;
            trackerSettings.TrackerMaxSpeed = wcfTrackerSettings.TrackerMaxSpeed.Value;
            trackerSettings.TrackerMaxSpeedMax = wcfTrackerSettings.TrackerMaxSpeed.MaxValue;
            trackerSettings.TrackerMaxSpeedMin = wcfTrackerSettings.TrackerMaxSpeed.MinValue;
            trackerSettings.TrackerMinSpeed = wcfTrackerSettings.TrackerMinSpeed.Value;
            trackerSettings.TrackerMinSpeedMax = wcfTrackerSettings.TrackerMinSpeed.MaxValue;
            trackerSettings.TrackerMinSpeedMin = wcfTrackerSettings.TrackerMinSpeed.MinValue;
            return trackerSettings;
        }

        public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.ObjectAlarmSettings Convert2WcfObjectAlarmSettings(ObjectAlarmSettingsStruct objectAlarmSettings)
        {
            var wcfObjectAlarmSettings = new Lornevia.CommonAndInterfaces.TopsideApiDataTypes.ObjectAlarmSettings();
            // Object-alarm settings reuse the same nested detector mapping and add one ranged
            // threshold.
            wcfObjectAlarmSettings.DetectorSettings = Convert2WcfDetectorSettings(objectAlarmSettings.DetectorSettings);
            wcfObjectAlarmSettings.DetectionThreshold.Value = objectAlarmSettings.DetectionThreshold;
            wcfObjectAlarmSettings.DetectionThreshold.MaxValue = objectAlarmSettings.DetectionThresholdMax;
            wcfObjectAlarmSettings.DetectionThreshold.MinValue = objectAlarmSettings.DetectionThresholdMin;
            return wcfObjectAlarmSettings;
        }
        /// <summary>
        /// Inverse of Convert2WcfObjectAlarmSettings. Min is read before Max here, which has no
        /// effect because each line sets an independent field.
        /// </summary>
        public ObjectAlarmSettingsStruct Convert2ObjectAlarmSettings(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.ObjectAlarmSettings wcfObjectAlarmSettings)
        {
            var objectAlarmSettings = new ObjectAlarmSettingsStruct();
            objectAlarmSettings.DetectorSettings = Convert2DetectorSettings(wcfObjectAlarmSettings.DetectorSettings);
            objectAlarmSettings.DetectionThreshold = wcfObjectAlarmSettings.DetectionThreshold.Value;
            objectAlarmSettings.DetectionThresholdMin = wcfObjectAlarmSettings.DetectionThreshold.MinValue;
            objectAlarmSettings.DetectionThresholdMax = wcfObjectAlarmSettings.DetectionThreshold.MaxValue;
            return objectAlarmSettings;
        }
    }
}
