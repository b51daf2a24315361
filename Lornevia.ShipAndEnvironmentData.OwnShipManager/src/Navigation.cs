/*
 * Collects own-ship navigation values into DoubleParameterValue holders and publishes them as
 * parameters and events. The values are position, speed over ground and its along, athwart and
 * vertical parts, echo depth, vessel depth and draft, and they come from sensor telegrams, manual
 * settings, replayed ping annotations and dead reckoning. Heading and course are kept in a
 * DirectionData instance that is given this object. The calls run in order: LoadConfiguration
 * keeps the storage and reads settings, AcquireServices registers parameters, wires handlers and
 * finds the time server, and Start subscribes to telegram values. Telegram handlers then ask
 * NavigationValueDeriver for the best source by priority or override, update the holders and raise
 * the change events. Stop and ReleaseServices undo this.
 */
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.GeographicalHelpers;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.TopsideApiInterfaces.OwnShip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;
using Common = Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Implements the run-control, navigation, sensor-info and state-persistence interfaces
    /// together, so one instance is both the lifecycle component and the navigation data source.
    /// The COM visibility attribute hides it from COM even though it takes part in COM-style state
    /// loading and saving.
    /// </summary>
    [ComVisible(false)]
    class Navigation :
        IComponentRunControl,
        INavigation,
        INavigationSensorInfo,
        IPersistStateDN
    {
        #region Vessel

        public double WaterOGx;
        public double WaterOGy;

        /// <summary>
        /// Vessel geometry used to turn a draft reading into origo depth and to correct an
        /// instrument position for lever arms. The position handler checks it for null. The draft
        /// handler does not check it, so it must be assigned before draft values start changing.
        /// </summary>
        public Vessel MyVessel { get; set; }

        #region NewPosition

        /// <summary>
        /// Filled through the out parameter of DeriveBestPosition in the position group handler.
        /// The longitude call runs after the latitude call, so the text from the longitude list is
        /// what remains. A length above one is the condition for position correction.
        /// </summary>
        private string _instrumentPosition;
        public string InstrumentPosition
        {
            get { return _instrumentPosition; }
        }

        public DoubleValue SpeedTW = new DoubleValue();
        /// <summary>
        /// Int parameter in the range 0 to 1, registered through
        /// AddParametersToOwnerForBackwardCompatibility. Any value above zero makes GetPingInfo
        /// take position from dead reckoning, and changing it starts or stops the dead reckoning.
        /// </summary>
        public IntParameter DeadReconPosition = new IntParameter();

        /// <summary>
        /// Source override parameters. Each holds "Auto" or a telegram name and is passed to
        /// NavigationValueDeriver to choose the telegram. UpdatePriorityOverruleParameter fills
        /// their value lists, and the matching change handlers write the choice to configuration
        /// storage.
        /// </summary>
        public StringParameter PositionPriorityOverrule = new StringParameter();
        public StringParameter SpeedPriorityOverrule = new StringParameter();
        public StringParameter EchoDepthPriorityOverrule = new StringParameter();
        public StringParameter VesselDepthPriorityOverrule = new StringParameter();

        #endregion

        /// <summary>
        /// Source of telegram values and groups for every quantity. UpdateValueLists and
        /// ResetValueLists use it to subscribe and unsubscribe, and it supplies the available
        /// source lists.
        /// </summary>
        private readonly ITelegramUsageMap _telegramUsageMap;
        /// <summary>
        /// Receives every parameter registered in AcquireServices. The code also casts it to
        /// IOwnShipManager for roll and pitch, and to IOwnshipUtility for the distance log.
        /// </summary>
        private readonly IParameterProviderWrapper _parameterProvider;
        /// <summary>
        /// Set only in LoadConfiguration and then shared with the persist handlers, IsManualSpeed,
        /// ManualSpeed, the dead-reckoning handler and the distance log clone. Any of those that
        /// runs before LoadConfiguration finds it null.
        /// </summary>
        private IHierarchicalParameterStg _configurationStorage;

        /// <summary>
        /// Latitude in degrees. Its timestamp and value are read by time in GetPingInfo, written by
        /// HandleNewPingInfo and DeadReckonPositionUpdate, and derived from telegrams in the
        /// position group handler. Its validity stands for the validity of the whole position.
        /// </summary>
        private readonly DoubleParameterValue _latitudeDegParameterValue = new DoubleParameterValue(
            OwnShipParam.PositionLatString,
            "Vessel Latitude Position [deg]",
            0.0,
            -400.0,
            800.0,
            0);

        /// <summary>
        /// Longitude in degrees. It is always updated beside latitude, but it is not the holder
        /// whose validity or timestamp the published position uses.
        /// </summary>
        private readonly DoubleParameterValue _longitudeDegParameterValue = new DoubleParameterValue(
            OwnShipParam.PositionLongString,
            "Vessel Longitude Position [deg]",
            0.0,
            -400.0,
            800.0,
            0);

        /// <summary>
        /// Speed over ground in m/s. The constructor turns on timestamp change notifications on its
        /// parameter. Its parameter ValueChanged raises SpeedChanged, and its value-changed event
        /// rederives the speed parts when the speed is manual.
        /// </summary>
        private readonly DoubleParameterValue _speedOgParameterValue = new DoubleParameterValue(
            OwnShipParam.SpeedString,
            "Vessel SpeedOG [m/s]",
            0.0,
            -10.0,
            1000.0,
            0);

        /// <summary>
        /// Alongship part of speed over ground. DeriveSpeeds writes it from the speed telegram
        /// list, and the two-axis course derivation reads it.
        /// </summary>
        private readonly DoubleParameterValue _speedOgAlongParameterValue = new DoubleParameterValue(
            OwnShipParam.SpeedAlongString,
            "Alongship SpeedOG [m/s]",
            0.0,
            -10.0,
            1000.0,
            0);

        /// <summary>
        /// Athwartship part of speed over ground. It is written either from athwart telegrams or by
        /// deriving it from heading, course and speed.
        /// </summary>
        private readonly DoubleParameterValue _speedOgAthwartParameterValue = new DoubleParameterValue(
            OwnShipParam.SpeedAthwartString,
            "Athwartship SpeedOG [m/s]",
            0.0,
            -10.0,
            1000.0,
            0);

        /// <summary>
        /// Vertical speed. It is registered, reset on mode change and exposed through
        /// SpeedVertical, but no handler here writes it.
        /// </summary>
        private readonly DoubleParameterValue _speedVerticalParameterValue = new DoubleParameterValue(
            OwnShipParam.SpeedVerticalString,
            "Depth vector of vessel Speed [m/s]",
            0.0,
            -1000.0,
            1000.0,
            0);

        /// <summary>
        /// Depth below the surface. It is set from a surface-depth telegram or, when that is not
        /// ParameterOk, from transducer depth plus draft. Its value changes raise
        /// BottomDepthDataChanged.
        /// </summary>
        private readonly DoubleParameterValue _echoDepthParameterValue = new DoubleParameterValue(
            OwnShipParam.EchoDepthString,
            "External Echosounder Depth relative Surface (DBS) [m]",
            0.0,
            0.0,
            15000.0,
            0);

        /// <summary>
        /// Depth below the transducer. It is the input from which surface depth is derived when no
        /// direct surface reading is valid.
        /// </summary>
        private readonly DoubleParameterValue _echoDepthTdParameterValue = new DoubleParameterValue(
            OwnShipParam.EchoDepthTdString,
            "External Echo Sounder Depth relative Transducer (DBT/DPT) [m]",
            0.0,
            0.0,
            15000.0,
            0);

        /// <summary>
        /// Depth of the vessel origo. It can come from the draft handler, which converts a draft
        /// reading, or from ping annotations. Manual draft mirrors into its manual value and manual
        /// flag.
        /// </summary>
        private readonly DoubleParameterValue _vesselDepthParameterValue = new DoubleParameterValue(
            OwnShipParam.VesselDepthString,
            "Vessel Depth [m], depth of vessel origo",
            0.0,
            -10.0,
            5000.0,
            0);

        /// <summary>
        /// Draft sensor reading. Its value changes drive the origo-depth calculation, and
        /// vessel-depth telegrams feed it their best value.
        /// </summary>
        private readonly DoubleParameterValue _vesselDraftParameterValue = new DoubleParameterValue(
            OwnShipParam.VesselDraftString,
            "Vessel Draft sensor reading [m], depth of keel",
            0.0,
            -10.0,
            5000.0,
            0);

        /// <summary>
        /// Kept from AcquireServices. Its only use here is the lookup of the time server.
        /// </summary>
        private IServiceProvider _serviceProvider;
        /// <summary>
        /// Created in AcquireServices only when the distance log is enabled, and dropped to null in
        /// Stop. Every use checks it for null first.
        /// </summary>
        private DistanceLog _distanceLog;
        /// <summary>
        /// Read from configuration in LoadConfiguration and checked once in AcquireServices.
        /// </summary>
        private bool _distanceLogEnabled;

        /// <summary>
        /// Read from key OwnShipParam.DeadReckonPositionString in LoadConfiguration. It is used as
        /// the initial value when the DeadReconPosition parameter is initialized.
        /// </summary>
        private int _configurationDrState; // deadReckoning setting keep while starting and stoping parameter deadreckon position
        /// <summary>
        /// Owns the heading, course, heading override and heading-to-be-used parameters. Many
        /// members here simply forward to it.
        /// </summary>
        private readonly DirectionData _directionData;

        private readonly NavigationValueDeriver _navigationValueDeriver = new NavigationValueDeriver();

        /// <summary>
        /// These lists are replaced by UpdateValueLists with fresh lists from the usage map and
        /// emptied by ResetValueLists. Handlers are attached to the entries of each list, so an
        /// entry must be unsubscribed before its list is replaced.
        /// </summary>
        private List<ITelegramValue> _positionLongitudeList = new List<ITelegramValue>();
        private List<ITelegramValue> _positionLatitudeList = new List<ITelegramValue>();
        private List<ITelegramValue> _speedValueList = new List<ITelegramValue>();
        private List<ITelegramValue> _speedAthwartValueList = new List<ITelegramValue>();
        private List<ITelegramValue> _echoDepthValueList = new List<ITelegramValue>();
        private List<ITelegramValue> _vesselDepthValueList = new List<ITelegramValue>();
        private List<ITelegramValue> _vesselDistanceValueList = new List<ITelegramValue>();
        /// <summary>
        /// Set in AcquireServices, with DummyTimeServer as the fallback when the provider has no
        /// ITimeServer. It supplies the current file time for invalid values and handles the
        /// time-info telegram subscription.
        /// </summary>
        private ITimeServer _timeServer;
        private bool _isReplay;
        private int _debug;
        /// <summary>
        /// Read from configuration. It decides whether LoadState_r and SaveState_r touch the manual
        /// draft and vessel depth settings.
        /// </summary>
        private bool _rememberManualVesselDepth;
        /// <summary>
        /// Created with the object, so the null checks on it only matter if something replaces it.
        /// Start is given DeadReckonPositionUpdate, which receives each computed position.
        /// </summary>
        private IDeadReckoning _deadReckoning = new DeadReckoning();
        /// <summary>
        /// Last seen heading and position validity. CurrentNavigationDataWithTimeStamp overwrites
        /// these only when one of them differs from the new snapshot.
        /// </summary>
        private bool _lastPosValidity;
        private bool _lastHeadingValidity;

        /// <summary>
        /// Keeps the usage map and provider and turns on timestamp change notifications for speed.
        /// It initializes the position and speed overrides with empty defaults; the echo and vessel
        /// depth overrides get their values only from LoadConfiguration. DirectionData is created
        /// last and is given this instance and the same map and provider.
        /// </summary>
        public Navigation(ITelegramUsageMap telegramUsageMap,
            IParameterProviderWrapper parameterProvider)
        {
            _telegramUsageMap = telegramUsageMap;
            _parameterProvider = parameterProvider;

            _speedOgParameterValue.ParameterBase.TimestampChangedNotificationsEnabled = true;
            PositionPriorityOverrule.Initialize("PositionPriorityOverrule",
                "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");
            SpeedPriorityOverrule.Initialize("SpeedPriorityOverrule",
                "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");

            _directionData = new DirectionData(telegramUsageMap, parameterProvider, this);
        }

        /// <summary>
        /// Gives the dead-reckoning flag, and the distance log parameters when a log exists, to an
        /// external adder. The flag starts at the configured state and may be 0 or 1. The distance
        /// log only exists after AcquireServices with the log enabled, so call order decides
        /// whether its parameters are included. Each call also attaches the ValueChanged handler.
        /// </summary>
        public void AddParametersToOwnerForBackwardCompatibility(Action<ParameterBase> adder)
        {
            adder(DeadReconPosition.Initialize(OwnShipParam.DeadReckonPositionString,
                "Flag controlling whether position should be deadreconned between GPS update", _configurationDrState, 0, 1,
                0));
            DeadReconPosition.ValueChanged += DeadReconPosition_ValueChanged;
            if (_distanceLog != null)
            {
                _distanceLog.AddParametersToProvider(adder);
            }
        }

        /// <summary>
        /// Starts dead reckoning for any positive value and stops it otherwise, then writes the
        /// parameter value to configuration storage. The storage is dereferenced without a check,
        /// so LoadConfiguration must have run before the flag changes.
        /// </summary>
        private void DeadReconPosition_ValueChanged(int parameterValue, ulong time)
        {
            if (_deadReckoning == null)
            {
                return;
            }


            if (parameterValue > 0)
            {
                // Dead reckoning reads back through this instance, so Navigation is assigned
                // before Start.
                _deadReckoning.Navigation = this;
                _deadReckoning.Start(DeadReckonPositionUpdate);
            }
            else
            {
                _deadReckoning.Stop();
            }

            _configurationStorage.SetValue(OwnShipParam.DeadReckonPositionString, DeadReconPosition.Value);
        }

        /// <summary>
        /// Fills a ping record for its ping time. Heading comes from DirectionData, and speed and
        /// vessel depth come from each holder's ValueByTime lookup. Position comes from dead
        /// reckoning when the flag is above zero and dead reckoning exists, and from the latitude
        /// and longitude lookups otherwise. Roll and pitch are not touched here.
        /// </summary>
        public void GetPingInfo(ref SPingInfo pingInfo)
        {
            pingInfo.Heading = _directionData.GetHeadingValueByTime(pingInfo.PingTime);
            pingInfo.Speed = _speedOgParameterValue.ValueByTime(pingInfo.PingTime);
            pingInfo.VesselDepth = _vesselDepthParameterValue.ValueByTime(pingInfo.PingTime);

            if (DeadReconPosition > 0 && _deadReckoning != null)
            {
                _deadReckoning.CalculatePosition(pingInfo.PingTime,
                    out pingInfo.Latitude, out pingInfo.Longitude);
            }
            else
            {
                pingInfo.Latitude = _latitudeDegParameterValue.ValueByTime(pingInfo.PingTime);
                pingInfo.Longitude = _longitudeDegParameterValue.ValueByTime(pingInfo.PingTime);
            }
        }

        /// <summary>
        /// Course in degrees, whereas CurrentCourseWithTimeStamp gives radians.
        /// </summary>
        public double CurrentCourse
        {
            get { return _directionData.CourseDegParameterValue.Value; }
        }


        public double CurrentSpeed
        {
            get { return _speedOgParameterValue.Value; }
        }

        public event Action<SpeedValueWithTimeStamp> SpeedChanged;

        /// <summary>
        /// Raises SpeedChanged with the holder's current value and timestamp rather than the
        /// parameter value passed in. The event is read into a local first so that a handler
        /// removed concurrently does not cause a null call.
        /// </summary>
        private void _speedOgParameter_ValueChanged(double parameterValue, ulong time)
        {
            var speedChanged = SpeedChanged;
            if (speedChanged != null)
            {
                speedChanged(new SpeedValueWithTimeStamp(_speedOgParameterValue.Value, _speedOgParameterValue.Timestamp));
            }
        }

        /// <summary>
        /// The manual flag is persisted under "IsManualSpeed" only when storage has been loaded.
        /// Before LoadConfiguration the change takes effect but is not saved.
        /// </summary>
        public bool IsManualSpeed
        {
            get { return _speedOgParameterValue.IsManual; }
            set
            {
                _speedOgParameterValue.IsManual = value;
                if (_configurationStorage != null)
                {
                    _configurationStorage.SetValue("IsManualSpeed", value);
                }
            }
        }

        public double ManualSpeed
        {
            get { return _speedOgParameterValue.ManualValue; }
            set
            {
                _speedOgParameterValue.ManualValue = value;
                if (_configurationStorage != null)
                {
                    _configurationStorage.SetValue("ManualSpeed", value);
                }
            }
        }

        public double ManualSpeedMinimum
        {
            get { return _speedOgParameterValue.MinValue; }
        }

        public double ManualSpeedMaximum
        {
            get { return _speedOgParameterValue.MaxValue; }
        }

        /// <summary>
        /// Subscriptions go straight to the speed holder's IsManualChanged event, so handlers fire
        /// for any change of the speed manual flag, including changes not made through
        /// IsManualSpeed.
        /// </summary>
        public event OnParameterAttributeChanged<bool> IsManualSpeedChanged
        {
            add { _speedOgParameterValue.IsManualChanged += value; }
            remove { _speedOgParameterValue.IsManualChanged -= value; }
        }

        /// <summary>
        /// Returns 0 when there is no distance log, which is the case before AcquireServices, when
        /// the log is disabled, and after Stop.
        /// </summary>
        public double CurrentVesselDistance
        {
            get
            {
                if (_distanceLog != null)
                {
                    return _distanceLog.Distance;
                }
                return 0;
            }
        }


        public IDistanceLog DistanceLog
        {
            get { return _distanceLog; }
        }

        /// <summary>
        /// The heading out value is always 0.0, so callers get only the boolean. That is true when
        /// DirectionData's HeadingToBeUsed, converted to string, equals the own-ship heading
        /// choice.
        /// </summary>
        public bool UseVesselHeading(out double heading)
        {
            heading = 0.0;
            if (_directionData != null)
            {
                return ((string)_directionData.HeadingToBeUsed == OwnShipParam.HeadingToBeUsedOwnShipString);
            }
            return false;
        }

        /// <summary>
        /// Write-only. The replay flag reaches only heading, latitude, longitude and speed; the
        /// other holders keep their own IsReplay state.
        /// </summary>
        public bool IsReplay
        {
            set {
                _isReplay = value;
                _directionData.HeadingDegParameterValue.IsReplay = value;
                _latitudeDegParameterValue.IsReplay = value;
                _longitudeDegParameterValue.IsReplay = value;
                _speedOgParameterValue.IsReplay = value;
            }
        }

        #endregion

        #region INavigation Members

        public event EventHandler<PositionUpdateEventArgs> PositionUpdateEvent;
        public event EventHandler<DepthEventArgs> DepthUpdateEvent;

        public event Action<PositionWithTimeStamp> PositionChanged;
        public event Action<NavigationDataWithTimeStamp> NavigationDataChanged;
        public event ManualHeadingSettingChangedDelegate ManualHeadingSettingChanged;

        /// <summary>
        /// Copies the ping record out of the dataset and passes it to HandleNewPingInfo.
        /// </summary>
        public void NewDatasetCallback(IPingInfoDataset pingInfo)
        {
            SPingInfo ping;
            pingInfo.GetPingInfo(out ping);
            HandleNewPingInfo(ping);
        }

        /// <summary>
        /// Applies a replayed ping to the holders only when it differs enough from the current
        /// value. Speed, heading and vessel depth need more than 0.1, and position needs a
        /// great-circle distance above 1.0 between the radian coordinates. For example, a stored
        /// speed of 2.00 m/s is left alone by a ping speed of 2.05 and replaced by 2.15. Each
        /// update stamps the ping time and marks the holder ParameterOk.
        /// </summary>
        public void HandleNewPingInfo(SPingInfo pingInfo)
        {
            // only update speed if speed info was available in annotations
            if (Math.Abs(pingInfo.Speed - _speedOgParameterValue.Value) > 0.1) // 0.1 meter/sec
            {
                _speedOgParameterValue.Timestamp = pingInfo.PingTime;
                _speedOgParameterValue.Value = pingInfo.Speed;
                _speedOgParameterValue.InputStatus = InputStatus.ParameterOk;
            }

            if (GreatCircle.Distance(Helper.ToRadians(pingInfo.Latitude), Helper.ToRadians(pingInfo.Longitude),
                Helper.ToRadians(_latitudeDegParameterValue.Value), Helper.ToRadians(_longitudeDegParameterValue.Value)) >
                1.0
                )
            {
                // Timestamps are set before values, so listeners that read the timestamp on a
                // value change see the ping time; longitude before latitude, so listeners to the
                // latitude read the new longitude.
                _latitudeDegParameterValue.Timestamp = pingInfo.PingTime;
                _longitudeDegParameterValue.Timestamp = pingInfo.PingTime;
                _longitudeDegParameterValue.Value = pingInfo.Longitude;
                _latitudeDegParameterValue.Value = pingInfo.Latitude;
                _latitudeDegParameterValue.InputStatus = InputStatus.ParameterOk;
                _longitudeDegParameterValue.InputStatus = InputStatus.ParameterOk;
            }

            // only update heading if heading info was available in annotations
            if (Math.Abs(pingInfo.Heading - _directionData.HeadingDegParameterValue.Value) > 0.1)
            {
                _directionData.HeadingDegParameterValue.Timestamp = pingInfo.PingTime;
                _directionData.HeadingDegParameterValue.Value = pingInfo.Heading;
                _directionData.HeadingDegParameterValue.InputStatus = InputStatus.ParameterOk;
            }

            if (Math.Abs(pingInfo.VesselDepth - _vesselDepthParameterValue.Value) > 0.1)
            {
                _vesselDepthParameterValue.Timestamp = pingInfo.PingTime;
                _vesselDepthParameterValue.Value = pingInfo.VesselDepth;
                _vesselDepthParameterValue.InputStatus = InputStatus.ParameterOk;
            }
        }

        public double SpeedAlong
        {
            get { return _speedOgAlongParameterValue.Value; }
        }

        public double SpeedAthwart
        {
            get { return _speedOgAthwartParameterValue.Value; }
        }

        public double SpeedVertical
        {
            get { return _speedVerticalParameterValue.Value; }
        }

        // Debug log flag
        public int Debug
        {
            set
            {
                _debug = value;
                if (_deadReckoning != null)
                {
                    _deadReckoning.Debug = value;
                }
            }
        }

        public event Action<CourseValueWithTimeStamp> CourseChanged;

        /// <summary>
        /// Copies the handler to a local before invoking it, so that a concurrent unsubscribe
        /// cannot leave a null delegate between the check and the call.
        /// </summary>
        protected void OnPositionUpdateEvent(object sender, PositionUpdateEventArgs eventArgs)
        {
            var handler = PositionUpdateEvent;
            if (handler != null)
            {
                handler(sender, eventArgs);
            }
        }
        protected void OnDepthUpdateEvent(object sender, DepthEventArgs eventArgs)
        {
            var handler = DepthUpdateEvent;
            if (handler != null)
            {
                handler(sender, eventArgs);
            }
        }

        /// <summary>
        /// These source properties map straight onto the override parameters. Set goes through the
        /// parameter, so the persistence handlers wired in UpdateValueLists see the change.
        /// </summary>
        public string CurrentPositionSource
        {
            get { return PositionPriorityOverrule.Value; }
            set { PositionPriorityOverrule.Set(value); }
        }

        public string CurrentHeadingSource
        {
            get { return _directionData.HeadingPriorityOverrule.Value; }
            set { _directionData.HeadingPriorityOverrule.Set(value); }
        }

        public string CurrentSpeedSource
        {
            get { return SpeedPriorityOverrule.Value; }
            set { SpeedPriorityOverrule.Set(value); }
        }

        public string CurrentVesselDepthSource
        {
            get { return VesselDepthPriorityOverrule.Value; }
            set { VesselDepthPriorityOverrule.Set(value); }
        }

        public string CurrentEchoDepthSource
        {
            get { return EchoDepthPriorityOverrule.Value; }
            set { EchoDepthPriorityOverrule.Set(value); }
        }

        /// <summary>
        /// Position sources are listed from the latitude telegrams alone, the heading sources join
        /// the heading and course keys with ";", and the echo depth sources join the two echo keys
        /// the same way.
        /// </summary>
        public List<string> AvailablePositionSources
        {
            get { return GetAvailableSourcesFor(OwnShipParam.PositionLatString); }
        }

        public List<string> AvailableHeadingSources
        {
            get { return GetAvailableSourcesFor(OwnShipParam.HeadingString + ";" + OwnShipParam.CourseString); }
        }

        public List<string> AvailableSpeedSources
        {
            get { return GetAvailableSourcesFor(OwnShipParam.SpeedString); }
        }

        public List<string> AvailableVesselDepthSources
        {
            get { return GetAvailableSourcesFor(OwnShipParam.VesselDepthString); }
        }

        public List<string> AvailableEchoDepthSources
        {
            get { return GetAvailableSourcesFor(OwnShipParam.EchoDepthString + ";" + OwnShipParam.EchoDepthTdString); }
        }

        /// <summary>
        /// Returns telegram names in ascending priority order with "Auto" put first. For example,
        /// telegrams A with priority 2 and B with priority 1 give ["Auto", "B", "A"]. An empty map
        /// still yields ["Auto"].
        /// </summary>
        private List<string> GetAvailableSourcesFor(string type)
        {
            var sources = GetTelegramsListSortedByPriority(_telegramUsageMap, type)
                .Select(telegramValue => telegramValue.TelegramName).ToList();
            sources.Insert(0, "Auto");
            return sources;
        }

        /// <summary>
        /// Sorts the list returned by the map in place, lower Priority values first. Equal
        /// priorities compare as 0, and List.Sort is not stable, so the order of tied telegrams is
        /// not guaranteed.
        /// </summary>
        public static List<ITelegramValue> GetTelegramsListSortedByPriority(
            ITelegramUsageMap map,
            string parameterName)
        {
            var posTelegrams = map.GetValues(parameterName);
            posTelegrams.Sort((t1, t2) =>
            {
                if (t1.Priority != t2.Priority)
                {
                    return t1.Priority < t2.Priority ? -1 : 1;
                }
                return 0;
            });
            return posTelegrams;
        }

        /// <summary>
        /// Keeps the storage and applies history settings to every holder from keys that default to
        /// "0;0". It then moves up one level to read the source overrides, the distance-log flag,
        /// the dead-reckoning state and the manual-depth flag, and hands the same storage to
        /// DirectionData. It starts dead reckoning at once when configured. It always returns true.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            _configurationStorage = stg;

            LoadParameterHistorySettings(_latitudeDegParameterValue, stg.GetValue("LatitudeParameter", "0;0"));
            LoadParameterHistorySettings(_longitudeDegParameterValue, stg.GetValue("LongitudeParameter", "0;0"));
            LoadParameterHistorySettings(_directionData.HeadingDegParameterValue, stg.GetValue("HeadingParameter", "0;0"));
            LoadParameterHistorySettings(_directionData.CourseDegParameterValue, stg.GetValue("CourseParameter", "0;0"));
            LoadParameterHistorySettings(_speedOgParameterValue, stg.GetValue("SpeedOgParameter", "0;0"));
            LoadParameterHistorySettings(_speedOgAlongParameterValue, stg.GetValue("SpeedOgAlongParameter", "0;0"));
            LoadParameterHistorySettings(_speedOgAthwartParameterValue, stg.GetValue("SpeedOgAthwartParameter", "0;0"));
            LoadParameterHistorySettings(_speedVerticalParameterValue, stg.GetValue("SpeedVerticalParameter", "0;0"));
            LoadParameterHistorySettings(_echoDepthParameterValue, stg.GetValue("EchoDepthParameter", "0;0"));
            LoadParameterHistorySettings(_echoDepthTdParameterValue, stg.GetValue("EchoDepthTdParameter", "0;0"));
            LoadParameterHistorySettings(_vesselDepthParameterValue, stg.GetValue("VesselDepthParameter", "0;0"));
            LoadParameterHistorySettings(_vesselDraftParameterValue, stg.GetValue("VesselDraftParameter", "0;0"));

            // _configurationStorage is this same object, so the source keys later written by the
            // override handlers go to the level reached here, which is where they are read from.
            stg.NavigateUp();

            PositionPriorityOverrule.Update(stg.GetValue("PositionSource", "Auto"));
            SpeedPriorityOverrule.Set(stg.GetValue("SpeedSource", "Auto"));
            VesselDepthPriorityOverrule.Set(stg.GetValue("VesselDepthSource", "Auto"));
            EchoDepthPriorityOverrule.Set(stg.GetValue("EchoDepthSource", "Auto"));

            _distanceLogEnabled = stg.GetValue("DistanceLogEnabled", false);

            // DeadReckon configuration
            _configurationDrState = stg.GetValue(OwnShipParam.DeadReckonPositionString, 0);
            // Starts dead reckoning straight from configuration, before the DeadReconPosition
            // parameter itself has been initialized with that state.
            if (_configurationDrState > 0 && _deadReckoning != null)
            {
                _deadReckoning.Navigation = this;
                _deadReckoning.Start(DeadReckonPositionUpdate);
            }

            _rememberManualVesselDepth = stg.GetValue("RememberManualVesselDepth", false);

            _directionData.LoadConfiguration(stg);

            return true;
        }

        /// <summary>
        /// Parses "flag;count": the flag is on only when the first field is exactly "1", and the
        /// count goes through Convert.ToInt32. For example, "1;50" calls HistorySettings(true, 50)
        /// and the default "0;0" calls HistorySettings(false, 0). Text with other than two fields
        /// is ignored, and a count that is not a number throws FormatException.
        /// </summary>
        private void LoadParameterHistorySettings(DoubleParameterValue parameterValue, string historySettings)
        {
            string[] splitStr = historySettings.Split(';');
            if (splitStr.Length == 2)
            {
                parameterValue.HistorySettings(splitStr[0] == "1", Convert.ToInt32(splitStr[1]));
            }
        }

        /// <summary>
        /// Sets the value to zero before clearing history, so the zero does not remain as a history
        /// entry.
        /// </summary>
        private void ResetParameterHistoryValues(DoubleParameterValue parameterValue)
        {
            parameterValue.Value = 0;
            parameterValue.ResetHistory();
        }

        /// <summary>
        /// Creates the distance log when it is enabled, registers every holder's parameter and the
        /// overrides with the provider, attaches the value and manual-flag handlers, lets
        /// DirectionData register its parameters, and finds the time server. It always returns
        /// true.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            _serviceProvider = integrator;
            if (_distanceLogEnabled)
            {
                _distanceLog = new DistanceLog
                {
                    Navigation = this,
                    OwnshipUtility = _parameterProvider as IOwnshipUtility,
                    ServiceProvider = integrator,
                    TimeManager = new TimeManager()
                };

                // Clone gets a copy of the loaded storage for the log's settings.
                // _distanceLogEnabled can only be true after LoadConfiguration, which also set
                // this storage.
                _distanceLog.LoadConfiguration(_configurationStorage.Clone("DistanceLog"));
            }

            // With no provider, no parameters are registered and none of the value handlers below
            // are attached, so draft, echo depth and speed changes raise nothing.
            if (_parameterProvider != null)
            {
                AddParameter(_latitudeDegParameterValue.InitializeParameter());
                AddParameter(_longitudeDegParameterValue.InitializeParameter());
                AddParameter(_directionData.HeadingDegParameterValue.InitializeParameter());
                AddParameter(_directionData.CourseDegParameterValue.InitializeParameter());
                AddParameter(_speedOgParameterValue.InitializeParameter());
                AddParameter(_speedOgAlongParameterValue.InitializeParameter());
                AddParameter(_speedOgAthwartParameterValue.InitializeParameter());
                AddParameter(_speedVerticalParameterValue.InitializeParameter());

                AddParameter(PositionPriorityOverrule);
                // The value list starts empty. UpdatePriorityOverruleParameter fills it with
                // "Auto" and the telegram names when Start runs.
                PositionPriorityOverrule.AddAttribute(ParamAttributes.ValueList, "");

                AddParameter(SpeedPriorityOverrule);
                SpeedPriorityOverrule.AddAttribute(ParamAttributes.ValueList, "");

                AddParameter(_directionData.HeadingPriorityOverrule);
                _directionData.HeadingPriorityOverrule.AddAttribute(ParamAttributes.ValueList, "");

                AddParameter(_echoDepthParameterValue.InitializeParameter());
                AddParameter(_echoDepthTdParameterValue.InitializeParameter());
                AddParameter(_vesselDepthParameterValue.InitializeParameter());
                AddParameter(_vesselDraftParameterValue.InitializeParameter());

                // The manual flag of the draft drives the vessel depth's IsManual attribute, and
                // draft value changes recompute origo depth.
                _vesselDraftParameterValue.IsManualChanged += VesselDraftParameterValueIsManualChanged;
                _vesselDraftParameterValue.OnParameterValueChanged += _vesselDraftParameterValue_OnParameterValueChanged;

                _directionData.HeadingDegParameterValue.IsManualChanged += HeadingDegParameterValueIsManualChanged;
                _echoDepthParameterValue.OnParameterValueChanged += _echoDepthParameterValue_OnParameterValueChanged;


                ((DoubleParameter)_speedOgParameterValue.ParameterBase).ValueChanged += _speedOgParameter_ValueChanged;
                AddParameter(_directionData.HeadingToBeUsed);
                _speedOgParameterValue.OnParameterValueChanged += _speedOgParameterValue_OnParameterValueChanged;

                _directionData.AcquireServices(_parameterProvider);
            }

            // Without a service provider _timeServer stays null, and GetPositionWithTimeStamp and
            // the draft and bottom-depth properties call it whenever their value is not
            // ParameterOk.
            if (_serviceProvider != null)
            {
                _timeServer = _serviceProvider.GetService(typeof(ITimeServer)) as ITimeServer;
                if (_timeServer == null)
                {
                    _timeServer = new DummyTimeServer();
                }
            }

            return true;
        }

        /// <summary>
        /// Any echo depth value change publishes a new bottom-depth snapshot. The snapshot's time
        /// falls back to the current time when the value is invalid.
        /// </summary>
        private void _echoDepthParameterValue_OnParameterValueChanged(IParameterValue telegramValue)
        {
            var bottomDepthDataChanged = BottomDepthDataChanged;
            if (bottomDepthDataChanged != null)
            {
                bottomDepthDataChanged(CurrentBottomDepthDataWithTimeStamp);
            }
        }

        private void HeadingDegParameterValueIsManualChanged(bool attributeValue) { TrigManualHeadingEvent(); }

        /// <summary>
        /// Converts a draft reading to vessel origo depth. Roll and pitch at the draft timestamp
        /// come from the provider as IOwnShipManager and go from degrees to radians, and stay zero
        /// when that cast fails. For example, with 5.000 m stored, a computed 5.008 changes nothing
        /// while 5.02 updates the depth and raises DepthUpdateEvent. A manual draft also sets the
        /// vessel depth's manual value. DraftSensorDataChanged fires in every case.
        /// </summary>
        private void _vesselDraftParameterValue_OnParameterValueChanged(IParameterValue telegramValue)
        {
            double depthOfVesselOrigo;
            IOwnShipManager ownManager = _parameterProvider as IOwnShipManager;
            double pitch = 0;
            double roll = 0;
            if (ownManager != null)
            {
                SPingInfo sPingInfo = new SPingInfo();
                sPingInfo.PingTime=telegramValue.Timestamp;
                ownManager.GetPingInfo(ref sPingInfo);
                roll = sPingInfo.Roll * Math.PI / 180.0;
                pitch = sPingInfo.Pitch * Math.PI / 180.0;
            }
            MyVessel.CalculateVesselOrigoDepth("DraftSensor", _vesselDraftParameterValue.Value, roll, pitch, out depthOfVesselOrigo);
            if (Math.Abs(depthOfVesselOrigo - _vesselDepthParameterValue.Value) > 0.01)
            {
                _vesselDepthParameterValue.TimedUpdate(depthOfVesselOrigo, telegramValue.Timestamp);
                OnDepthUpdateEvent(this, new DepthEventArgs(_vesselDepthParameterValue.Timestamp, _vesselDepthParameterValue.Value));
            }

            if (_vesselDraftParameterValue.IsManual)
            {
                _vesselDepthParameterValue.ManualValue = depthOfVesselOrigo;
            }

            var handler = DraftSensorDataChanged;
            if (handler != null)
            {
                handler(CurrentDraftSensorDataWithTimeStamp);
            }
        }

        /// <summary>
        /// The status argument is not used. Subscribers receive the full current draft snapshot,
        /// which already carries validity.
        /// </summary>
        private void HandlevesselDraftParameterInputStatusChanged(InputStatus attributeValue)
        {
            var handler = DraftSensorDataChanged;
            if (handler != null)
            {
                handler(CurrentDraftSensorDataWithTimeStamp);
            }
        }

        public bool IsManualVesselDepth
        {
            get { return _vesselDepthParameterValue.IsManual; }
            set { _vesselDepthParameterValue.IsManual = value; }
        }

        public double ManualVesselDepth
        {
            get { return _vesselDepthParameterValue.ManualValue; }
            set { _vesselDepthParameterValue.ManualValue = value; }
        }

        public bool IsManualEchoDepth
        {
            get { return _echoDepthParameterValue.IsManual; }
            set { _echoDepthParameterValue.IsManual = value; }
        }

        public double ManualEchoDepth
        {
            get { return _echoDepthParameterValue.ManualValue; }
            set { _echoDepthParameterValue.ManualValue = value;  }
        }

        public bool IsManualVesselDraft
        {
            get { return _vesselDraftParameterValue.IsManual; }
            set { _vesselDraftParameterValue.IsManual = value; }
        }

        public double ManualVesselDraft
        {
            get { return _vesselDraftParameterValue.ManualValue; }
            set { _vesselDraftParameterValue.ManualValue = value; }
        }

        /// <summary>
        /// These limits are read from the draft holder, not the vessel depth holder.
        /// </summary>
        public double ManualVesselDepthMinimum
        {
            get { return _vesselDraftParameterValue.MinValue; }
        }

        public double ManualVesselDepthMaximum
        {
            get { return _vesselDraftParameterValue.MaxValue; }
        }

        public double ManualEchoDepthMinimum
        {
            get { return _echoDepthParameterValue.MinValue; }
        }

        public double ManualEchoDepthMaximum
        {
            get { return _echoDepthParameterValue.MaxValue; }
        }

        /// <summary>
        /// Mirrors the draft's manual flag onto the vessel depth as an IsManual attribute. It does
        /// not set the vessel depth's own IsManual property.
        /// </summary>
        private void VesselDraftParameterValueIsManualChanged(bool attributeValue)
        {
            _vesselDepthParameterValue.AddAttribute(ParamAttributes.IsManual, attributeValue);
        }

        public bool IsManualCourse
        {
            get { return _directionData.CourseDegParameterValue.IsManual; }
            set { _directionData.CourseDegParameterValue.IsManual = value; }
        }

        public double ManualCourse
        {
            get { return _directionData.CourseDegParameterValue.ManualValue; }
            set { _directionData.CourseDegParameterValue.ManualValue = value; }
        }

        /// <summary>
        /// Both the flag setter and ManualHeading raise ManualHeadingSettingChanged, so listeners
        /// get the flag and value together after either one changes.
        /// </summary>
        public bool IsManualHeading
        {
            get { return _directionData.HeadingDegParameterValue.IsManual; }
            set
            {
                _directionData.HeadingDegParameterValue.IsManual = value;
                TrigManualHeadingEvent();
            }
        }


        /// <summary>
        /// Sends the current flag and manual value read back through the properties, not the value
        /// just assigned.
        /// </summary>
        internal void TrigManualHeadingEvent()
        {
            if (ManualHeadingSettingChanged != null)
            {
                ManualHeadingSettingChanged(new ManualSetting
                {
                    IsManual = IsManualHeading,
                    ManualValue = ManualHeading
                });
            }
        }

        public double ManualHeading
        {
            get { return _directionData.HeadingDegParameterValue.ManualValue; }
            set
            {
                _directionData.HeadingDegParameterValue.ManualValue = value;
                TrigManualHeadingEvent();
            }
        }

        public double ManualHeadingMinimum
        {
            get { return _directionData.HeadingDegParameterValue.MinValue; }
        }

        public double ManualHeadingMaximum
        {
            get { return _directionData.HeadingDegParameterValue.MaxValue; }
        }



        /// <summary>
        /// Runs only for a manual speed. It rederives along and athwart speed from the speed
        /// telegrams, with the manual speed as the overall holder, and then rederives athwart speed
        /// from heading and course.
        /// </summary>
        private void _speedOgParameterValue_OnParameterValueChanged(IParameterValue telegramValue)
        {
            if (_speedOgParameterValue.IsManual) // only from input or manual
            {
                string priorityText;
                _navigationValueDeriver.DeriveSpeeds(
                    _speedValueList,
                    _speedOgAlongParameterValue,
                    _speedOgAthwartParameterValue,
                    _speedOgParameterValue,
                    out priorityText,
                    SpeedPriorityOverrule);
                DeriveSpeedAthwartFromCourse();
            }
        }

        /// <summary>
        /// Internal so that code holding this instance, outside the speed handlers, can rederive
        /// athwart speed after heading or course changes. It writes into the speed part holders.
        /// </summary>
        internal void DeriveSpeedAthwartFromCourse()
        {
            _navigationValueDeriver.DeriveSpeedAthwartFromCourse(_directionData.HeadingDegParameterValue,
             _directionData.CourseDegParameterValue,
             _speedOgParameterValue,
             _speedOgAlongParameterValue,
             _speedOgAthwartParameterValue);
        }

        /// <summary>
        /// The override persistence handlers write the chosen source under the same keys
        /// LoadConfiguration reads. They are attached in UpdateValueLists and need loaded storage.
        /// </summary>
        private void SpeedPriorityOverruleParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            _configurationStorage.SetValue("SpeedSource", args.Value);
        }

        private void EchoDepthPriorityOverruleParameterValueChanged(StringParameter sender,
            ParameterValueChangedEventArgs<string> args)
        {
            _configurationStorage.SetValue("EchoDepthSource", args.Value);
        }

        private void VesselDepthPriorityOverruleParameterValueChanged(StringParameter sender,
          ParameterValueChangedEventArgs<string> args)
        {
            _configurationStorage.SetValue("VesselDepthSource", args.Value);
        }

        private void PositionPriorityOverruleParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            _configurationStorage.SetValue("PositionSource", args.Value);
        }


        /// <summary>
        /// Rebuilds the override's allowed values as "Auto" followed by each telegram name, all
        /// joined by the value-list separator. For example, telegrams A and B give "Auto",
        /// separator, "A", separator, "B". Position calls this for the latitude list and then the
        /// longitude list, so the longitude names are what remains. An empty current value is set
        /// to "Auto".
        /// </summary>
        internal void UpdatePriorityOverruleParameter(List<ITelegramValue> valueList, StringParameter priorityOverruleParameter)
        {
            string sourceText = "Auto";

            for (int i = 0; i < valueList.Count; ++i)
            {
                sourceText += ParamAttributes.ValueListSeparator;
                sourceText += valueList[i].TelegramName;
            }

            int errorCode;
            string errorText;
            priorityOverruleParameter.SetAttribute_r(ParamAttributes.ValueList, sourceText, out errorCode, out errorText);
            // The parameter is used here as a string through a conversion, so this checks its
            // current value.
            if (string.IsNullOrEmpty(priorityOverruleParameter))
            {
                priorityOverruleParameter.Set("Auto");
            }
        }

        /// <summary>
        /// Ignores a null parameter, and does nothing when no provider was given.
        /// </summary>
        private void AddParameter(ParameterBase parameter)
        {
            if (_parameterProvider != null && parameter != null)
            {
                _parameterProvider.Add(parameter);
            }
        }

        /// <summary>
        /// Subscribes to the telegram values before starting the distance log. It always returns
        /// true.
        /// </summary>
        public bool Start()
        {
            UpdateValueLists();

            if (_distanceLog != null)
            {
                _distanceLog.Start();
            }

            return true;
        }

        /// <summary>
        /// The log is dropped after stopping, and only AcquireServices creates a new one, so a
        /// later Start runs without a distance log.
        /// </summary>
        public bool Stop()
        {
            if (_distanceLog != null)
            {
                _distanceLog.Stop();
            }
            _distanceLog = null;

            return true;
        }

        /// <summary>
        /// Detaches the speed parameter handler attached in AcquireServices and unsubscribes from
        /// all telegram values. Other handlers attached in AcquireServices stay attached.
        /// </summary>
        public bool ReleaseServices()
        {
            ((DoubleParameter)_speedOgParameterValue.ParameterBase).ValueChanged -= _speedOgParameter_ValueChanged;

            ResetValueLists();
            return true;
        }

        /// <summary>
        /// Drops the current subscriptions and then takes new ones from the usage map, in the order
        /// UpdateValueLists requires.
        /// </summary>
        public void ResetAndUpdateValueLists()
        {
            ResetValueLists();
            UpdateValueLists();
        }

        /// <summary>
        /// Detaches every handler UpdateValueLists attached, walking the current lists, so it has
        /// to run before those lists are replaced. It then releases the time-info subscription and
        /// clears the lists, and DirectionData does the same for heading and course.
        /// </summary>
        public void ResetValueLists()
        {
            var positionGroups = _telegramUsageMap.GetGroups("Position");
            foreach (var positionGroup in positionGroups)
            {
                positionGroup.OnGroupValueChanged -= positionGroup_OnGroupValueChanged;
            }

            PositionPriorityOverrule.ParameterValueChanged -= PositionPriorityOverruleParameterValueChanged;

            foreach (ITelegramValue telegramValue in _speedValueList)
            {
                var sogTelegramValue = telegramValue as ITelegramValue<double>;
                if (sogTelegramValue != null)
                    sogTelegramValue.OnTelegramValueChanged -= SpeedOnTelegramValueChanged;
            }

            SpeedPriorityOverrule.ParameterValueChanged -= SpeedPriorityOverruleParameterValueChanged;

            foreach (ITelegramValue telegramValue in _speedAthwartValueList)
            {
                var sogAthwartTelegramValue = telegramValue as ITelegramValue<double>;
                if (sogAthwartTelegramValue != null)
                    sogAthwartTelegramValue.OnTelegramValueChanged -= SpeedAthwartOnTelegramValueChanged;
            }

            foreach (ITelegramValue telegramValue in _echoDepthValueList)
            {
                var dbtTelegramValue = telegramValue as ITelegramValue<double>;
                if (dbtTelegramValue != null)
                    dbtTelegramValue.OnTelegramValueChanged -= EchoDepthOnTelegramValueChanged;
            }

            EchoDepthPriorityOverrule.ParameterValueChanged -= EchoDepthPriorityOverruleParameterValueChanged;

            foreach (ITelegramValue telegramValue in _vesselDepthValueList)
            {
                var svyTelegramValue = telegramValue as ITelegramValue<double>;
                if (svyTelegramValue != null)
                    svyTelegramValue.OnTelegramValueChanged -= VesselDepthOnTelegramValueChanged;
            }

            VesselDepthPriorityOverrule.ParameterValueChanged -= VesselDepthPriorityOverruleParameterValueChanged;

            foreach (ITelegramValue telegramValue in _vesselDistanceValueList)
            {
                var logTelegramValue = telegramValue as ITelegramValue<double>;
                if (logTelegramValue != null)
                    logTelegramValue.OnTelegramValueChanged -= VesselDistanceOnTelegramValueChanged;
            }

            // Only the first telegram whose subscription path contains the time-info text is
            // considered, and only when the time server implements ITimeServer2.
            var telegrams = _telegramUsageMap.GetTelegrams();
            foreach (var telegram in telegrams)
            {
                if (telegram.SubscriptionPath.Contains(EKText.TimeInfoString))
                {
                    var timeServer = _timeServer as ITimeServer2;
                    if (timeServer != null)
                    {
                        timeServer.UnsubscribeTelegram();
                        break;
                    }
                }
            }
            _positionLatitudeList.Clear();
            _positionLongitudeList.Clear();
            _speedValueList.Clear();
            _speedAthwartValueList.Clear();
            _echoDepthValueList.Clear();
            _vesselDepthValueList.Clear();
            _vesselDistanceValueList.Clear();
            _directionData.ResetValueLists();
        }

        /// <summary>
        /// Fetches each quantity's telegram values, attaches the change handlers, fills the
        /// override value lists and attaches the persistence handlers. Each call attaches them
        /// again, so ResetValueLists has to run between calls, as ResetAndUpdateValueLists does.
        /// With no usage map only DirectionData is updated.
        /// </summary>
        public void UpdateValueLists()
        {
            if (_telegramUsageMap != null)
            {
                _positionLatitudeList = _telegramUsageMap.GetValues(OwnShipParam.PositionLatString);
                _positionLongitudeList = _telegramUsageMap.GetValues(OwnShipParam.PositionLongString);

                // Position is handled per group rather than per value, so latitude and longitude
                // are derived together once a group reports a change.
                var positionGroups = _telegramUsageMap.GetGroups("Position");
                foreach (var positionGroup in positionGroups)
                {
                    positionGroup.OnGroupValueChanged += positionGroup_OnGroupValueChanged;
                }
                UpdatePriorityOverruleParameter(_positionLatitudeList, PositionPriorityOverrule);
                UpdatePriorityOverruleParameter(_positionLongitudeList, PositionPriorityOverrule);
                PositionPriorityOverrule.ParameterValueChanged += PositionPriorityOverruleParameterValueChanged;

                _speedValueList = _telegramUsageMap.GetValues(OwnShipParam.SpeedString);
                foreach (ITelegramValue telegramValue in _speedValueList)
                {
                    var sogTelegramValue = telegramValue as ITelegramValue<double>;
                    if (sogTelegramValue != null)
                        sogTelegramValue.OnTelegramValueChanged += SpeedOnTelegramValueChanged;
                }
                UpdatePriorityOverruleParameter(_speedValueList, SpeedPriorityOverrule);
                SpeedPriorityOverrule.ParameterValueChanged += SpeedPriorityOverruleParameterValueChanged;

                // Athwart speed has no override of its own; its derivation is passed the speed
                // override.
                _speedAthwartValueList = _telegramUsageMap.GetValues(OwnShipParam.SpeedAthwartString);
                foreach (ITelegramValue telegramValue in _speedAthwartValueList)
                {
                    var sogAthwartTelegramValue = telegramValue as ITelegramValue<double>;
                    if (sogAthwartTelegramValue != null)
                        sogAthwartTelegramValue.OnTelegramValueChanged += SpeedAthwartOnTelegramValueChanged;
                }

                // The transducer key and the surface key are joined into one list, so one handler
                // sees both kinds of echo telegram.
                _echoDepthValueList = _telegramUsageMap.GetValues(OwnShipParam.EchoDepthTdString + ";" + OwnShipParam.EchoDepthString);
                foreach (ITelegramValue telegramValue in _echoDepthValueList)
                {
                    var dbtTelegramValue = telegramValue as ITelegramValue<double>;
                    if (dbtTelegramValue != null)
                        dbtTelegramValue.OnTelegramValueChanged += EchoDepthOnTelegramValueChanged;
                }
                UpdatePriorityOverruleParameter(_echoDepthValueList, EchoDepthPriorityOverrule);
                EchoDepthPriorityOverrule.ParameterValueChanged += EchoDepthPriorityOverruleParameterValueChanged;

                _vesselDepthValueList = _telegramUsageMap.GetValues(OwnShipParam.VesselDepthString);
                foreach (ITelegramValue telegramValue in _vesselDepthValueList)
                {
                    var svyTelegramValue = telegramValue as ITelegramValue<double>;
                    if (svyTelegramValue != null)
                        svyTelegramValue.OnTelegramValueChanged += VesselDepthOnTelegramValueChanged;
                }
                UpdatePriorityOverruleParameter(_vesselDepthValueList, VesselDepthPriorityOverrule);
                VesselDepthPriorityOverrule.ParameterValueChanged += VesselDepthPriorityOverruleParameterValueChanged;

                _vesselDistanceValueList = _telegramUsageMap.GetValues(OwnShipParam.VesselDistanceString);
                foreach (ITelegramValue telegramValue in _vesselDistanceValueList)
                {
                    var logTelegramValue = telegramValue as ITelegramValue<double>;
                    if (logTelegramValue != null)
                        logTelegramValue.OnTelegramValueChanged += VesselDistanceOnTelegramValueChanged;
                }

                var telegrams = _telegramUsageMap.GetTelegrams();
                foreach (var telegram in telegrams)
                {
                    if (telegram.SubscriptionPath.Contains(EKText.TimeInfoString))
                    {
                        var timeServer = _timeServer as ITimeServer2;
                        if (timeServer != null)
                        {
                            timeServer.SubscribeTelegram(telegram.SubscriptionPath);
                            break;
                        }
                    }
                }
            }

            _directionData.UpdateValueLists();
        }

        /// <summary>
        /// Zeroes every value holder and clears its history on any mode change. The new mode is
        /// passed on only to DirectionData.
        /// </summary>
        public void ModeChanged(OperationMode newMode)
        {
            ResetParameterHistoryValues(_latitudeDegParameterValue);
            ResetParameterHistoryValues(_longitudeDegParameterValue);
            ResetParameterHistoryValues(_speedOgParameterValue);
            ResetParameterHistoryValues(_speedOgAlongParameterValue);
            ResetParameterHistoryValues(_speedOgAthwartParameterValue);
            ResetParameterHistoryValues(_speedVerticalParameterValue);
            ResetParameterHistoryValues(_echoDepthParameterValue);
            ResetParameterHistoryValues(_echoDepthTdParameterValue);
            ResetParameterHistoryValues(_vesselDepthParameterValue);
            ResetParameterHistoryValues(_vesselDraftParameterValue);

            _directionData.ModeChanged(newMode);
        }

        /// <summary>
        /// Derives latitude and longitude from the position lists under the override. Position
        /// correction and events run only for the telegram type the latitude was taken from.
        /// Correction also needs an instrument position name longer than one character and a
        /// vessel. Roll and pitch come from MotionData at the group time and stay zero without it.
        /// </summary>
        private void positionGroup_OnGroupValueChanged(string groupName, string telegramName, ulong time, Dictionary<string, ITelegramValue> valueList)
        {
            _navigationValueDeriver.DeriveBestPosition(_positionLatitudeList, _latitudeDegParameterValue, out _instrumentPosition, PositionPriorityOverrule);
            _navigationValueDeriver.DeriveBestPosition(_positionLongitudeList, _longitudeDegParameterValue, out _instrumentPosition, PositionPriorityOverrule);

            // Taken before CorrectPosition runs, so the published event carries the derived
            // latitude timestamp.
            ulong newest = _latitudeDegParameterValue.Timestamp;

            if (telegramName == _latitudeDegParameterValue.TelegramType && _instrumentPosition.Length > 1 && MyVessel != null)
            {
                double roll = 0, pitch = 0;
                if (MotionData != null)
                {
                    SPingInfo pingInfo = new SPingInfo() { PingTime = time };
                    MotionData.GetPingInfo(ref pingInfo);
                    roll = pingInfo.Roll;
                    pitch = pingInfo.Pitch;
                }
                MyVessel.CorrectPosition(_instrumentPosition, _latitudeDegParameterValue,
                    _longitudeDegParameterValue, roll, pitch,
                    _directionData.HeadingDegParameterValue.Value
                    );
            }

            if (telegramName == _latitudeDegParameterValue.TelegramType)
            {
                OnPositionUpdateEvent(this,
                    new PositionUpdateEventArgs(_latitudeDegParameterValue.Value, _longitudeDegParameterValue.Value, newest)
                );

                var posChanged = PositionChanged;
                if (posChanged != null)
                {
                    posChanged(GetPositionWithTimeStamp());
                }

                var navChanged = NavigationDataChanged;
                if (navChanged != null)
                {
                    navChanged(CurrentNavigationDataWithTimeStamp);
                }
            }
        }

        /// <summary>
        /// Position validity and timestamp come from latitude alone. When latitude is not
        /// ParameterOk the current time from the time server is used instead, so an invalid
        /// position still gets a recent timestamp.
        /// </summary>
        private PositionWithTimeStamp GetPositionWithTimeStamp()
        {
            bool isValidPos = IsValid(_latitudeDegParameterValue);
            ulong pingTime = _latitudeDegParameterValue.Timestamp;
            if (!isValidPos)
            {
                pingTime = (ulong) _timeServer.GetFileTimeAsLong();
            }

            return new PositionWithTimeStamp(
                new PositionInfo
                {
                    SurfacePosition = new Common.SurfacePosition
                    {
                        Latitude = _latitudeDegParameterValue.Value,
                        Longitude = _longitudeDegParameterValue.Value
                    },
                    IsValidSurfacePosition = isValidPos,
                    IsManualSurfacePosition = _latitudeDegParameterValue.IsManual,
                    ManualVesselDepthSetting = GetManualSetting(_vesselDepthParameterValue),
                    DepthValue = GetDoubleValueWithValidity(_vesselDepthParameterValue)
                },
                pingTime
                );
        }

        public PositionInfo CurrentPosition
        {
            get { return GetPositionWithTimeStamp().Value; }
        }

        public double CurrentLatitude
        {
            get { return _latitudeDegParameterValue.Value; }
        }

        public double CurrentLongitude
        {
            get { return _longitudeDegParameterValue.Value; }
        }

        public PositionWithTimeStamp CurrentPositionWithTimeStamp
        {
            get { return GetPositionWithTimeStamp(); }
        }

        /// <summary>
        /// Ignored while speed is manual. Along speed is derived from the speed list, and the
        /// athwart argument is null. When the reporting telegram is the chosen type and carries
        /// input, the holder is set to its uncorrected best value and athwart speed is rederived
        /// from course.
        /// </summary>
        private void SpeedOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            if (IsManualSpeed)
                return;

            string priorityText;
            _navigationValueDeriver.DeriveSpeeds(_speedValueList, _speedOgAlongParameterValue, null, _speedOgParameterValue, out priorityText, SpeedPriorityOverrule);

            if (telegramValue.TelegramName == _speedOgParameterValue.TelegramType && telegramValue.InputStatus != InputStatus.NoParameterInput)
            {
                _speedOgParameterValue.Value = _speedOgParameterValue.UnCorrectedBestValue;
                DeriveSpeedAthwartFromCourse();
            }
        }

        /// <summary>
        /// Derives athwart speed from the athwart list under the speed override. Course is rebuilt
        /// from the along and athwart log speeds and heading only when the course holder is not
        /// ParameterOk.
        /// </summary>
        private void SpeedAthwartOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            string priorityText;
            _navigationValueDeriver.DeriveSpeeds(_speedAthwartValueList, null, _speedOgAthwartParameterValue, _speedOgAthwartParameterValue, out priorityText, SpeedPriorityOverrule);
            if (_directionData.CourseDegParameterValue.InputStatus != InputStatus.ParameterOk)
            {
                _navigationValueDeriver.DeriveCourseFrom2AxisLog(
                    _speedOgAlongParameterValue,
                    _speedOgAthwartParameterValue,
                    _directionData.HeadingDegParameterValue,
                    _directionData.CourseDegParameterValue);
            }
        }

        private void EchoDepthOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            string priorityText;
            // The override selection decides which source is used, "Auto" by priority.
            _navigationValueDeriver.DeriveDepth(_echoDepthValueList, _echoDepthParameterValue, _echoDepthTdParameterValue, out priorityText, EchoDepthPriorityOverrule);

            // This handles both when preferred selection first or last in telegram priority list
            if (telegramValue.TelegramName == _echoDepthTdParameterValue.TelegramType)
            {
                // The transducer depth is written again with its own uncorrected best value and
                // timestamp, so its value-change path runs with that value.
                _echoDepthTdParameterValue.TimedUpdate(
                    _echoDepthTdParameterValue.UnCorrectedBestValue,
                    _echoDepthTdParameterValue.Timestamp);

                // Surface depth is computed only when no direct surface reading is ParameterOk.
                // For example, a transducer depth of 42.0 m and a draft of 6.5 m give 48.5 m,
                // stamped with the transducer time.
                if (_echoDepthParameterValue.InputStatus != InputStatus.ParameterOk)
                {
                    // Calculate Surface (dbs - Depth Below Surface) in meters
                    // vessel draft is in fact same as transducer immersion
                    _echoDepthParameterValue.TimedUpdate(
                        _echoDepthTdParameterValue.UnCorrectedBestValue + _vesselDraftParameterValue.Value,
                        _echoDepthTdParameterValue.Timestamp);
                }
            }

            // A direct surface telegram writes its own best value, so surface readings replace any
            // value derived above once they arrive.
            if (telegramValue.TelegramName == _echoDepthParameterValue.TelegramType)
            {
                _echoDepthParameterValue.TimedUpdate(
                    _echoDepthParameterValue.UnCorrectedBestValue,
                    _echoDepthParameterValue.Timestamp);
            }
        }



        /// <summary>
        /// Ignored while vessel depth or draft is manual. The best vessel depth is chosen through
        /// DeriveBestPosition under the vessel-depth override. When the chosen type reports, its
        /// uncorrected value is fed to the draft holder, and a change in input status is copied to
        /// the draft and published.
        /// </summary>
        private void VesselDepthOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            if (_vesselDepthParameterValue.IsManual || _vesselDraftParameterValue.IsManual)
            {
                return;
            }

            string priorityText;
            _navigationValueDeriver.DeriveBestPosition(_vesselDepthValueList, _vesselDepthParameterValue, out priorityText, VesselDepthPriorityOverrule);

            if (telegramValue.TelegramName == _vesselDepthParameterValue.TelegramType)
            {
                _vesselDraftParameterValue.TimedUpdate(_vesselDepthParameterValue.UnCorrectedBestValue, _vesselDepthParameterValue.Timestamp);

                if (_vesselDepthParameterValue.InputStatus != _vesselDraftParameterValue.InputStatus)
                {
                    _vesselDraftParameterValue.InputStatus = _vesselDepthParameterValue.InputStatus;
                    HandlevesselDraftParameterInputStatusChanged(_vesselDraftParameterValue.InputStatus);
                }
            }
        }

        /// <summary>
        /// Only a distance log whose source is sensor input takes telegram distances; any other
        /// source ignores them.
        /// </summary>
        private void VesselDistanceOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            if (_distanceLog == null)
            {
                return;
            }

            if (_distanceLog.DistanceLogSource == DistanceLogSource.SensorInput)
            {
                _distanceLog.SetDistanceByTime(telegramValue);
            }
        }

        /// <summary>
        /// Rejects outside changes to the speed parameter while the speed is manual. Changes to any
        /// other parameter are left unchanged.
        /// </summary>
        internal void StopManual(ParameterChangingEventArgs args)
        {
            if (args.Name == _speedOgParameterValue.Name && _speedOgParameterValue.IsManual)
            {
                args.Result = ParameterChangeResult.Rejected;
                return;
            }
        }

        #region DeadReckon

        /// <summary>
        /// Callback given to dead reckoning. Latitude and longitude are written with the same file
        /// time.
        /// </summary>
        internal void DeadReckonPositionUpdate(double latitude, double longitude, ulong filetime)
        {
            _latitudeDegParameterValue.TimedUpdate(latitude, filetime);
            _longitudeDegParameterValue.TimedUpdate(longitude, filetime);
        }

        #endregion

        #region IPersistStateDN Members

        /// <summary>
        /// Restores manual draft and vessel depth only when bit 0 of the flag is clear and
        /// remembering is enabled. A missing key falls back to the holder's current value. The
        /// result is always 0.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            ParamStg stg = new ParamStg(pUnkStateContext);
            if ((1 & persistStateFlag) == 0 && _rememberManualVesselDepth)
            {
                _vesselDraftParameterValue.IsManual = stg.GetBoolValue("IsManualDraft", false);
                _vesselDraftParameterValue.ManualValue = stg.GetDoubleValue("ManualDraft", _vesselDraftParameterValue.Value);

                _vesselDepthParameterValue.IsManual = stg.GetBoolValue("IsManualVesselDepth", false);
                _vesselDepthParameterValue.ManualValue = stg.GetDoubleValue("ManualVesselDepth", _vesselDepthParameterValue.Value);
            }
        }

        /// <summary>
        /// Writes each holder's current Value under the "Manual" keys, which LoadState_r then reads
        /// back into ManualValue. It writes nothing unless remembering is enabled. The result is
        /// always 0.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            ParamStg stg = new ParamStg(pUnkStateContext);
            if (_rememberManualVesselDepth)
            {
                stg.SetDoubleValue("ManualDraft", _vesselDraftParameterValue.Value);
                stg.SetBoolValue("IsManualDraft", _vesselDraftParameterValue.IsManual);
                stg.SetDoubleValue("ManualVesselDepth", _vesselDepthParameterValue.Value);
                stg.SetBoolValue("IsManualVesselDepth", _vesselDepthParameterValue.IsManual);
            }
        }

        #endregion

        public event Action<bool> IsManualSurfacePositionChanged;

        /// <summary>
        /// Sets longitude and latitude to the same flag and raises the event with the value
        /// assigned, even when it is unchanged.
        /// </summary>
        public bool IsManualSurfacePosition
        {
            get { return _latitudeDegParameterValue.IsManual; }
            set
            {
                _longitudeDegParameterValue.IsManual = value;
                _latitudeDegParameterValue.IsManual = value;

                // IsManualSurfacePosition reads the flag back from latitude alone.
                if (IsManualSurfacePositionChanged != null)
                {
                    IsManualSurfacePositionChanged(value);
                }
            }
        }

        public event Action<Common.SurfacePosition> ManualSurfacePositionChanged;

        /// <summary>
        /// Get builds a new position from the two manual values each time. Set stores both and then
        /// raises ManualSurfacePositionChanged.
        /// </summary>
        public Common.SurfacePosition ManualSurfacePosition
        {
            get
            {
                return new Common.SurfacePosition
                {
                    Latitude = _latitudeDegParameterValue.ManualValue,
                    Longitude = _longitudeDegParameterValue.ManualValue
                };
            }
            set
            {
                _latitudeDegParameterValue.ManualValue = value.Latitude;
                _longitudeDegParameterValue.ManualValue = value.Longitude;

                if (ManualSurfacePositionChanged != null)
                {
                    ManualSurfacePositionChanged(value);
                }
            }
        }

        public SpeedValueWithTimeStamp CurrentSpeedWithTimeStamp
        {
            get { return new SpeedValueWithTimeStamp(_speedOgParameterValue.Value, _speedOgParameterValue.Timestamp); }
        }

        /// <summary>
        /// Course and heading are converted to radians here, while the plain Current properties
        /// give degrees.
        /// </summary>
        public CourseValueWithTimeStamp CurrentCourseWithTimeStamp
        {
            get
            {
                return new CourseValueWithTimeStamp(
                    Helpers.ToRadians(_directionData.CourseDegParameterValue.Value),
                    _directionData.CourseDegParameterValue.Timestamp);
            }
        }

        public double CurrentHeading
        {
            get { return _directionData.HeadingDegParameterValue.Value; }
        }

        public HeadingValueWithTimeStamp CurrentHeadingWithTimeStamp
        {
            get
            {
                return new HeadingValueWithTimeStamp(Helpers.ToRadians(_directionData.HeadingDegParameterValue.Value),
                    _directionData.HeadingDegParameterValue.Timestamp);
            }
        }
        public event Action<HeadingValueWithTimeStamp> HeadingChanged;

        /// <summary>
        /// Builds a full navigation snapshot from the default template, taking position from
        /// GetPositionWithTimeStamp. The time is converted from the position file time through
        /// DateTime.FromFileTime, and position validity comes from latitude. The last-validity
        /// fields are refreshed whenever heading or position validity changed since the previous
        /// snapshot.
        /// </summary>
        public NavigationDataWithTimeStamp CurrentNavigationDataWithTimeStamp
        {
            get
            {
                var navData = NavigationAndMotionDataHelper.GetDefaultNavigationData();
                navData.HeadingValue = GetDoubleValueWithValidity(_directionData.HeadingDegParameterValue);
                navData.ManualHeadingSetting = GetManualSetting(_directionData.HeadingDegParameterValue);
                navData.CourseValue = GetDoubleValueWithValidity(_directionData.CourseDegParameterValue);
                navData.ManualCourseSetting = GetManualSetting(_directionData.CourseDegParameterValue);
                navData.SpeedValue = GetDoubleValueWithValidity(_speedOgParameterValue);
                navData.ManualSpeedSetting = GetManualSetting(_speedOgParameterValue);
                var posWTime = CurrentPositionWithTimeStamp;
                navData.Position = posWTime.Value;

                var posWTimeStamp = NavigationAndMotionDataHelper.GetTimeStampedNavigationData(
                    navData,
                    DateTime.FromFileTime((long)posWTime.TimeStamp),
                    IsValid(_latitudeDegParameterValue));

                if (posWTimeStamp.NavigationData.HeadingValue.IsValid != _lastHeadingValidity ||
                    posWTimeStamp.NavigationData.Position.IsValidSurfacePosition != _lastPosValidity)
                {
                    _lastHeadingValidity = posWTimeStamp.NavigationData.HeadingValue.IsValid;
                    _lastPosValidity = posWTimeStamp.NavigationData.Position.IsValidSurfacePosition;
                }

                return posWTimeStamp;
            }
        }

        /// <summary>
        /// Uses the current time when the draft is not ParameterOk, and marks it timed out in
        /// exactly that case.
        /// </summary>
        public DraftSensorDataWithTimeStamp CurrentDraftSensorDataWithTimeStamp
        {
            get
            {
                bool isValidSensorValue = IsValid(_vesselDraftParameterValue);
                ulong pingTime = _vesselDraftParameterValue.Timestamp;
                if (!isValidSensorValue)
                {
                    pingTime = (ulong)_timeServer.GetFileTimeAsLong();
                }

                return new DraftSensorDataWithTimeStamp
                {
                    DraftValue = GetDoubleValueWithValidity(_vesselDraftParameterValue),
                    ManualDraftSetting = GetManualSetting(_vesselDraftParameterValue),
                    Time = new Time { Filetime = pingTime },
                    HasTimedOut = !IsValid(_vesselDraftParameterValue),
                };
            }
        }

        public event Action<DraftSensorDataWithTimeStamp> DraftSensorDataChanged;

        private DoubleValueWithValidity GetDoubleValueWithValidity(DoubleParameterValue param)
        {
            return new DoubleValueWithValidity
            {
                Value = param.Value,
                IsValid = IsValid(param)
            };
        }

        private ManualSetting GetManualSetting(DoubleParameterValue param)
        {
            return new ManualSetting
            {
                IsManual = param.IsManual,
                ManualValue = param.ManualValue
            };
        }

        /// <summary>
        /// Valid means ParameterOk only, which is stricter than IsPositionValid and IsHeadingValid:
        /// those accept any status except NoParameterInput.
        /// </summary>
        private bool IsValid(DoubleParameterValue param)
        {
            return param.InputStatus == InputStatus.ParameterOk;
        }

        public bool IsPositionValid()
        {
            return _latitudeDegParameterValue.InputStatus != InputStatus.NoParameterInput &&
                   _longitudeDegParameterValue.InputStatus != InputStatus.NoParameterInput;
        }

        public bool IsHeadingValid()
        {
            return _directionData.HeadingDegParameterValue.InputStatus != InputStatus.NoParameterInput;
        }

        /// <summary>
        /// Setting it also hands DirectionData to the motion data, so assigning null throws.
        /// </summary>
        public MotionData MotionData
        {
            get { return _motionData; }
            set
            {
                _motionData = value;
                _motionData.DirectionData = _directionData;
            }
        }

        private MotionData _motionData;

        /// <summary>
        /// Raise the heading and course events for code that holds this instance; they do nothing
        /// when there are no subscribers.
        /// </summary>
        internal void OnCourseChanged(CourseValueWithTimeStamp obj)
        {
            CourseChanged?.Invoke(obj);
        }

        internal void OnHeadingChanged(HeadingValueWithTimeStamp obj)
        {
            HeadingChanged?.Invoke(obj);
        }

        /// <summary>
        /// Same pattern as the draft snapshot, built from surface echo depth: invalid values get
        /// the current time and HasTimedOut set.
        /// </summary>
        public BottomDepthDataWithTimeStamp CurrentBottomDepthDataWithTimeStamp
        {
            get
            {
                bool isValidSensorValue = IsValid(_echoDepthParameterValue);
                ulong pingTime = _echoDepthParameterValue.Timestamp;
                if (!isValidSensorValue)
                {
                    pingTime = (ulong)_timeServer.GetFileTimeAsLong();
                }

                return new BottomDepthDataWithTimeStamp
                {
                    BottomDepthValue = GetDoubleValueWithValidity(_echoDepthParameterValue),
                    ManualBottomDepthSetting = GetManualSetting(_echoDepthParameterValue),
                    Time = new Time { Filetime = pingTime},
                    HasTimedOut = !IsValid(_echoDepthParameterValue)
                };
            }
        }
        public event Action<BottomDepthDataWithTimeStamp> BottomDepthDataChanged;

        #endregion
    }
}
