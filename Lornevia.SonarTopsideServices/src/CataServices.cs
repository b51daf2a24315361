/*
 * Serves tracker and object alarm settings to a WCF client by delegating to an
 * ITrackerConfiguration manager that is located once at construction. Property gets read the
 * manager's native structs and turn them into WCF types through CataControlDataConverters.
 * Property sets queue the reverse conversion and the assignment on the thread pool. Each subscribe
 * method lazily obtains the client callback channel, flags its subscription and registers this
 * instance with the manager, which can then call the Notify methods; those convert the struct and
 * push it through the channel. The unsubscribe methods release the channel once neither
 * subscription needs it, and OnServiceClosing cancels whatever is still active and releases
 * everything.
 */
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.CATA;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// Exposes tracker and object alarm settings over WCF. Change notifications for both kinds go
    /// to the client through one shared callback channel.
    /// </summary>
    [IntranetServiceBehavior]
    public class CataServices : ServiceBase, ITrackerConfigurationService, ITrackerSettingsServiceClient, IObjectAlarmSettingsServiceClient
    {
        /// <summary>
        /// Set once in the constructor and set to null in OnServiceClosing; every property and
        /// subscription method dereferences it, so none of them are meant to run after closing.
        /// </summary>
        private ITrackerConfiguration _trackerConfiguration;
        /// <summary>
        /// Null until a subscribe call obtains it, and null again once neither subscription is
        /// active; both Notify methods test it to decide whether to forward or drop a notification.
        /// </summary>
        private ITrackerConfigurationServiceCallback _trackerConfigurationCallback;
        /// <summary>
        /// True from a successful channel fetch in SubscribeTrackerSettingsChanges until
        /// UnsubscribeTrackerSettingsChanges or closing. UnsubscribeObjectAlarmSettingsChanges
        /// reads it to decide whether the shared channel must be kept.
        /// </summary>
        private bool _trackerSettingsChangesSubscriptionActive;
        /// <summary>
        /// Counterpart of the tracker flag for object alarm changes, read by
        /// UnsubscribeTrackerSettingsChanges for the same channel-keeping decision.
        /// </summary>
        private bool _objectAlarmSettingsChangesSubscriptionActive;

        public CataServices()
        {
            // Resolved once per service instance and reused by all members, rather than looked up
            // again on each call.
            _trackerConfiguration = LocateService<ITrackerConfiguration>();
        }

        /// <summary>
        /// Only the subscriptions flagged active are cancelled. Both flags and the channel are then
        /// cleared, so later notifications are dropped.
        /// </summary>
        protected override void OnServiceClosing()
        {
            LogMessage("CataServices.OnServiceClosing");
            // A flag is only ever set after a channel was obtained, and the channel is only
            // released when both flags are false, so a null channel here means neither
            // subscription is active and there is nothing to cancel.
            if (_trackerConfigurationCallback != null)
            {
                if (_trackerSettingsChangesSubscriptionActive)
                {
                    _trackerConfiguration.UnsubscribeTrackerSettingsChanges(this);
                }
                if (_objectAlarmSettingsChangesSubscriptionActive)
                {
                    _trackerConfiguration.UnsubscribeObjectAlarmSettingsChanges(this);
                }
                _trackerSettingsChangesSubscriptionActive = false;
                _objectAlarmSettingsChangesSubscriptionActive = false;
                _trackerConfigurationCallback = null;
            }
            // Cleared only after the unsubscribe calls above, which still need the reference to
            // reach the manager.
            _trackerConfiguration = null;
        }

        #region Implementation of ITrackerConfigurationService

        public TrackerSettings TrackerSettings
        {
            get
            {
                // A new converter is created on each call because it holds no state.
                CataControlDataConverters converter = new CataControlDataConverters();
                // Each get builds a new WCF object from the manager's current struct, so editing
                // the returned object changes nothing on the manager until it is passed back
                // through the setter.
                return converter.Convert2WcfTrackerSettings(_trackerConfiguration.TrackerSettings);
            }
            set
            {
                CataControlDataConverters converter = new CataControlDataConverters();
                // The setter returns before the settings are applied. Conversion and assignment
                // run on a thread pool thread, so a get that follows at once may still return the
                // old values. Errors in that work are not reported to the caller.
                ITrackerConfiguration trackerConfiguration = _trackerConfiguration;
                // The lambda captures the local copy rather than the field, so work queued just
                // before OnServiceClosing nulls the field still reaches the manager. The incoming
                // value is captured the same way.
                ThreadPool.QueueUserWorkItem(
                    state =>
                    {
                        try
                        {
                            // The conversion sits inside the try as well, so a converter failure
                            // is logged instead of escaping on the pool thread, where an unhandled
                            // exception would end the process.
                            trackerConfiguration.TrackerSettings = converter.Convert2TrackerSettings(value);
                        }
                        catch (System.Exception x)
                        {
                            // Only the exception message is logged; the stack trace and the
                            // rejected settings are not recorded.
                            LogMessage("TrackerSettings set failed: " + x.Message);
                        }
                    });
            }
        }

        /// <summary>
        /// Returns false only when no callback channel could be obtained; otherwise it returns
        /// whatever the manager's subscribe returns. If SubscribeObjectAlarmSettingsChanges ran
        /// first, the channel it fetched is reused here unchanged.
        /// </summary>
        public bool SubscribeTrackerSettingsChanges()
        {
            if (_trackerConfigurationCallback == null)
            {
                // The channel is fetched once and reused by both the tracker subscription and the
                // object alarm subscription.
                _trackerConfigurationCallback = GetWcfChannel<ITrackerConfigurationServiceCallback>();
            }
            // Without a channel nothing is registered and the flag is left as it was, so the
            // manager never learns of this call.
            if (_trackerConfigurationCallback == null)
            {
                return false;
            }
            // The flag is set before the manager call and stays set whatever that call returns.
            // OnServiceClosing will therefore still unsubscribe.
            _trackerSettingsChangesSubscriptionActive = true;
            // Passing this registers the instance as an ITrackerSettingsServiceClient, which is
            // how the manager reaches NotifyTrackerSettingsUpdated below.
            return _trackerConfiguration.SubscribeTrackerSettingsChanges(this);
        }

        /// <summary>
        /// The flag is cleared and the manager is called even when this instance never subscribed,
        /// and the manager's result is returned as is.
        /// </summary>
        public bool UnsubscribeTrackerSettingsChanges()
        {
            _trackerSettingsChangesSubscriptionActive = false;
            // The channel is kept while the object alarm subscription still needs it.
            if (!_objectAlarmSettingsChangesSubscriptionActive)
            {
                // Once released, both Notify methods drop what arrives, and the next subscribe
                // call fetches a fresh channel.
                _trackerConfigurationCallback = null;
            }
            return _trackerConfiguration.UnsubscribeTrackerSettingsChanges(this);
        }

        #endregion

        #region Implementation of ITrackerConfigurationService object alarm members

        public ObjectAlarmSettings ObjectAlarmSettings
        {
            get
            {
                CataControlDataConverters converter = new CataControlDataConverters();
                // Same pattern as the TrackerSettings getter: a new WCF object per call, filled
                // from the manager's current struct.
                return converter.Convert2WcfObjectAlarmSettings(_trackerConfiguration.ObjectAlarmSettings);
            }
            set
            {
                CataControlDataConverters converter = new CataControlDataConverters();
                // As with TrackerSettings, the assignment runs later on a thread pool thread and
                // the setter returns at once.
                ITrackerConfiguration trackerConfiguration = _trackerConfiguration;
                // The local manager copy and the value are captured here for the same reason as in
                // the TrackerSettings setter.
                ThreadPool.QueueUserWorkItem(
                    state =>
                    {
                        try
                        {
                            // A failure in either the conversion or the manager's setter is caught
                            // and logged; the caller has already returned.
                            trackerConfiguration.ObjectAlarmSettings = converter.Convert2ObjectAlarmSettings(value);
                        }
                        catch (System.Exception x)
                        {
                            LogMessage("ObjectAlarmSettings set failed: " + x.Message);
                        }
                    });
            }
        }

        /// <summary>
        /// Same sequence as SubscribeTrackerSettingsChanges; whichever of the two subscribe methods
        /// runs first fetches the shared channel.
        /// </summary>
        public bool SubscribeObjectAlarmSettingsChanges()
        {
            if (_trackerConfigurationCallback == null)
            {
                // A channel already fetched for the tracker subscription is reused, so both kinds
                // of notification go to the same client endpoint.
                _trackerConfigurationCallback = GetWcfChannel<ITrackerConfigurationServiceCallback>();
            }
            if (_trackerConfigurationCallback == null)
            {
                return false;
            }
            // The flag is set even if the manager's subscribe returns false.
            _objectAlarmSettingsChangesSubscriptionActive = true;
            // Registers this instance as an IObjectAlarmSettingsServiceClient, so the manager can
            // call NotifyObjectAlarmSettingsUpdated.
            return _trackerConfiguration.SubscribeObjectAlarmSettingsChanges(this);
        }

        /// <summary>
        /// Mirrors UnsubscribeTrackerSettingsChanges: the flag goes false first, so the channel
        /// check below sees only the tracker subscription.
        /// </summary>
        public bool UnsubscribeObjectAlarmSettingsChanges()
        {
            _objectAlarmSettingsChangesSubscriptionActive = false;
            // The channel is kept while the tracker subscription still needs it.
            if (!_trackerSettingsChangesSubscriptionActive)
            {
                _trackerConfigurationCallback = null;
            }
            // The manager is told to unsubscribe whether or not this instance was subscribed, and
            // its result is returned unchanged.
            return _trackerConfiguration.UnsubscribeObjectAlarmSettingsChanges(this);
        }

        #endregion

        #region Implementation of ITrackerSettingsServiceClient

        /// <summary>
        /// Called by the manager for each tracker settings change; the struct is converted to its
        /// WCF form and pushed to the client over the shared channel.
        /// </summary>
        public void NotifyTrackerSettingsUpdated(TrackerSettingsStruct trackerSettings)
        {
            try
            {
                // A notification that arrives after both subscriptions have ended, or after
                // closing, is dropped silently.
                if (_trackerConfigurationCallback == null)
                {
                    return;
                }
                CataControlDataConverters converter = new CataControlDataConverters();
                // A conversion error and a channel send error both land in the catch below.
                _trackerConfigurationCallback.NotifyTrackerSettingsUpdated(converter.Convert2WcfTrackerSettings(trackerSettings));
            }
            catch (System.Exception x)
            {
                // Only the message is logged before the exception propagates.
                LogMessage("NotifyTrackerSettingsUpdated failed: " + x.Message);
                // After logging, the exception is rethrown so the caller that raised the
                // notification sees the failure.
                throw;
            }
        }

        #endregion

        #region Implementation of IObjectAlarmSettingsServiceClient

        /// <summary>
        /// Object alarm counterpart of NotifyTrackerSettingsUpdated, using the same channel and the
        /// same drop and rethrow rules.
        /// </summary>
        public void NotifyObjectAlarmSettingsUpdated(ObjectAlarmSettingsStruct objectAlarmSettings)
        {
            try
            {
                // As with tracker notifications, a missing channel means neither subscription is
                // active or the service has closed, and the notification is discarded.
                if (_trackerConfigurationCallback == null)
                {
                    return;
                }
                CataControlDataConverters converter = new CataControlDataConverters();
                _trackerConfigurationCallback.NotifyObjectAlarmSettingsUpdated(converter.Convert2WcfObjectAlarmSettings(objectAlarmSettings));
            }
            catch (System.Exception x)
            {
                LogMessage("NotifyObjectAlarmSettingsUpdated failed: " + x.Message);
                // The bare throw keeps the original stack trace while still reporting the failure
                // to the manager that raised the notification.
                throw;
            }
        }

        #endregion
    }

    /// <summary>
    /// Converts between the native settings structs and the WCF data types. Each numeric setting
    /// carries its value plus its max and min limits.
    /// </summary>
    public class CataControlDataConverters
    {
        /// <summary>
        /// The nested initializer with no new does not create DetectorReference; it sets Value on
        /// the object the new DetectorSettings already holds. The statements that follow assume
        /// every other setting object is likewise already created. For example, a struct with
        /// DetectorGuard 5, DetectorGuardMax 10 and DetectorGuardMin 1 becomes DetectorGuard.Value
        /// 5, MaxValue 10 and MinValue 1.
        /// </summary>
        public DetectorSettings Convert2WcfDetectorSettings(DetectorSettingsStruct detectorSettings)
        {
            DetectorSettings wcfDetectorSettings = new DetectorSettings
            {
                DetectorReference =
                {
                    Value = detectorSettings.DetectorReference
                }
            };
            // Limits are filled after the initializer, and each assignment targets the same
            // existing sub-object, so the order of these statements does not affect the result.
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
            // DetectorMode carries a value only, with no limits.
            wcfDetectorSettings.DetectorMode.Value = detectorSettings.DetectorMode;
            return wcfDetectorSettings;
        }

        /// <summary>
        /// Nothing is validated on the way back: a Value outside its MinValue and MaxValue is
        /// copied into the struct as it is.
        /// </summary>
        public DetectorSettingsStruct Convert2DetectorSettings(DetectorSettings wcfDetectorSettings)
        {
            // The exact reverse of Convert2WcfDetectorSettings, field by field.
            DetectorSettingsStruct detectorSettings = new DetectorSettingsStruct
            {
                DetectorReference = wcfDetectorSettings.DetectorReference.Value,
                DetectorReferenceMax = wcfDetectorSettings.DetectorReference.MaxValue,
                DetectorReferenceMin = wcfDetectorSettings.DetectorReference.MinValue,
                DetectorGuard = wcfDetectorSettings.DetectorGuard.Value,
                DetectorGuardMax = wcfDetectorSettings.DetectorGuard.MaxValue,
                DetectorGuardMin = wcfDetectorSettings.DetectorGuard.MinValue,
                DetectorCut = wcfDetectorSettings.DetectorCut.Value,
                DetectorCutMax = wcfDetectorSettings.DetectorCut.MaxValue,
                DetectorCutMin = wcfDetectorSettings.DetectorCut.MinValue,
                BlobAreaMaximum = wcfDetectorSettings.BlobAreaMaximum.Value,
                BlobAreaMaximumMax = wcfDetectorSettings.BlobAreaMaximum.MaxValue,
                BlobAreaMaximumMin = wcfDetectorSettings.BlobAreaMaximum.MinValue,
                BlobAreaMinimum = wcfDetectorSettings.BlobAreaMinimum.Value,
                BlobAreaMinimumMax = wcfDetectorSettings.BlobAreaMinimum.MaxValue,
                BlobAreaMinimumMin = wcfDetectorSettings.BlobAreaMinimum.MinValue,
                DetectorRangeMinimum = wcfDetectorSettings.DetectorRangeMinimum.Value,
                DetectorRangeMinimumMax = wcfDetectorSettings.DetectorRangeMinimum.MaxValue,
                DetectorRangeMinimumMin = wcfDetectorSettings.DetectorRangeMinimum.MinValue,
                DetectorProbabilityOfFalseAlarm = wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.Value,
                DetectorProbabilityOfFalseAlarmMax = wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.MaxValue,
                DetectorProbabilityOfFalseAlarmMin = wcfDetectorSettings.DetectorProbabilityOfFalseAlarm.MinValue,
                DetectorMode = wcfDetectorSettings.DetectorMode.Value
            };
            return detectorSettings;
        }

        /// <summary>
        /// AutoTrackInit takes only a Value with no limits, while the other four tracker settings
        /// carry a value plus limits. The initializer again fills existing sub-objects rather than
        /// creating new ones.
        /// </summary>
        public TrackerSettings Convert2WcfTrackerSettings(TrackerSettingsStruct trackerSettings)
        {
            // The nested detector settings are converted with the same rules as above.
            TrackerSettings wcfTrackerSettings = new TrackerSettings
            {
                DetectorSettings = Convert2WcfDetectorSettings(trackerSettings.DetectorSettings),
                AutoTrackInit =
                {
                    Value = trackerSettings.AutoTrackInit
                },
                TrackerStateCandidateToTracked =
                {
                    Value = trackerSettings.TrackerStateCandidateToTracked
                }
            };
            // The Value for this setting was already set in the initializer, so only its limits
            // are added here.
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
        /// Reverse of Convert2WcfTrackerSettings; the nested DetectorSettings goes through
        /// Convert2DetectorSettings, and AutoTrackInit brings back only its value.
        /// </summary>
        public TrackerSettingsStruct Convert2TrackerSettings(TrackerSettings wcfTrackerSettings)
        {
            TrackerSettingsStruct trackerSettings = new TrackerSettingsStruct
            {
                DetectorSettings = Convert2DetectorSettings(wcfTrackerSettings.DetectorSettings),
                AutoTrackInit = wcfTrackerSettings.AutoTrackInit.Value,
                TrackerStateCandidateToTracked = wcfTrackerSettings.TrackerStateCandidateToTracked.Value,
                TrackerStateCandidateToTrackedMax = wcfTrackerSettings.TrackerStateCandidateToTracked.MaxValue,
                TrackerStateCandidateToTrackedMin = wcfTrackerSettings.TrackerStateCandidateToTracked.MinValue,
                TrackerStateMissingToLost = wcfTrackerSettings.TrackerStateMissingToLost.Value,
                TrackerStateMissingToLostMax = wcfTrackerSettings.TrackerStateMissingToLost.MaxValue,
                TrackerStateMissingToLostMin = wcfTrackerSettings.TrackerStateMissingToLost.MinValue,
                TrackerMaxSpeed = wcfTrackerSettings.TrackerMaxSpeed.Value,
                TrackerMaxSpeedMax = wcfTrackerSettings.TrackerMaxSpeed.MaxValue,
                TrackerMaxSpeedMin = wcfTrackerSettings.TrackerMaxSpeed.MinValue,
                TrackerMinSpeed = wcfTrackerSettings.TrackerMinSpeed.Value,
                TrackerMinSpeedMax = wcfTrackerSettings.TrackerMinSpeed.MaxValue,
                TrackerMinSpeedMin = wcfTrackerSettings.TrackerMinSpeed.MinValue
            };
            return trackerSettings;
        }

        /// <summary>
        /// DetectorSettings is converted by the same helper as the tracker path, so both kinds of
        /// settings carry identical detector mapping rules.
        /// </summary>
        public ObjectAlarmSettings Convert2WcfObjectAlarmSettings(ObjectAlarmSettingsStruct objectAlarmSettings)
        {
            // DetectionThresholdMin is written to MaxValue and DetectionThresholdMax to MinValue.
            // Convert2ObjectAlarmSettings reads them back the same crosswise way, so a round trip
            // returns the struct's original limits.
            ObjectAlarmSettings wcfObjectAlarmSettings = new ObjectAlarmSettings
            {
                DetectorSettings = Convert2WcfDetectorSettings(objectAlarmSettings.DetectorSettings),
                DetectionThreshold =
                {
                    Value = objectAlarmSettings.DetectionThreshold
                }
            };
            wcfObjectAlarmSettings.DetectionThreshold.MaxValue = objectAlarmSettings.DetectionThresholdMin;
            wcfObjectAlarmSettings.DetectionThreshold.MinValue = objectAlarmSettings.DetectionThresholdMax;
            return wcfObjectAlarmSettings;
        }

        // ReSharper disable once InconsistentNaming
        public ObjectAlarmSettingsStruct Convert2ObjectAlarmSettings(ObjectAlarmSettings wcfObjectAlarmSettings)
        {
            // MaxValue is read into DetectionThresholdMin and MinValue into DetectionThresholdMax.
            // This mirrors Convert2WcfObjectAlarmSettings.
            ObjectAlarmSettingsStruct objectAlarmSettings = new ObjectAlarmSettingsStruct
            {
                DetectorSettings = Convert2DetectorSettings(wcfObjectAlarmSettings.DetectorSettings),
                DetectionThreshold = wcfObjectAlarmSettings.DetectionThreshold.Value,
                DetectionThresholdMin = wcfObjectAlarmSettings.DetectionThreshold.MaxValue,
                DetectionThresholdMax = wcfObjectAlarmSettings.DetectionThreshold.MinValue
            };
            return objectAlarmSettings;
        }
    }
}
