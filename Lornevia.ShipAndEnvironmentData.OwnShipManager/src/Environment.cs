/*
 * Keeps the own-ship environment as published parameters: average and transducer-face sound
 * velocity, water temperature, salinity, acidity, water quality and wind, plus the active sound
 * velocity profile. For each quantity it follows a configured source, which is a manual value, the
 * profile, telegrams or an external probe. Telegram values reach the parameters through handlers
 * subscribed from the telegram usage map, where DeriveBestValue chooses among valid telegrams by
 * priority. Probe readings and profile lookups go through the CheckUpdate helpers, and the change
 * handlers write new values to the configuration store, most of them skipping this in replay.
 * While no measured profile is held, a two-point uniform profile at the current speed is used
 * instead. A per-start-depth cache of travel-time calculators, emptied whenever the profile array
 * changes, serves depth correction and average-speed queries next to stateless sound speed,
 * absorption, salinity and pressure formulas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.BackEnd.Controllers;
using Lornevia.TopsideApiInterfaces.OwnShip;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// A parameter provider component: every parameter built in the constructor is registered with
    /// Add, and the implemented interfaces expose the calculations, the source controls, the
    /// publisher and the manual speed limits.
    /// </summary>
    public class Environment : ParameterProviderComponent, IEnvironmentCalculationsDn,
        IEnvironmentControl, IPersistStateDN, IEnvironmentU, IEnvironmentControlMinimumMaximum
    {
        #region Fields
        /// <summary>
        /// Depth in metres used for every lookup "at the transducer" in the profile; it starts at
        /// 10 and changes only through the TransducerDepth setter, which ignores moves of less than
        /// 1.
        /// </summary>
        private double _transducerDepth = 10;
        /// <summary>
        /// The salinity limits restored when water quality switches back to saltwater;
        /// OnLoadConfiguration overwrites all three from configuration, and the constructor uses
        /// the initial 0 to 100 range with default 35.
        /// </summary>
        private double _salinityMax = 100;
        private double _salinityMin;

        /// <summary>
        /// Null when the parameterless constructor is used, in which case both value-list methods
        /// do nothing.
        /// </summary>
        private ITelegramUsageMap _telegramUsageMap;
        /// <summary>
        /// The telegram values last fetched from the usage map for each quantity; DeriveBestValue
        /// scans these lists, so they must be refetched through UpdateValueLists after the map
        /// changes.
        /// </summary>
        private List<ITelegramValue> _windSpeedValueList = new List<ITelegramValue>();
        private List<ITelegramValue> _soundVelocityValueList = new List<ITelegramValue>();
        private List<ITelegramValue> _temperatureValueList = new List<ITelegramValue>();

        private EnvironmentPublisher _environmentPublisher = new EnvironmentPublisher();
        private double _salinityDefault = 35;
        private CmsCtdReceiver _cmsCtdReceiver;
        /// <summary>
        /// At most one probe is attached at a time; AddExternalProbe detaches the old one's handler
        /// before attaching the new one.
        /// </summary>
        private ISoundVelocityValueProvider _externalProbe;
        /// <summary>
        /// True while no measured profile is held. Only in this state does SetUniformProfile write
        /// anything, so a received, loaded or decoded profile is not replaced by a uniform one
        /// until DiscardSoundVelocityProfile sets this flag again.
        /// </summary>
        private bool _soundSpeedProfileDiscarded = true;
        /// <summary>
        /// Speed of the last uniform profile; it starts at 0, so the first telegram-derived
        /// transducer speed always differs from it by more than the allowed deviation.
        /// </summary>
        private double _lastUniformSoundSpeedProfileValue;
        /// <summary>
        /// Largest change in m/s of the telegram-derived transducer speed that does not rebuild the
        /// uniform profile; the default is 1 and configuration can override it.
        /// </summary>
        private double _maxDiscardedSoundSpeedProfileValueDeviation = 1;
 
        /// <summary>
        /// Travel-time calculators keyed by exact start depth; entries are built lazily under a
        /// lock and the whole map is cleared when the profile array changes, so each calculator
        /// reflects the profile that was current when it was made.
        /// </summary>
        private readonly Dictionary<double, AverageSpeedFromSvpCalculator> _aveSvFromSvpCalculators =
            new Dictionary<double, AverageSpeedFromSvpCalculator>();

        /// <summary>
        /// Located in OnAcquireServices; ModeChanged needs it to build the channel range tracker.
        /// </summary>
        private IParameterServerDN _parameterServer;
        private Profile _activeProfile;

        /// <summary>
        /// Enum copies of the three string source parameters. Handlers compare against these
        /// instead of reparsing the strings, and the handlers update them only when the string
        /// parses.
        /// </summary>
        private SourceOfSoundVelocityAtTransducerFace _currentSoundVelocitySource =
            SourceOfSoundVelocityAtTransducerFace.Profile;

        private SourceOfSoundVelocityAtTransducerFace _currentSoundVelocityAtTransducerSource =
            SourceOfSoundVelocityAtTransducerFace.Calculated;

        private SourceOfSoundVelocityAtTransducerFace _currentTemperatureSource =
            SourceOfSoundVelocityAtTransducerFace.Probe;

        private readonly IntParameter _debug = new IntParameter();
        private readonly DoubleParameterValue _windSpeed =
            new DoubleParameterValue(ParameterText.OwnShipParam.WindSpeedString, "WindSpeed [m/s]", 0, 0, 1000, 0);

        /// <summary>
        /// The average sound velocity over the water column; internal so other classes in the
        /// assembly can read it directly.
        /// </summary>
        internal readonly DoubleParameterValue _soundVelocity =
            new DoubleParameterValue(EKText.SoundVelocityString, "SoundVelocity [m/s], Average in water column",
                1490, 1390, 1700, 1500);

        private readonly DoubleParameterValue _soundVelocityTransducer =
            new DoubleParameterValue(EKText.SoundVelocityTransducerString,
                "SoundVelocity [m/s] at transducer surface", 1490, 1390, 1700, 1500);

        private readonly DoubleParameter _svTransducerProfileMaxDifference = new DoubleParameter();

        private readonly DoubleParameter _probeSoundVelocityTransducer =
            new DoubleParameter();

        private readonly IntParameter _windDirection = new IntParameter();
        private readonly DoubleParameterValue _waterTemperature = new DoubleParameterValue(EKText.TemperatureString,
            "Water Temperature [deg]", 5, -5, 50, 5);
        private readonly DoubleParameter _salinity = new DoubleParameter();
        private readonly DoubleParameter _acidity = new DoubleParameter();
        private readonly IntParameter _waterQuality = new IntParameter();
        private readonly StringParameter _soundVelocitySource = new StringParameter();
        private readonly StringParameter _soundVelocityTransducerSource = new StringParameter();
        private readonly DoubleParameter _depthForCalculations = new DoubleParameter();
        private readonly DoubleParameter _latitudeForCalculations = new DoubleParameter();

        /// <summary>
        /// File path of the active profile; an empty string means no profile file is in use.
        /// </summary>
        private readonly StringParameter _soundVelocityProfileFileName = new StringParameter();
        /// <summary>
        /// Flat profile array of depth and speed pairs: even indices hold depths in metres, odd
        /// indices hold speeds in m/s.
        /// </summary>
        private readonly DoubleArrayParameter _soundVelocityProfile = new DoubleArrayParameter();
        private readonly DoubleArrayParameter _soundVelocityProfileLiveRecording = new DoubleArrayParameter();

        private readonly StringParameter _temperatureSource = new StringParameter();

        /// <summary>
        /// Last average speed derived from telegrams; it is restored when the average source
        /// switches back to Calculated, and 0 means no value has been derived yet.
        /// </summary>
        private double _lastCalculatedSoundVelocity;

        /// <summary>
        /// Created by ModeChanged outside Offline mode; _maxRange holds the largest maximum ping
        /// range over all channels and is the depth over which CorrectSoundVelocityIfRequired
        /// averages the profile.
        /// </summary>
        private AllChannelParametersTracker<double> _allChannelRangesTracker;
        private double _maxRange;
        /// <summary>
        /// While true, most handlers leave the configuration store untouched; switching it back to
        /// false reloads configuration.
        /// </summary>
        private bool _isReplay;
        /// <summary>
        /// Either "Auto" or one telegram name; DeriveBestValue only accepts telegrams with that
        /// name unless it is "Auto".
        /// </summary>
        private string _soundVelocityDataSource;
        /// <summary>
        /// When true, uniform profiles are built from the transducer speed instead of the average
        /// speed.
        /// </summary>
        private bool _uniformProfileFromTransducer;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Registers no parameters and leaves _activeProfile and the telegram map null, which the
        /// null checks elsewhere allow for.
        /// </summary>
        public Environment()
        {
        }

        /// <summary>
        /// Each parameter is initialised and added, and handlers are attached after their parameter
        /// exists. The source lists given as ValueList attributes limit which strings the user
        /// interface offers.
        /// </summary>
        public Environment(ITelegramUsageMap telegramUsageMap)
        {
            ComponentName = "EnvironmentData";
            _telegramUsageMap = telegramUsageMap;

            // Created before the file name and profile parameters because their initial values are
            // read from it.
            _activeProfile = new Profile();

            Add(_windSpeed.InitializeParameter());

            Add(_soundVelocity.InitializeParameter());
            // Sound velocity, wind direction and the profile arrays start with input status Valid,
            // while temperature and salinity start as TimedOut.
            _soundVelocity.AddAttribute(ParameterText.ParamAttributes.InputStatusString, InputStatus.Valid);
            _soundVelocity.OnParameterValueChanged += SoundVelocityParameterValueChanged;

            Add(_soundVelocityTransducer.InitializeParameter());

            Add(_svTransducerProfileMaxDifference.Initialize(EKText.SVTransducerProfileMaxDifferenceString,
                "SoundVelocity Transducer-Profile Max difference [m/s]", 1, 0, 100, 1));

            Add(_probeSoundVelocityTransducer.Initialize(EKText.RealTimeSoundVelocityTransducerString,
                 "SoundVelocity [m/s] at transducer surface, as measured", 1490, 1390, 1700, 1500));

            _svTransducerProfileMaxDifference.ParameterValueChanged += SvTransducerProfileMaxDifferenceParameterValueChanged;

            Add(_windDirection.Initialize(ParameterText.OwnShipParam.WindDirectionString, "WindDirection [deg]", 0, 0, 360, -1));
            _windDirection.AddAttribute(ParameterText.ParamAttributes.InputStatusString, InputStatus.Valid);
            Add(_waterTemperature.InitializeParameter());
            _waterTemperature.AddAttribute(ParameterText.ParamAttributes.InputStatusString, InputStatus.TimedOut);
            _waterTemperature.OnParameterValueChanged += _temperatureParameterValue_OnParameterValueChanged;
            // Salinity starts at 35 within 0 to 100, taken from the fields so the water quality
            // handler can restore the same range later.
            Add(
                _salinity.Initialize(EKText.SalinityString, "Salinity [PSU]", _salinityDefault, _salinityMin,
                    _salinityMax, _salinityDefault));
            _salinity.AddAttribute(ParameterText.ParamAttributes.InputStatusString, InputStatus.TimedOut);

            _salinity.ParameterValueChanged += EnvironmentParameterValueChanged;

            // 1 selects saltwater and 0 freshwater; WaterQualityParameterValueChanged locks
            // salinity to 0 for freshwater.
            Add(_waterQuality.Initialize(EKText.WaterQualityString,
                "Salt-, Fres-Water switch. 1=saltwater/seawater, 0= freshwater. Setting this to freshwater lock salinity to 0ppt",
                1, 0, 1, 1));

            _waterQuality.ParameterValueChanged += WaterQualityParameterValueChanged;

            Add(_acidity.Initialize(EKText.AcidityString, "Acidity [pH]", 5, 0, 10, 5));

            _acidity.ParameterValueChanged += EnvironmentParameterValueChanged;

            Add(_soundVelocitySource.Initialize(EKText.SoundVelocitySourceString, 
                "Source of Sound Velocity [Manual/Profile/Calculated/Probe]",
                SourceOfSoundVelocityAtTransducerFace.Manual.ToString()));

            // Permitted values for the average-speed source. Further down a second ValueList
            // attribute, built from every enum name, is added to it.
            string vList = SourceOfSoundVelocityAtTransducerFace.Manual +
                ParameterText.ParamAttributes.ValueListSeparator +
                SourceOfSoundVelocityAtTransducerFace.Profile +
                ParameterText.ParamAttributes.ValueListSeparator +
                SourceOfSoundVelocityAtTransducerFace.Calculated +
                ParameterText.ParamAttributes.ValueListSeparator +
                SourceOfSoundVelocityAtTransducerFace.Probe;

            _soundVelocitySource.AddAttribute(ParameterText.ParamAttributes.ValueList, vList);

            _soundVelocitySource.ParameterValueChanged += SoundVelocitySourceParameterValueChanged;

            Add(
                _soundVelocityTransducerSource.Initialize(
                    EKText.SoundVelocityTransducerSourceString, "Source of Sound Velocity at Transducer [Profile/Probe/Manual]",
                    _soundVelocityTransducerSource.ToString()));

            // Builds the list from every enum name by putting a separator before each name and
            // then removing the first character. For names A and B the string grows to ";A;B" and
            // ends as "A;B"; with no names it stays empty.
            string allSourcesList = string.Empty;
            foreach (string s in Enum.GetNames(typeof(SourceOfSoundVelocityAtTransducerFace)))
                allSourcesList += ParameterText.ParamAttributes.ValueListSeparator + s;
            if (allSourcesList != string.Empty) allSourcesList = allSourcesList.Substring(1);
            _soundVelocitySource.AddAttribute(ParameterText.ParamAttributes.ValueList, allSourcesList);
            // vList still holds the four-value list here, before it is reassigned for the
            // temperature source below.
            _soundVelocityTransducerSource.AddAttribute(ParameterText.ParamAttributes.ValueList, vList);

            _soundVelocityTransducerSource.ParameterValueChanged += SoundVelocityTransducerSourceParameterValueChanged;

            // Depth in metres used when Temperature_OnTelegramValueChanged recalculates the
            // average speed; it starts at 250.
            Add(_depthForCalculations.Initialize(EKText.DepthForCalculationsString, "Depth [m]", 250));

            _depthForCalculations.ParameterValueChanged += EnvironmentParameterValueChanged;

            // Latitude in degrees, 0 to 90, read by CalculateSoundSpeed through Depth2Pressure.
            Add(_latitudeForCalculations.Initialize(EKText.LatitudeForCalculationsString,
                    "Latitude used for conversion between water depth and pressure", 45, 0, 90, 45));

            _latitudeForCalculations.ParameterValueChanged += EnvironmentParameterValueChanged;

            Add(_soundVelocityProfileFileName.Initialize(EKText.SoundVelocityProfileFileNameString,
                "Sound velocity profile file name with full path", _activeProfile.ProfileName));


            Add(_soundVelocityProfile.Initialize(EKText.SoundVelocityProfileString,
                "Sound velocity profile array ", _activeProfile.SoundSpeedProfile));
            _soundVelocityProfile.AddAttribute(ParameterText.ParamAttributes.InputStatusString, InputStatus.Valid);

            _soundVelocityProfile.ParameterValueChanged += SoundVelocityProfileValueChanged;

            // Starts as an empty array with input status Valid.
            Add(_soundVelocityProfileLiveRecording.Initialize(EKText.SoundVelocityProfileLiveRecordingString,
                "Live recorded sound velocity profile array ", new double[] {}));
            _soundVelocityProfileLiveRecording.AddAttribute(ParameterText.ParamAttributes.InputStatusString, InputStatus.Valid);

            Add(
                _temperatureSource.Initialize(
                    EKText.TemperatureSourceString, "Source of Temperature [Manual/Probe]",
                    SourceOfSoundVelocityAtTransducerFace.Manual.ToString()));
    
            // The temperature source offers only Manual and Probe.
            vList = SourceOfSoundVelocityAtTransducerFace.Manual +
                ParameterText.ParamAttributes.ValueListSeparator +
             
                SourceOfSoundVelocityAtTransducerFace.Probe;
            _temperatureSource.AddAttribute(ParameterText.ParamAttributes.ValueList, vList);

            _temperatureSource.ParameterValueChanged += TemperatureSourceOnParameterValueChanged;
        }

        #endregion

        /// <summary>
        /// Stores the new source string even in replay. An unparseable string leaves
        /// _currentTemperatureSource as it was, because TryParse writes to a local first.
        /// </summary>
        private void TemperatureSourceOnParameterValueChanged(StringParameter sender,
            ParameterValueChangedEventArgs<string> args)
        {
            if (ConfigStg != null)
                ConfigStg.SetValue(_temperatureSource.Name, _temperatureSource.ToString());

            SourceOfSoundVelocityAtTransducerFace soundVelocityAtTransducerSource;
            if (Enum.TryParse(_temperatureSource.Value, false, out soundVelocityAtTransducerSource))
                _currentTemperatureSource = soundVelocityAtTransducerSource;
           
        }

        /// <summary>
        /// Runs whenever the profile array parameter changes. It splits the array into the active
        /// profile, sets its fallback temperature and salinity, empties the calculator cache and
        /// may recompute the average speed before notifying listeners.
        /// </summary>
        private void SoundVelocityProfileValueChanged(DoubleArrayParameter sender, ParameterValueChangedEventArgs<double[]> args)
        {
            if (_activeProfile == null) return;
            UpdateProfileWithDepthSoundVelocity();
            _activeProfile.TemperatureIfNotMeasured = _waterTemperature.Value;
            _activeProfile.SalinityIfNotMeasured = _salinity;

            // Cached calculators were built from the previous array; clearing them makes the next
            // query rebuild from the new one.
            _aveSvFromSvpCalculators.Clear();
            CorrectSoundVelocityIfRequired();
            OnSoundVelocityProfileChanged(_activeProfile);
        }

        /// <summary>
        /// Attached only between OnStart and OnStop. It stores the path under "CurrentSVPFile", the
        /// key OnLoadConfiguration reads to reload the profile, and then rereads the transducer
        /// speed, salinity and temperature from the profile.
        /// </summary>
        private void _soundVelocityProfileFileName_ValueChanged(string parameterValue, ulong time)
        {
            if (ConfigStg != null)
                ConfigStg.SetValue("CurrentSVPFile", parameterValue);
            CheckUpdateSoundVelocityTransducerFromProfile();
            CheckUpdateSalinityFromProfile();
            CheckUpdateTemperatureFromProfile();
        }

        /// <summary>
        /// The flag is cleared before the array is set, so SetUniformProfile cannot replace the
        /// received profile afterwards.
        /// </summary>
        internal void SoundSpeedProfileReceived(double[] depthSoundSpeedTable)
        {
            _soundSpeedProfileDiscarded = false;
            _soundVelocityProfile.Set(depthSoundSpeedTable);
            UpdateProfileWithDepthSoundVelocity();
        }

        /// <summary>
        /// A null probe is ignored and the current probe stays attached; a new probe replaces the
        /// old one's subscription, so only one probe feeds ProbeSoundVelocityChanged.
        /// </summary>
        public void AddExternalProbe(ISoundVelocityValueProvider externalProbe)
        {
            if (externalProbe != null)
            {
                if (_externalProbe != null)
                    _externalProbe.SoundVelocityChanged -= ProbeSoundVelocityChanged;
                _externalProbe = externalProbe;
                _externalProbe.SoundVelocityChanged += ProbeSoundVelocityChanged;
            }
        }
        
        /// <summary>
        /// The raw source string; ManualSoundVelocity compares it against "Manual" and sets it to
        /// "Manual" or "Probe".
        /// </summary>
        public string SoundVelocityTransducerSource
        {
            get
            {
                return _soundVelocityTransducerSource.Value;
            }
            set
            {
                _soundVelocityTransducerSource.Value = value;
            }
        }

        public double SoundVelocityTransducer
        {
            get
            {
                return _soundVelocityTransducer.Value;
            }
            set
            {
                _soundVelocityTransducer.Value = value;
            }
        }

        /// <summary>
        /// Recomputes a depth with the profile. Only with the average source set to Profile, a
        /// positive depth and a positive average speed is any correction made; otherwise the input
        /// is returned unchanged.
        /// </summary>
        public double GetDepthCorrection(double dUncorrectedDepth, double transducerDepth)
        {
            if (dUncorrectedDepth <= 0) return dUncorrectedDepth;
            if (_soundVelocitySource != SourceOfSoundVelocityAtTransducerFace.Profile.ToString()) return dUncorrectedDepth;
            if (_soundVelocity.Value <= double.Epsilon) return dUncorrectedDepth;

            // Travel time from the transducer down to the depth at the average speed. For 110 m, a
            // 10 m transducer and 1500 m/s this is 100 / 1500 ≈ 0.0667.
            double time = (dUncorrectedDepth - transducerDepth) / _soundVelocity.Value;
            double aveSvOverTime = CalculateAveSvOverTimeFromSvp(transducerDepth, time);
            // The same time is spent at the profile's mean speed from the transducer downwards.
            // With that mean at 1530 m/s the example gives 0.0667 × 1530 + 10 = 112 m.
            return time * aveSvOverTime + transducerDepth;
        }

        /// <summary>
        /// Returns 0 when the profile array has an odd length, is empty or holds a non-positive
        /// speed, because the cached calculator is then invalid.
        /// </summary>
        public double CalculateAveSvOverTimeFromSvp(double startDepth, double time)
        {
            return GetAveSvFromSvpCalculator(startDepth).AverageSpeedOverTime(time);
        }

        /// <summary>
        /// Average speed over the depth span from startDepth to depth, obtained by dividing the
        /// span by the travel time through the profile.
        /// </summary>
        public double CalculateAveSvOverDepthFromSvp(double startDepth, double depth)
        {
            return GetAveSvFromSvpCalculator(startDepth).AverageSpeedOverDepth(depth);
        }

        /// <summary>
        /// Outside Offline mode this creates the range tracker once, and only when corrections are
        /// enabled. Offline mode unsubscribes the tracker and drops it, so a later mode change
        /// builds a new one.
        /// </summary>
        public void ModeChanged(OperationMode newMode)
        {
            if (newMode != OperationMode.Offline)
            {
                // Returning here when a tracker exists keeps repeated mode changes from
                // subscribing twice.
                if (!SoundVelocityCorrectionsEnabled || _allChannelRangesTracker != null) return;
                string itemName = EKText.ProcessingMgrString;
                string paraPath = EKText.ChannelProcessingCommonString + "/" + EKText.MaxPingRangeString;
                _allChannelRangesTracker = new AllChannelParametersTracker<double>(_parameterServer, itemName, paraPath);

                // The largest maximum ping range over all channels becomes the averaging depth;
                // the correction reruns only when that maximum actually changes.
                _allChannelRangesTracker.Change += (s, e) =>
                {
                    var newMaxRange = _allChannelRangesTracker.Values.Max();
                    if (_maxRange != newMaxRange)
                    {
                        _maxRange = newMaxRange;
                        CorrectSoundVelocityIfRequired();
                    }
                };
            }
            else if (_allChannelRangesTracker != null)
            {
                _allChannelRangesTracker.Unsubscribe();
                _allChannelRangesTracker = null;
            }
        }

        /// <summary>
        /// Exposes the active profile as the only child component, or no children when it is null.
        /// </summary>
        protected override IEnumerable GetChildren()
        {
            List<object> children = new List<object>();
            if (_activeProfile != null)
                children.Add(_activeProfile);

            return children;
        }

        /// <summary>
        /// Subscribes the telegram handlers, hands services to the CTD receiver if configuration
        /// created one, and wires the publisher. It also locates the parameter server that
        /// ModeChanged needs later.
        /// </summary>
        protected override bool OnAcquireServices()
        {
            UpdateValueLists();

            if (_cmsCtdReceiver != null)
            {
                _cmsCtdReceiver.AcquireServices(Integrator);
            }

            SetupEnvironmentPublisher(_environmentPublisher);

            _parameterServer = LocateService<IParameterServerDN>();

            return base.OnAcquireServices();
        }

        /// <summary>
        /// Refetches each list from the map and detaches this class's handler from every
        /// double-typed value in it. Values that are not ITelegramValue&lt;double&gt; were never
        /// subscribed and are skipped.
        /// </summary>
        public void ResetValueLists()
        {
            if (_telegramUsageMap != null)
            {
                _windSpeedValueList = _telegramUsageMap.GetValues(ParameterText.OwnShipParam.WindSpeedString);
                foreach (ITelegramValue key in _windSpeedValueList)
                {
                    ITelegramValue<double> telegramValue = key as ITelegramValue<double>;
                    if (telegramValue != null)
                        telegramValue.OnTelegramValueChanged -= windSpeed_OnTelegramValueChanged;

                }
                // One combined key fetches both average and transducer speed telegrams into a
                // single list; DeriveBestValue later separates them by comparing names.
                _soundVelocityValueList = _telegramUsageMap.GetValues(EKText.SoundVelocityString + ";" + EKText.SoundVelocityTransducerString);
                foreach (ITelegramValue key in _soundVelocityValueList)
                {
                    ITelegramValue<double> telegramValue = key as ITelegramValue<double>;
                    if (telegramValue != null)
                        telegramValue.OnTelegramValueChanged -= SoundVelocity_OnTelegramValueChanged;
                }

                _temperatureValueList = _telegramUsageMap.GetValues(EKText.TemperatureString);
                foreach (ITelegramValue key in _temperatureValueList)
                {
                    ITelegramValue<double> telegramValue = key as ITelegramValue<double>;
                    if (telegramValue != null)
                        telegramValue.OnTelegramValueChanged -= Temperature_OnTelegramValueChanged;

                }
            }
        }

        /// <summary>
        /// Fetches the three lists again and attaches a handler to each double-typed value, so any
        /// change to one of them makes the matching handler rerun its selection.
        /// </summary>
        public void UpdateValueLists()
        {
            if (_telegramUsageMap != null)
            {
                _windSpeedValueList = _telegramUsageMap.GetValues(ParameterText.OwnShipParam.WindSpeedString);
                foreach (ITelegramValue key in _windSpeedValueList)
                {
                    ITelegramValue<double> telegramValue = key as ITelegramValue<double>;
                    if (telegramValue != null)
                        telegramValue.OnTelegramValueChanged += windSpeed_OnTelegramValueChanged;

                }
                _soundVelocityValueList = _telegramUsageMap.GetValues(EKText.SoundVelocityString + ";" + EKText.SoundVelocityTransducerString);
                foreach (ITelegramValue key in _soundVelocityValueList)
                {
                    ITelegramValue<double> telegramValue = key as ITelegramValue<double>;
                    if (telegramValue != null)
                        telegramValue.OnTelegramValueChanged += SoundVelocity_OnTelegramValueChanged;
                }

                _temperatureValueList = _telegramUsageMap.GetValues(EKText.TemperatureString);
                foreach (ITelegramValue key in _temperatureValueList)
                {
                    ITelegramValue<double> telegramValue = key as ITelegramValue<double>;
                    if (telegramValue != null)
                        telegramValue.OnTelegramValueChanged += Temperature_OnTelegramValueChanged;

                }
            }
        }

        /// <summary>
        /// Detaching first keeps repeated calls from attaching the same handler twice, which would
        /// make every telegram change run the handler once per subscription.
        /// </summary>
        public void ResetAndUpdateValueLists()
        {
            ResetValueLists();
            UpdateValueLists();
        } // ResetAndUpdateValueLists

        /// <summary>
        /// Reads every persisted value into the parameters, loads the last profile file if one is
        /// stored, and creates the CTD receiver when configured. It also reruns when replay ends,
        /// to put back the persisted values.
        /// </summary>
        protected override bool OnLoadConfiguration()
        {
            _soundVelocity.Value = ConfigStg.GetValue(_soundVelocity.Name, _soundVelocity.DefaultValue);

            // When true, uniform profiles follow the transducer speed instead of the average.
            _uniformProfileFromTransducer = ConfigStg.GetValue("UniformProfileFromTransducer", false);

            // Source strings are parsed into the enum copies and then written back to the
            // parameters. A string that cannot be parsed is logged and the parameter is not set.
            string uiValue = ConfigStg.GetValue(_soundVelocityTransducerSource.Name, _currentSoundVelocityAtTransducerSource.ToString());
            if (Enum.TryParse(uiValue, false, out _currentSoundVelocityAtTransducerSource))
                _soundVelocityTransducerSource.Set(_currentSoundVelocityAtTransducerSource.ToString());
            else
            {
                MsgLog.LogErrorMessage("Failed to parse SourceOfSoundVelocityAtTransducerFace string '" + uiValue + "' from config int enum value of type SourceOfSoundVelocityAtTransducerFace");
            }
            // Assigning the property writes the value back under the same key unless in replay.
            SoundVelocityDataSource  = ConfigStg.GetValue("SoundVelocityTransducerTelegram","Auto");
            uiValue = ConfigStg.GetValue(_soundVelocitySource.Name, _currentSoundVelocitySource.ToString());
            if (Enum.TryParse(uiValue, false, out _currentSoundVelocitySource))
                _soundVelocitySource.Set(_currentSoundVelocitySource.ToString());
            else
            {
                MsgLog.LogErrorMessage("Failed to parse SourceOfSoundVelocity string '" + uiValue + "' from config int enum value of type SourceOfSoundVelocityAtTransducerFace");
            }

            double diff = ConfigStg.GetValue(_svTransducerProfileMaxDifference.Name,
                (double)_svTransducerProfileMaxDifference);
            _svTransducerProfileMaxDifference.Set(diff);


            // Limits and default are read before the value, so the value falls back to the default
            // that was just configured.
            _waterTemperature.MinValue = ConfigStg.GetValue(_waterTemperature.Name + "Minimum", _waterTemperature.MinValue);
            _waterTemperature.MaxValue = ConfigStg.GetValue(_waterTemperature.Name + "Maximum", _waterTemperature.MaxValue);
            _waterTemperature.DefaultValue = ConfigStg.GetValue(_waterTemperature.Name + "Default", _waterTemperature.DefaultValue);
            _waterTemperature.Value = ConfigStg.GetValue(_waterTemperature.Name, _waterTemperature.DefaultValue);


            // The fields are kept in step with the parameter so that
            // WaterQualityParameterValueChanged restores the configured range when switching back
            // to saltwater.
            _salinityMin = ConfigStg.GetValue(_salinity.Name + "Minimum", _salinity.MinValue);
            _salinity.MinValue = _salinityMin;
            _salinityMax = ConfigStg.GetValue(_salinity.Name + "Maximum", _salinity.MaxValue);
            _salinity.MaxValue = _salinityMax;
            _salinityDefault = ConfigStg.GetValue(_salinity.Name + "Default", _salinity.DefaultValue);
            _salinity.DefaultValue = _salinityDefault;

            double salinity = ConfigStg.GetValue(_salinity.Name, _salinity.DefaultValue);
            // A stored value between 0 and 0.1 is taken as a fraction and scaled to the practical
            // salinity scale: 0.035 becomes 35, while 0 and 35 pass unchanged.
            if (salinity > 0 && salinity < 0.1)
            {
                salinity *= 1000;
            }
            _salinity.Set(salinity);

            _waterQuality.Set(ConfigStg.GetValue(_waterQuality.Name, _waterQuality.DefaultValue));

            _depthForCalculations.MinValue = ConfigStg.GetValue(_depthForCalculations.Name + "Minimum", _depthForCalculations.MinValue);
            _depthForCalculations.MaxValue = ConfigStg.GetValue(_depthForCalculations.Name + "Maximum", _depthForCalculations.MaxValue);
            _depthForCalculations.DefaultValue = ConfigStg.GetValue(_depthForCalculations.Name + "Default", _depthForCalculations.DefaultValue);
            _depthForCalculations.Set(ConfigStg.GetValue(_depthForCalculations.Name, _depthForCalculations.DefaultValue));

            _latitudeForCalculations.Set(ConfigStg.GetValue(_latitudeForCalculations.Name, _latitudeForCalculations.DefaultValue));

            _acidity.MinValue = ConfigStg.GetValue(_acidity.Name + "Minimum", _acidity.MinValue);
            _acidity.MaxValue = ConfigStg.GetValue(_acidity.Name + "Maximum", _acidity.MaxValue);
            _acidity.DefaultValue = ConfigStg.GetValue(_acidity.Name + "Default", _acidity.DefaultValue);
            _acidity.Set(ConfigStg.GetValue(_acidity.Name, _acidity.DefaultValue));

            // An empty stored path means no profile file; otherwise the file must exist and decode
            // successfully before anything is taken from it.
            string currentProfilePath = ConfigStg.GetValue("CurrentSVPFile", "");
            if (currentProfilePath != string.Empty)
            {
                CtdFileDecoder decoder = new CtdFileDecoder();
                if (File.Exists(currentProfilePath) && decoder.ReadProfile(currentProfilePath))
                {
                    // The profile came from a file, so uniform profiles must not overwrite it.
                    _soundSpeedProfileDiscarded = false;
                    _activeProfile.UpdateFromDecoder(decoder);

                    _soundVelocityProfileFileName.Set(_activeProfile.ProfileName);
                    // These checks run here directly, since the file name handler is only attached
                    // in OnStart.
                    CheckUpdateSoundVelocityTransducerFromProfile();
                    CheckUpdateSalinityFromProfile();
                    CheckUpdateTemperatureFromProfile();

                    // When the active profile yields no pairs, the decoder's own array is used.
                    double[] profileValues = _activeProfile.SoundSpeedProfile;
                    if (profileValues.Length == 0)
                        profileValues = decoder.SoundSpeedProfile;

                    // With no measured temperatures in the profile, its calculations fall back to
                    // the current water temperature and salinity.
                    if (_activeProfile.Temperature.Count == 0)
                    {
                        _activeProfile.TemperatureIfNotMeasured = _waterTemperature.Value;
                        _activeProfile.SalinityIfNotMeasured = _salinity;
                    }

                    _soundVelocityProfile.Set(profileValues);
                }
                else
                {
                    // Clearing the stored path means the next configuration load does not try the
                    // same file again.
                    MsgLog.LogSystemAlarmMessage("Failed to get active sound velocity profile from file '" + currentProfilePath + "'. The file could not be accessed, or contains invalid data.");
                    ConfigStg.SetValue("CurrentSVPFile", "");
                }
            }

            // The receiver is only built when configured; the other overrides check it for null
            // before acquiring services, starting, stopping or releasing it.
            if (ConfigStg.GetValue("UseCmsCtdReceiver", false))
            {
                _cmsCtdReceiver = new CmsCtdReceiver(this);
            }

            // Overrides the 1 m/s default that decides when a telegram speed rebuilds the uniform
            // profile.
            _maxDiscardedSoundSpeedProfileValueDeviation = ConfigStg.GetValue(
                "MaxDiscardedSoundSpeedProfileValueDeviation", _maxDiscardedSoundSpeedProfileValueDeviation);

            uiValue = ConfigStg.GetValue(_temperatureSource.Name, _currentTemperatureSource.ToString());
            if (Enum.TryParse(uiValue, false, out _currentTemperatureSource))
                _temperatureSource.Set(_currentTemperatureSource.ToString());
            else
            {
                MsgLog.LogErrorMessage("Failed to parse SourceOfTemperatur string '" + uiValue + "' from config int enum value of type SourceOfSoundVelocityAtTransducerFace");
            }


            // Read last; ModeChanged and CorrectSoundVelocityIfRequired both return early while it
            // is false.
            SoundVelocityCorrectionsEnabled = ConfigStg.GetValue("SoundVelocityCorrection", false);

            return base.OnLoadConfiguration();
        }

        /// <summary>
        /// Writes a two-point profile at one constant speed, at 1 m and 1000 m, and names it
        /// "Uniform". For 1495 the array is [1, 1495, 1000, 1495]. Nothing happens while a measured
        /// profile is held.
        /// </summary>
        private void SetUniformProfile(double sv)
        {
            if (_soundSpeedProfileDiscarded)
            {
                // Recorded even before the array is set, so later telegram speeds are compared
                // against this value.
                _lastUniformSoundSpeedProfileValue = sv;
                double[] profile = new[]
                {
                    1, sv,
                    1000, sv
                };
                if (_activeProfile != null)
                {
                    _activeProfile.ProfileName = "Uniform";
                }
                _soundVelocityProfile.Set(profile);
            }
        }

        protected override bool OnStart()
        {
            if (_cmsCtdReceiver != null)
            {
                _cmsCtdReceiver.Start();
            }

            // The file name handler is attached only while the component runs, and OnStop detaches
            // it.
            _soundVelocityProfileFileName.ValueChanged += _soundVelocityProfileFileName_ValueChanged;

            return base.OnStart();
        }

        /// <summary>
        /// Undoes OnStart in reverse: detaches the file name handler, stops the receiver, detaches
        /// the probe handler and shuts the publisher down.
        /// </summary>
        protected override bool OnStop()
        {
            _soundVelocityProfileFileName.ValueChanged -= _soundVelocityProfileFileName_ValueChanged;

            if (_cmsCtdReceiver != null)
            {
                _cmsCtdReceiver.Stop();
            }

            if (_externalProbe != null)
            {
                _externalProbe.SoundVelocityChanged -= ProbeSoundVelocityChanged;
            }

            TearDownEnvironmentPublisher(_environmentPublisher);

            return base.OnStop();
        }

        /// <summary>
        /// Detaches the telegram handlers attached in OnAcquireServices and releases the receiver's
        /// services.
        /// </summary>
        protected override bool OnReleaseServices()
        {
            ResetValueLists();

            if (_cmsCtdReceiver != null)
            {
                _cmsCtdReceiver.ReleaseServices();
            }

            return base.OnReleaseServices();
        }

        /// <summary>
        /// Hands ten parameters to the publisher as its providers.
        /// </summary>
        private void SetupEnvironmentPublisher(EnvironmentPublisher ep) {
            ep.SetSoundVelocityProvider(_soundVelocity);
            ep.SetSoundVelocityAtTransducerProvider(_soundVelocityTransducer);
            ep.SetSoundVelocityAtTransducerProbeProvider(_probeSoundVelocityTransducer);
            ep.SetAcidityProvider(_acidity);
            ep.SetSalinityProvider(_salinity);
            ep.SetWaterTemperatureProvider(_waterTemperature);
            ep.SetWindSpeedProvider(_windSpeed);
            ep.SetWindDirectionProvider(_windDirection);
            ep.SetSoundVelocitySourceProvider(_soundVelocitySource);
            ep.SetSoundVelocityAtTransducerSourceProvider(_soundVelocityTransducerSource);
        } // SetupEnvironmentPublisher

        private static void TearDownEnvironmentPublisher(EnvironmentPublisher ep)
        {
            ep.Shutdown();
        } // TearDownEnvironmentPublisher

        public IEnvironmentPublisherU EnvironmentPublisher { get { return _environmentPublisher; } }

        /// <summary>
        /// Absorption in dB/m for a frequency in Hz. A non-positive sound velocity or frequency
        /// returns 0 before any calculation, and salinity decides which of the two models is used.
        /// </summary>
        public double CalculateAbsorption(double frequency, double salinity, double depth, double pH, double soundVelocity, double temperature)
        {
            if (soundVelocity <= 0) return 0;
            if (frequency <= 0) return 0;

            const double decibelsPerKiloMeter = 1000;

            // The salinity check is skipped when freshwater has locked the salinity maximum to 0;
            // it only logs and never changes the input.
            if (_salinity.MaxValue > 0) // Absorption calculations expect salinary
            {
                if ((salinity > 0.0 && salinity < 0.1) ||
                    salinity > 100.0)
                {
                    MsgLog.LogDebugMessage(
                        "Suspect salinity value received. Missing convertion to g/kg? Salinity = " + salinity);
                }
            }
            double absorption = 0;
            try
            {
                // Salinity of 30 or more uses the three-relaxation seawater model; lower salinity
                // uses the low-salinity model below.
                if (salinity >= 30)
                {
                    // Francois Garrison model (JASA 1982)
                    double k = 273 + temperature;
                    double f = frequency/1000;

                    // A1 TERM (BORIC ACID CONTRIBUTION)
                    double A1 = 8.86/soundVelocity*Math.Pow(10, 0.78*pH - 5);
                    double P1 = 1;

                    // F1 - BORIC ACID RELAXATION FREQUENCY
                    double F1 = 2.8*Math.Pow(salinity/35, 0.5) * Math.Pow(10, 4-(1245/k));
                    double boricAcid = A1*P1*F1*f*f/(f*f + F1*F1);

                    // A2 TERM (MgSO4 CONTRIBUTION)
                    double A2 = 21.44*(salinity/soundVelocity)*(1 + 0.025*temperature);
                    // Pressure factor for the MgSO4 term, with depth in metres; at depth 0 it is
                    // 1.
                    double P2 = 1 - (0.000137)*depth + (0.62E-8)*depth*depth;

                    // F2 - MgSO4 RELAXATION FREQUENCY
                    double F2 = 8.17*Math.Pow(10, 8-(1990/k))/(1+0.0018*(salinity-35));
                    double magnesiumSulphate = A2*P2*F2*f*f/(f*f + F2*F2);

                    // A3 TERM (PURE WATER CONTRIBUTION)
                    double A3;
                    // The pure-water coefficient uses one cubic above 20 °C and another at 20 °C
                    // and below.
                    if (temperature > 20)
                    {
                        A3 = 0.0003964 -
                            1.146e-05*temperature +
                                1.45e-07*temperature*temperature -
                                    6.5e-10*temperature*temperature*temperature;
                    }
                    else
                    {
                        A3 = 0.0004937 -
                            2.59e-05*temperature +
                                9.11e-07*temperature*temperature -
                                    1.5e-08*temperature*temperature*temperature;
                    }
                    // Pressure factor for the pure-water term, also 1 at the surface.
                    double P3 = 1 - 3.83E-5*depth + 4.9E-10*depth*depth;
                    double pureWater = A3*P3*f*f;

                    // SUMMATION OF THE THREE CONSTRIBUTIONS CONVERTED TO DECIBELS PER METER
                    absorption = (boricAcid + magnesiumSulphate + pureWater)/ decibelsPerKiloMeter;
                }
                else
                {
                    // Absorption model for low salinity water, converted to giving absorption in dB/m

                    double temp = temperature;

                    double salin = salinity;
                    double f = frequency/1000;
                    // This model takes frequency in kHz and depth in km, so 250 m becomes 0.25.
                    double d = depth/1000;

                    double A1 = 0.78*Math.Pow(salin/35, 0.5) * Math.Pow(Math.E, temp/26);
                    double A2 = 42*Math.Pow(Math.E, temp/17);

                    double p1 = 0.106 * ((A1*(f*f))/((A1*A1) + (f*f)));
                    // pH factor; at pH 8 the exponent is 0 and the factor is 1.
                    double p1x = Math.Pow(Math.E, ((pH - 8)/0.56));

                    double p2 = 0.52 * (1 + temp / 43) * (salin /35) *((A2* (f*f))/((A2*A2) +(f*f)));
                    // Depth factor for the second term, decaying with depth in km.
                    double p2x = Math.Pow(Math.E, -d/6);

                    double p3  = 0.00049* (f*f)*Math.Pow(Math.E, -((temp/27) + (d/17)));

                    // SUM OF CONTRIBUTION 
                    absorption = (p1*p1x + p2*p2x + p3)/ decibelsPerKiloMeter;
                }
            }
            catch (Exception )
            {
                // Any exception during the calculation yields 0 dB/m instead of propagating.
                absorption = 0;
            }
            return absorption;
        }

        /// <summary>
        /// Sound speed in m/s. Salinity and a pressure derived from depth and the configured
        /// latitude feed a polynomial for seawater, and a temperature-only polynomial covers
        /// freshwater. The salinity check only logs.
        /// </summary>
        public double CalculateSoundSpeed(bool seaWater, double salinity, double depth, double temperature)
        {
            try
            {
                double T = temperature;
                double T2 = T * T;
                double T3 = T * T * T;
                double T4 = T * T * T * T;
                double T5 = T * T * T * T * T;

                if ((salinity > 0.0 && salinity < 0.1) || salinity > 100.0)
                {
                    MsgLog.LogDebugMessage("Suspect salinity value received. Missing convertion to ppt? Salinity = " + salinity);
                }

                // Freshwater is used when seaWater is false or salinity is 0 or below. For
                // freshwater at 10 °C the polynomial gives about 1447.27 m/s.
                if (seaWater && salinity > 0)
                {
                    /* 
                     * Speed of sound in sea water as a polynomial in temperature,
                     * salinity and pressure.
                     */

                    // Inputvalues:
                    // t = The temperature in degres Celcius.
                    // s = The salinity in parts per thousand.
                    // z = Pressure in bar, derived from depth in meters.

                    double c00 = 1402.388;
                    double c01 = 5.0383;
                    double c02 = -0.058109;
                    double c03 = 3.3432E-4;
                    double c04 = -1.47797E-6;
                    double c05 = 3.1419E-9;

                    double c10 = 0.153563;
                    double c11 = 6.8999E-4;
                    double c12 = -8.1829E-6;
                    double c13 = 1.3632E-7;
                    double c14 = -6.1260E-10;

                    double c20 = 3.1260E-5;
                    double c21 = -1.7111E-6;
                    double c22 = 2.5986E-8;
                    double c23 = -2.5353E-10;
                    double c24 = 1.0415E-12;

                    double c30 = -9.7729E-9;
                    double c31 = 3.8513E-10;
                    double c32 = -2.3654E-12;

                    double A00 = 1.389;
                    double A01 = -0.012620;
                    double A02 = 7.166E-5;
                    double A03 = 2.0080E-6;
                    double A04 = -3.21000E-8;

                    double A10 = 9.4742E-5;
                    double A11 = -1.2583E-5;
                    double A12 = -6.4928E-8;
                    double A13 = 1.0515E-8;
                    double A14 = -2.0142E-10;

                    double A20 = -3.9064E-7;
                    double A21 = 9.1061E-9;
                    double A22 = -1.6009E-10;
                    double A23 = 7.9940E-12;

                    double A30 = 1.100E-10;
                    double A31 = 6.651E-12;
                    double A32 = -3.391E-13;

                    double B00 = -1.922E-2;
                    double B01 = -4.420E-5;
                    double B10 = 7.3637E-5;
                    double B11 = 1.7950E-7;

                    double D00 = 1.727E-3;
                    double D10 = -7.9836E-6;

                    // Depth2Pressure returns kPa, and 0.01 converts to bar; 1000 m at 45° gives
                    // about 10106 kPa, so z ≈ 101.1.
                    double z = 0.01 * Depth2Pressure(depth, _latitudeForCalculations);
                    double z2 = z * z;
                    double z3 = z * z * z;

                    double s = salinity;
                    double s2 = s * s;
                    // Salinity to the power 1.5, needed by the B term.
                    double s3half = Math.Sqrt(s * s * s);




                    double C00 = c00 +
                                c01 * T +
                                c02 * T2 +
                                c03 * T3 +
                                c04 * T4 +
                                c05 * T5;

                    double C10 = c10 +
                                  c11 * T +
                                  c12 * T2 +
                                  c13 * T3 +
                                  c14 * T4;

                    double C20 = c20 +
                                  c21 * T +
                                  c22 * T2 +
                                  c23 * T3 +
                                  c24 * T4;

                    double C30 = c30 +
                                  c31 * T +
                                  c32 * T2;

                    double A0 = A00 +
                                A01 * T +
                                A02 * T2 +
                                A03 * T3 +
                                A04 * T4;

                    double A1 = A10 +
                                A11 * T +
                                A12 * T2 +
                                A13 * T3 +
                                A14 * T4;

                    double A2 = A20 +
                                A21 * T +
                                A22 * T2 +
                                A23 * T3;

                    double A3 = A30 +
                                A31 * T +
                                A32 * T2;

                    double B0 = B00 +
                           B01 * T;

                    double B1 = B10 +
                                  B11 * T;

                    double D = D00 + D10 * z;

                    // Pure-water terms in pressure, plus salinity terms linear, to the power 1.5
                    // and squared, each with its own temperature and pressure dependence.
                    double soundVelocity = C00 + C10 * z + C20 * z2 + C30 * z3 +
                                             (A0 + A1 * z + A2 * z2 + A3 * z3) * s +
                                             (B0 + B1 * z) * s3half +
                                             D * s2;

                    return soundVelocity;
                }
                else
                {
                    /*
                     * Return the Sound velocity in freshwater as a function of temperature:
                     * 
                     * V(T) = 1402.388 + 5.03711 T - 0.0580852 T2 + 3.342e-4 T3 - 1.478e-6 T4 + 3.15e-9 T5
                     */
                    return 1402.388 + 5.03711 * T - 0.0580852 * T2 + 3.342e-4 * T3 - 1.47800e-6 * T4 + 3.15e-9 * T5;
                }
            }
            catch (Exception)
            {
                // Any exception yields the fixed 1480.1 m/s rather than propagating.
                return 1480.1; // ERROR
            }
        }

        /// <summary>
        /// Practical salinity from conductivity and temperature, with temperature defaulting to 15.
        /// At conductivity 42.914 and 15 °C the reference polynomial is about 1, so R = 1, cl = 0
        /// and the sum of the coefficients gives 35.000.
        /// </summary>
        public double CalculateSalinity(double conductivity, double temperature = 15)
        {
            // R is the conductivity ratio. Conductivity is scaled by 1000 and divided by 42914.0,
            // and the temperature polynomial is the reference-water term. The temperature defaults
            // to 15. cl is the temperature correction, PSS-78's delta S.
            double R = Math.Sqrt((1000 * conductivity) / 42914.0 /
                       (0.6766097 + temperature * (0.0200564 +
                       temperature * (0.0001104259 + temperature * (-6.9698e-7 + temperature * 1.0031e-9)))));
            // The (temperature - 15) factor makes this correction vanish at 15 °C.
            double cl = (temperature - 15) / (1 + 0.0162 * (temperature - 15)) * (0.0005 + R * (-0.0056 +
                        R * (-0.0066 + R * (-0.0375 + R * (0.0636 + R * -0.0144)))));
            // Polynomial in R with six coefficients plus the correction; R = 1 sums to 35.
            double salinity = 0.008 + R * (-0.1692 + R * (25.3851 +
                              R * (14.0941 + R * (-7.0261 + R * 2.7081)))) + cl;
            return salinity;
        }

        /// <summary>
        /// Pressure for a depth in metres: a quartic in depth is scaled by a latitude gravity ratio
        /// and multiplied by 1000. For 1000 m at 45° the quartic gives about 10.1064, the ratio is
        /// about 1.00001, and the result is about 10106 kPa.
        /// </summary>
        internal double Depth2Pressure(double depth, double latitude)
        {
            double depth2 = depth;
            double latRad = latitude * Math.PI/180;
            double depth2Square = depth2 * depth2;
            double depth2Cube = depth2 * depth2 * depth2;
            double depth2Pow4 = depth2 * depth2 * depth2 * depth2;
            double p = 
                    ( 
                      0.0100818 * depth2 + 
                      0.00000002465 * depth2Square - 
                      0.0000000000001250 * depth2Cube + 
                      0.0000000000000000002800 * depth2Pow4
                     );

            // Proper presentation of equations See: http://courses.ahc.umn.edu/fish5095/Echo%20Processing/Sv%20Calc.htm

            double latSin = Math.Sin(latRad);
            double latSinSquare = latSin * latSin;

            // Ratio of gravity at the given latitude to 9.80612, both reduced by 0.00002 × depth.
            // At 45° sin² is 0.5, and the ratio stays within about 0.3% of 1 across all latitudes.
            double latitudeCorrection = (9.7803 * (1 + 0.0053 * latSinSquare) - 0.00002 * depth2) / (9.80612 - 0.00002 * depth2);
            double correctedP = p * latitudeCorrection;
            return correctedP * 1000; // Return result in kilopascal
        }

        /// <summary>
        /// Takes a decoded profile into the active profile, copies its array into the parameter and
        /// stores its name under "CurrentSVPFile" so OnLoadConfiguration can reload it. It then
        /// clears the discarded flag and rereads the transducer speed, salinity and temperature.
        /// </summary>
        public void UpdateActiveProfileFromDecoder(IProfileData decoder)
        {
            // Setting the profile array refreshes the travel-time cache used by the depth correction.
            if (_activeProfile == null) return;
            _activeProfile.UpdateFromDecoder(decoder);
            _soundVelocityProfile.Set(_activeProfile.SoundSpeedProfile);
            if (ConfigStg != null)
                ConfigStg.SetValue("CurrentSVPFile", _activeProfile.ProfileName);
            _soundSpeedProfileDiscarded = false;
            CheckUpdateSoundVelocityTransducerFromProfile();
            CheckUpdateSalinityFromProfile();
            CheckUpdateTemperatureFromProfile();

        }

        public IProfileData ActiveProfile { get { return _activeProfile; } }

        /// <summary>
        /// Reads the ping info from the dataset and passes it on.
        /// </summary>
        public void NewDatasetCallback(IPingInfoDataset pingInfoDataset)
        {
            SPingInfo ping;
            pingInfoDataset.GetPingInfo(out ping);
            HandleNewPingInfo(ping);
        }
        /// <summary>
        /// Takes the ping's sound velocity as the average when it differs by more than 0.1 m/s.
        /// With the average at 1500, a ping at 1500.05 is ignored and one at 1500.2 is taken and
        /// marked Valid.
        /// </summary>
        public void HandleNewPingInfo(SPingInfo pingInfo)
        {
            if (Math.Abs(pingInfo.SoundVelocity-_soundVelocity.Value) > 0.1)
            {
                _soundVelocity.Value = pingInfo.SoundVelocity;
                _soundVelocity.InputStatus = InputStatus.Valid;
            }
        }

        /// <summary>
        /// The telegram selection passed to DeriveBestValue; the setter writes it to configuration
        /// unless in replay.
        /// </summary>
        public string SoundVelocityDataSource
        {
            get { return _soundVelocityDataSource; }
            set
            {
                _soundVelocityDataSource = value;
                if (!_isReplay)
                    ConfigStg.SetValue("SoundVelocityTransducerTelegram", SoundVelocityDataSource);
            }
        }

        /// <summary>
        /// "Auto" followed by the telegram name of each entry in the sound velocity list, separated
        /// by ";". Telegrams A and B give "Auto;A;B", an empty list gives "Auto", and a name
        /// appears once per list entry.
        /// </summary>
        public string AvailableSoundVelocityDataSources
        {
            get
            {
                return _soundVelocityValueList.Aggregate("Auto;", (current, telegram) => current + (telegram.TelegramName + ";")).TrimEnd(';');
            }
        }

        /// <summary>
        /// Changes of less than 1 m are ignored, and each new value is compared with the stored
        /// depth. From 10, a move to 10.6 does nothing, while 11.2 is stored and rereads the
        /// transducer speed, salinity and temperature from the profile.
        /// </summary>
        public double TransducerDepth
        {
            set
            {
                if (Math.Abs(_transducerDepth - value) < 1) return;

                _transducerDepth = value;
                CheckUpdateSoundVelocityTransducerFromProfile();
                CheckUpdateSalinityFromProfile();
                CheckUpdateTemperatureFromProfile();
            }
        }

        /// <summary>
        /// Manual means the transducer source string is "Manual". Setting a manual value also
        /// forces the transducer parameter locally and, when so configured, rewrites the uniform
        /// profile; clearing manual switches the source to "Probe".
        /// </summary>
        public ManualSetting ManualSoundVelocity
        {
            get
            {
                ManualSetting setting;
                setting.IsManual = SoundVelocityTransducerSource == "Manual";
                setting.ManualValue = SoundVelocityTransducer;
                return setting;
            }
            set
            {
                if (value.IsManual)
                {
                    SoundVelocityTransducerSource = "Manual";
                    SoundVelocityTransducer = value.ManualValue;
                    // The forced local update with timestamp 0 comes after the plain assignment.
                    _soundVelocityTransducer.ForceUpdateLocal(value.ManualValue, 0);
                    if (_uniformProfileFromTransducer)
                        SetUniformProfile(SoundVelocityTransducer);
                    
                }
                else
                {
                    SoundVelocityTransducerSource = "Probe";
                }
            }
        }

        /// <summary>
        /// Leaving replay with a configuration store reloads all persisted values. The flag is
        /// updated only afterwards, so handlers fired during the reload still see replay and do not
        /// write the reloaded values back.
        /// </summary>
        public bool IsReplay
        {
            get { return _isReplay; }

            set
            {
                if(_isReplay && !value && ConfigStg != null)
                    OnLoadConfiguration();
                _isReplay = value;
            }
        }

        /// <summary>
        /// Marks the profile as discarded before building the uniform one, since SetUniformProfile
        /// does nothing otherwise.
        /// </summary>
        public void DiscardSoundVelocityProfile()
        {
            _soundSpeedProfileDiscarded = true;
            // Should be left for ownship logic to update the active profile with something
            SetUniformProfile(_uniformProfileFromTransducer ? SoundVelocityTransducer : _soundVelocity.Value);
            // Clearing the file name means, while started, that an empty path is stored, so the
            // next configuration load does not reload the discarded file.
            _soundVelocityProfileFileName.Set(String.Empty);
        }

        public event SoundVelocityProfileChangedDelegate SoundVelocityProfileChanged;

        /// <summary>
        /// Splits the flat array into depth and speed lists, so [1, 1500, 1000, 1500] gives depths
        /// 1 and 1000 with speeds 1500 and 1500; a trailing unpaired element is dropped by the
        /// integer halving. The listeners are then notified.
        /// </summary>
        private void UpdateProfileWithDepthSoundVelocity()
        {
            if (_activeProfile == null) return;
            double[] profileElements = (double[])_soundVelocityProfile.GetValue();
            List<double> depth = new List<double>();
            List<double> ss = new List<double>();
            for (int i = 0; i < profileElements.Length/2; i++)
            {
                depth.Add(profileElements[2*i]);
                ss.Add(profileElements[2*i + 1]);
            }
            _activeProfile.Depth = depth;
            _activeProfile.SoundVelocity = ss;
            _activeProfile.SalinityIfNotMeasured = _salinity;
            _activeProfile.TemperatureIfNotMeasured = _waterTemperature.Value;
            OnSoundVelocityProfileChanged(_activeProfile);
        }

        /// <summary>
        /// The handler is copied to a local before the null check and the call.
        /// </summary>
        internal void OnSoundVelocityProfileChanged(IProfileData profile)
        {
            SoundVelocityProfileChangedDelegate handler = SoundVelocityProfileChanged;
            if (handler != null) handler(profile);
        }

        /// <summary>
        /// Set only from the "SoundVelocityCorrection" configuration entry.
        /// </summary>
        public bool SoundVelocityCorrectionsEnabled { get; private set; }

        /// <summary>
        /// Wind speed follows the best valid wind telegram, selected automatically.
        /// </summary>
        private void windSpeed_OnTelegramValueChanged(ITelegramValue telegramValue)
        {
            DeriveBestValue(_windSpeedValueList, _windSpeed);
        }

        /// <summary>
        /// Only sources set to Calculated take telegram values. The transducer speed uses the
        /// primary-name match, and so does the average.
        /// </summary>
        private void SoundVelocity_OnTelegramValueChanged(ITelegramValue telegramValue)
        {
            if (_currentSoundVelocityAtTransducerSource == SourceOfSoundVelocityAtTransducerFace.Calculated)
            {
                DeriveBestValue(_soundVelocityValueList, _soundVelocityTransducer, true, SoundVelocityDataSource);
                // A transducer speed that moves more than the allowed deviation from the last
                // uniform value rebuilds the uniform profile. With the last at 1500 and the limit
                // 1, 1501.5 triggers it and 1500.8 does not.
                if (Math.Abs(_lastUniformSoundSpeedProfileValue - SoundVelocityTransducer) > _maxDiscardedSoundSpeedProfileValueDeviation)
                {
                    SetUniformProfile(_uniformProfileFromTransducer ? SoundVelocityTransducer : _soundVelocity.Value);
                }
            }

            if (_currentSoundVelocitySource == SourceOfSoundVelocityAtTransducerFace.Calculated)
            {
                DeriveBestValue(_soundVelocityValueList, _soundVelocity, true, SoundVelocityDataSource);
                // Kept so switching the average source back to Calculated can restore it.
                _lastCalculatedSoundVelocity = _soundVelocity.Value;
            }
        }

        /// <summary>
        /// Water temperature follows telegrams only when its source is Calculated. When the average
        /// speed is manual, a temperature change recalculates that average from the formula.
        /// </summary>
        private void Temperature_OnTelegramValueChanged(ITelegramValue telegramValue)
        {
            if (_currentTemperatureSource == SourceOfSoundVelocityAtTransducerFace.Calculated)
            {
                double previousTemperature = _waterTemperature.Value;
                DeriveBestValue(_temperatureValueList, _waterTemperature);

                if (_currentSoundVelocitySource == SourceOfSoundVelocityAtTransducerFace.Manual)
                {
                    // Exact comparison of the values before and after: any change at all triggers
                    // the recalculation.
                    if (!object.Equals(previousTemperature, _waterTemperature.Value) )
                    {
                        // Water quality 1 selects the seawater polynomial; the depth is the
                        // configured calculation depth, not the transducer depth.
                        _soundVelocity.Value = CalculateSoundSpeed(_waterQuality.Value == 1, _salinity.Value,
                                  _depthForCalculations.Value, _waterTemperature.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Persists the temperature outside replay, and updates the profile's fallback temperature
        /// only for changes larger than 0.15 degrees, which keeps small fluctuations from notifying
        /// profile listeners.
        /// </summary>
        private void _temperatureParameterValue_OnParameterValueChanged(IParameterValue telegramValue)
        {
            if (ConfigStg != null && !IsReplay)
                ConfigStg.SetValue(telegramValue.Name, _waterTemperature.Value);
            if (_activeProfile != null)
            {
                if (Math.Abs(_activeProfile.TemperatureIfNotMeasured - _waterTemperature.Value) > 0.15)
                {
                    _activeProfile.TemperatureIfNotMeasured = _waterTemperature.Value;
                    OnSoundVelocityProfileChanged(_activeProfile);
                }

            }
        }

        /// <summary>
        /// Persists the transducer source outside replay and applies it at once. Calculated takes
        /// the probe's current value if a probe is attached and otherwise the best telegram, while
        /// Profile looks up the profile at the transducer depth.
        /// </summary>
        private void SoundVelocityTransducerSourceParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (ConfigStg != null && !IsReplay)
                ConfigStg.SetValue(_soundVelocityTransducerSource.Name, _soundVelocityTransducerSource.ToString());

            SourceOfSoundVelocityAtTransducerFace soundVelocityAtTransducerSource;
            if (Enum.TryParse(_soundVelocityTransducerSource.Value, false, out soundVelocityAtTransducerSource))
            {
                _currentSoundVelocityAtTransducerSource = soundVelocityAtTransducerSource;
                if (soundVelocityAtTransducerSource == SourceOfSoundVelocityAtTransducerFace.Calculated)
                {
                    if (_externalProbe != null)
                    {
                        CheckUpdateSoundVelocityTransducer(
                            _currentSoundVelocityAtTransducerSource, 
                            _externalProbe.CurrentSoundVelocity, 
                            _externalProbe.TimeStamp);
                    }
                    else
                    {
                        DeriveBestValue(_soundVelocityValueList, _soundVelocityTransducer, true, SoundVelocityDataSource);
                    }

                }
                if (soundVelocityAtTransducerSource == SourceOfSoundVelocityAtTransducerFace.Profile && _activeProfile != null)
                {
                    _soundVelocityTransducer.TimedUpdate(_activeProfile.SoundVelocityAt(_transducerDepth), 0);
                }
            }
        }

        /// <summary>
        /// Persists the average source outside replay and applies it. Profile reloads the profile
        /// array and pulls salinity, temperature and possibly the transducer speed from it. The
        /// other sources rebuild the uniform profile, and every path ends by recomputing the
        /// average if corrections apply.
        /// </summary>
        private void SoundVelocitySourceParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (ConfigStg != null && !IsReplay)
                ConfigStg.SetValue(_soundVelocitySource.Name, _soundVelocitySource.ToString());
            
            SourceOfSoundVelocityAtTransducerFace svAtTransducerSrc;

            if (Enum.TryParse(_soundVelocitySource.Value, false, out svAtTransducerSrc))
            {
                _currentSoundVelocitySource = svAtTransducerSrc;
                // Captured before anything else changes the profile, so the same array can be set
                // back below.
                double[] lastSoundSpeedProfile = _activeProfile.SoundSpeedProfile;
                _activeProfile.TemperatureIfNotMeasured = _waterTemperature.Value;
                _activeProfile.SalinityIfNotMeasured = _salinity;
        

                if (svAtTransducerSrc == SourceOfSoundVelocityAtTransducerFace.Profile)
                {
                    
                    // Setting the array again reruns SoundVelocityProfileValueChanged, which
                    // rebuilds the calculator cache.
                    _soundVelocityProfile.Set(lastSoundSpeedProfile);
                    double salinity = _activeProfile.SalinityAt(_transducerDepth);
                    // NaN from the profile means no value at this depth, and the current salinity
                    // is kept.
                    if (!double.IsNaN(salinity))
                    {
                        if (salinity > 0 && salinity < 0.1)
                        {
                            salinity *= 1000;
                        }
                        _salinity.Update(salinity);
                    }
                    double temp = _activeProfile.TemperatureAt(_transducerDepth);
                    if (!double.IsNaN(temp))
                    {
                        _waterTemperature.Value = temp;
                    }

                    // The transducer speed is taken from the profile here only when its own source
                    // is also Profile.
                    if (Enum.TryParse(_soundVelocityTransducerSource.Value, false, out svAtTransducerSrc) &&
                        svAtTransducerSrc == SourceOfSoundVelocityAtTransducerFace.Profile)
                    {
                        _soundVelocityTransducer.TimedUpdate(_activeProfile.SoundVelocityAt(_transducerDepth), 0);
                    }
                }
                else if (svAtTransducerSrc == SourceOfSoundVelocityAtTransducerFace.Calculated)
                {
                    SetUniformProfile(_uniformProfileFromTransducer? SoundVelocityTransducer : _soundVelocity.Value);
                    // A value of 0 means no telegram average has been derived yet, so the current
                    // average is kept.
                    if(_lastCalculatedSoundVelocity>0)
                        _soundVelocity.Value = _lastCalculatedSoundVelocity;
                
                }
                else if (svAtTransducerSrc == SourceOfSoundVelocityAtTransducerFace.Probe)
                {
                    SetUniformProfile(_uniformProfileFromTransducer ? SoundVelocityTransducer : _soundVelocity.Value);
                }
            }
            else
            {
                // An unparseable source string is treated like a non-profile source.
                SetUniformProfile(_uniformProfileFromTransducer ? SoundVelocityTransducer : _soundVelocity.Value);
            }

            CorrectSoundVelocityIfRequired();
        }

        /// <summary>
        /// Persists the average outside replay. Unless the average source is Profile, the uniform
        /// profile follows the new average, though only while no measured profile is held.
        /// </summary>
        private void SoundVelocityParameterValueChanged(IParameterValue telegramValue)
        {
            if (ConfigStg != null &&!IsReplay)
                ConfigStg.SetValue(telegramValue.Name, _soundVelocity.Value);
            if (_soundVelocitySource.Value != SourceOfSoundVelocityAtTransducerFace.Profile.ToString())
                SetUniformProfile(_soundVelocity.Value);
        }

        /// <summary>
        /// Shared by salinity, acidity, calculation depth and latitude; each is persisted under its
        /// own name. Only a salinity change of more than 0.15 refreshes the profile's fallbacks and
        /// notifies listeners.
        /// </summary>
        private void EnvironmentParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            if(ConfigStg != null && !IsReplay)
                ConfigStg.SetValue(args.Name, args.Value);

            if(_activeProfile != null)
            {
                if (Math.Abs(_activeProfile.SalinityIfNotMeasured - _salinity) > 0.15)
                {
                    _activeProfile.TemperatureIfNotMeasured = _waterTemperature.Value;
                    _activeProfile.SalinityIfNotMeasured = _salinity;
                    OnSoundVelocityProfileChanged(_activeProfile);
                }
            }
        }

        /// <summary>
        /// Freshwater clamps salinity to exactly 0 by setting both limits to 0. Saltwater restores
        /// the configured limits and resets salinity to its default, so a salinity set before the
        /// switch is not kept.
        /// </summary>
        private void WaterQualityParameterValueChanged(IntParameter sender, ParameterValueChangedEventArgs<int> args)
        {
            if (ConfigStg != null && !IsReplay)
                ConfigStg.SetValue(args.Name, args.Value);
            if (_waterQuality.Value == 0)
            {
                _salinity.MaxValue = 0;
                _salinity.MinValue = 0;
                _salinity.Set(0);
            }
            else
            {
                _salinity.MaxValue = _salinityMax;
                _salinity.MinValue = _salinityMin;

                _salinity.Set(_salinity.DefaultValue);
            }
            if(_activeProfile != null)
                _activeProfile.SalinityIfNotMeasured = _salinity;
        }

        /// <summary>
        /// Only persists the new maximum difference.
        /// </summary>
        private void SvTransducerProfileMaxDifferenceParameterValueChanged(DoubleParameter sender,
            ParameterValueChangedEventArgs<double> args)
        {
            if (ConfigStg != null && !IsReplay)
                ConfigStg.SetValue(_svTransducerProfileMaxDifference.Name, (double)_svTransducerProfileMaxDifference);
        }

        /// <summary>
        /// Probe readings count as the Calculated source, so they reach the transducer speed or the
        /// average only where that source is Calculated.
        /// </summary>
        internal void ProbeSoundVelocityChanged(ISoundVelocityValueProvider provider, double soundVelocity, ulong timeStamp)
        {
            CheckUpdateSoundVelocityTransducer(SourceOfSoundVelocityAtTransducerFace.Calculated, soundVelocity, timeStamp);
        }

        /// <summary>
        /// Copies the best valid telegram into target, where the lowest Priority number wins and an
        /// earlier telegram wins a tie. It returns 1 for a primary match, 2 for a non-primary one,
        /// -2 when all matching sources timed out, -1 otherwise with status Assume, and -3 for a
        /// null target.
        /// </summary>
        private int DeriveBestValue(IEnumerable<ITelegramValue> sources, IParameterValue<double> target, bool searchPrimaryValueOnly = true, string telegramSelection = "Auto")
        {
            if (target == null) return -3;

            int maxPriorityFound = int.MaxValue;
            ITelegramValue<double> latestTelegram = null;

            foreach (ITelegramValue sourceTelegram in sources)
            {
                if (sourceTelegram == null) continue;
                if (sourceTelegram.InputStatus != InputStatus.Valid) continue;
                // With searchPrimaryValueOnly true, only telegrams whose Name equals the target's
                // Name are kept. With it false, only telegrams with a different Name are kept.
                if (!String.Equals(sourceTelegram.Name, target.Name) != !searchPrimaryValueOnly) continue;

                // In "Auto" mode every valid telegram competes on priority.
                if (sourceTelegram.Priority < maxPriorityFound && telegramSelection == "Auto")
                {
                    maxPriorityFound = sourceTelegram.Priority;
                    latestTelegram = (ITelegramValue<double>)sourceTelegram;
                }
                else
                {
                    // With a named selection only telegrams with that TelegramName compete. If
                    // none is valid, nothing is copied and the timeout check decides the status.
                    if (sourceTelegram.Priority < maxPriorityFound && telegramSelection != "Auto" &&
                        sourceTelegram.TelegramName == telegramSelection)
                    {
                        maxPriorityFound = sourceTelegram.Priority;
                        latestTelegram = (ITelegramValue<double>)sourceTelegram;
                    }
                } 
            }

            if (latestTelegram != null)
            {
                // A non-primary value is copied with status Assume; a primary one keeps the
                // telegram's own status.
                target.InputStatus = searchPrimaryValueOnly ? latestTelegram.InputStatus : InputStatus.Assume;
                target.DataReceived(latestTelegram);

                if (!searchPrimaryValueOnly)
                    return 2;
                return 1;
            }

            // Uses the same name filter as the selection. An empty list or a list with no matching
            // source counts as all timed out.
            if (AllSourcesTimedOut(sources, target, searchPrimaryValueOnly))
            {
                target.InputStatus = InputStatus.TimedOut;
                return -2;
            }

            target.InputStatus = InputStatus.Assume;
            return -1;
        }

        /// <summary>
        /// True unless some non-null source passing the name filter has a status other than
        /// TimedOut.
        /// </summary>
        private bool AllSourcesTimedOut(IEnumerable<ITelegramValue> sources, IParameterValue<double> target, bool searchPrimaryValueOnly = true)
        {
            bool allTimedOut = true;
            foreach (ITelegramValue sourceTelegram in sources)
            {
                 if (sourceTelegram == null) continue;
                 if (!String.Equals(sourceTelegram.Name, target.Name) != !searchPrimaryValueOnly) continue;
                 if (sourceTelegram.InputStatus != InputStatus.TimedOut) allTimedOut = false;
            }
            return allTimedOut;
        }

        /// <summary>
        /// A reading reaches each speed parameter only when that parameter's current source equals
        /// the given source.
        /// </summary>
        private void CheckUpdateSoundVelocityTransducer(SourceOfSoundVelocityAtTransducerFace soundVelocityAtTransducerSource, double soundVelocity, ulong timeStamp)
        {
            if (_currentSoundVelocityAtTransducerSource == soundVelocityAtTransducerSource)
                _soundVelocityTransducer.TimedUpdate(soundVelocity, timeStamp);
            if (_currentSoundVelocitySource == soundVelocityAtTransducerSource)
            {
                _soundVelocity.TimedUpdate(soundVelocity, timeStamp);
            }
        }

        /// <summary>
        /// Keyed to the transducer source being Profile. Along with the transducer speed it also
        /// sets the average to the profile's mean speed.
        /// </summary>
        private void CheckUpdateSoundVelocityTransducerFromProfile()
        {
            if (_soundVelocityTransducerSource.Value == SourceOfSoundVelocityAtTransducerFace.Profile.ToString() && _activeProfile != null)
            {
                _soundVelocityTransducer.TimedUpdate(_activeProfile.SoundVelocityAt(_transducerDepth), 0);
                _soundVelocity.Value = _activeProfile.MeanSoundSpeed;
            }
        }

        /// <summary>
        /// Keyed to the average source, not the transducer source, being Profile. NaN means the
        /// profile has no salinity at that depth, and fractions below 0.1 are scaled by 1000 as
        /// when loading configuration.
        /// </summary>
        private void CheckUpdateSalinityFromProfile()
        {
            if (_soundVelocitySource.Value == SourceOfSoundVelocityAtTransducerFace.Profile.ToString() && _activeProfile != null)
            {
                double salinity = _activeProfile.SalinityAt(_transducerDepth);
                if (!double.IsNaN(salinity))
                {
                    if (salinity > 0 && salinity < 0.1)
                    {
                        salinity *= 1000;
                    }
                    _salinity.Set(salinity);
                }
            }
        }

        /// <summary>
        /// Also keyed to the average source being Profile; NaN leaves the temperature unchanged.
        /// </summary>
        private void CheckUpdateTemperatureFromProfile()
        {
            if (_soundVelocitySource.Value == SourceOfSoundVelocityAtTransducerFace.Profile.ToString() && _activeProfile != null)
            {
                double temp = _activeProfile.TemperatureAt(_transducerDepth);
                if (!double.IsNaN(temp))
                {
                    _waterTemperature.Value = temp;
                }
            }
        }

        /// <summary>
        /// Returns the cached calculator for this exact start depth, building it from the current
        /// profile array on first use; the lock serialises lookup and insertion.
        /// </summary>
        private AverageSpeedFromSvpCalculator GetAveSvFromSvpCalculator(double transducerDepth)
        {
            lock (_aveSvFromSvpCalculators)
            {
                if (!_aveSvFromSvpCalculators.ContainsKey(transducerDepth))
                {
                    _aveSvFromSvpCalculators.Add(
                        transducerDepth,
                        new AverageSpeedFromSvpCalculator(
                            _soundVelocityProfile.Value,
                            transducerDepth));
                }
                return _aveSvFromSvpCalculators[transducerDepth];
            }
        }

        /// <summary>
        /// Only with corrections enabled and the average source set to Profile does this change
        /// anything. The profile's average from the surface to the largest ping range then becomes
        /// the average speed, and a result of 0 or less is ignored.
        /// </summary>
        private void CorrectSoundVelocityIfRequired()
        {
            if (!SoundVelocityCorrectionsEnabled || _soundVelocitySource != SourceOfSoundVelocityAtTransducerFace.Profile.ToString())
                return;
            double aveSv = CalculateAveSvOverDepthFromSvp(0, _maxRange);

            if (aveSv > 0)
                _soundVelocity.Value = aveSv;
        }

        /// <summary>
        /// Reports success through result and restores nothing.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        /// <summary>
        /// Reports success through result and stores nothing.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        /// <summary>
        /// The manual limits are the bounds of the average speed parameter.
        /// </summary>
        public double ManualSoundVelocityMinimum { get { return _soundVelocity.MinValue; } }
        public double ManualSoundVelocityMaximum { get { return _soundVelocity.MaxValue; } }

        #region Nested types

        /// <summary>
        /// Integrates travel time through a profile starting at a given depth, assuming speed
        /// varies linearly between points. It then answers the average speed down to a depth or
        /// over a travel time.
        /// </summary>
        private class AverageSpeedFromSvpCalculator
        {
            private readonly SortedList<double, double> _svp;
            private readonly List<double> _times;
            private readonly double _startDepth;
            private readonly bool _svpValid;

            private int NumPtsInSvp
            {
                get { return _svp.Count; }
            }

            public AverageSpeedFromSvpCalculator(double[] svp, double startDepth)
            {
                // A null, empty or odd-length array leaves _svpValid false, so both public methods
                // return 0 without touching the uninitialised collections.
                if (svp == null || svp.Length == 0 || svp.Length % 2 > 0) return;

                _startDepth = startDepth;
                _svp = new SortedList<double, double>();
                _times = new List<double>();
                _svpValid = Initialise(svp);
            }

            /// <summary>
            /// A single remaining point means constant speed. Otherwise the distance covered in the
            /// time is divided by that time.
            /// </summary>
            public double AverageSpeedOverTime(double time)
            {
                if (!_svpValid) return 0;
                if (NumPtsInSvp == 1) return Speed(0);
                return (GetDepthAtTime(time) - _startDepth)/time;
            }

            /// <summary>
            /// A single remaining point means constant speed. Otherwise the span from the start
            /// depth is divided by the travel time to the depth.
            /// </summary>
            public double AverageSpeedOverDepth(double depth)
            {
                if (!_svpValid) return 0;
                if (NumPtsInSvp == 1) return Speed(0);
                return (depth - _startDepth) / GetTimeAtDepth(depth);
            }

            /// <summary>
            /// Finds the depth reached after the given time. Beyond the last point the last speed
            /// is extrapolated; inside an interval the speed is linear in depth.
            /// </summary>
            private double GetDepthAtTime(double time)
            {
                int posInList = GetIntervalContainingValue(_times, time);
                if (time > Time(posInList))
                {
                    double t = time - Time(posInList);
                    return Depth(posInList) + Speed(posInList)*t;
                }
                // Slope of speed against depth in this interval; spdAtZ holds the value of that
                // line at depth 0.
                double c = (Speed(posInList) - Speed(posInList - 1))/(Depth(posInList) - Depth(posInList - 1));
                double spdAtZ = Speed(posInList - 1) - c * Depth(posInList - 1);
                double dt = time - Time(posInList - 1);
                // Solves the trapezoid step z = z0 + dt(v0 + spdAtZ + c·z)/2 for z, which gives
                // (z0 + dt(v0 + spdAtZ)/2) / (1 - dt·c/2).
                return (0.5 * dt * (Speed(posInList - 1) + spdAtZ) + Depth(posInList - 1)) / (1.0 - 0.5 * dt * c);
            }

            /// <summary>
            /// Time to reach the depth: the time at the interval's start plus the span divided by
            /// the mean of the start speed and the interpolated speed. In a profile trimmed to 10,
            /// 20 and 100 m at 1490, 1480 and 1490 m/s, depth 60 gives about 0.03372, an average of
            /// about 1483 m/s.
            /// </summary>
            private double GetTimeAtDepth(double depth)
            {
                int posInList = GetIntervalContainingValue(_svp.Keys, depth);
                // Beyond the last point the last speed is extrapolated.
                if (depth > Depth(posInList))
                {
                    double d = depth - Depth(posInList);
                    return Time(posInList) + d/Speed(posInList);
                }
                double spdAtZ = Interpolate(Depth(posInList - 1), Depth(posInList), Speed(posInList - 1), Speed(posInList), depth);
                double t = (depth - Depth(posInList - 1))/Avg(Speed(posInList - 1), spdAtZ);
                return Time(posInList - 1) + t;
            }

            /// <summary>
            /// Returns the first index from 1 whose value exceeds the given one, so the interval is
            /// index-1 to index; past the end it returns the last index, and for a one-element list
            /// it returns 0.
            /// </summary>
            private int GetIntervalContainingValue(IList<double> lst, double value)
            {
                for (int i = 1; i < lst.Count; i++)
                {
                    if (lst[i] > value) return i;
                }
                return lst.Count - 1;
            }

            /// <summary>
            /// Pairs are read as depth then speed; the SortedList orders them by depth, and a
            /// repeated depth keeps its first speed.
            /// </summary>
            private bool Initialise(double[] svp)
            {
                for (int i = 0; i < svp.Length / 2; i++)
                {
                    if (!_svp.ContainsKey(svp[2*i])) _svp.Add(svp[2*i], svp[2*i+1]);
                }

                // Any speed below double.Epsilon rejects the whole profile.
                if (!SvpValid()) return false;

                // Trimming to the start depth must happen before the times are accumulated, since
                // times are measured from the first remaining point.
                AdjustSvpForStartDepth();
                CalculateTimes();
                return true;
            }

            private bool SvpValid()
            {
                if (_svp.Values.Any(s => s < double.Epsilon))
                    return false;
                return true;
            }
            
            /// <summary>
            /// Makes the start depth the first point. A start below every point leaves only the
            /// last point, a start between points gets an interpolated point, and a start above the
            /// first point copies the first speed.
            /// </summary>
            private void AdjustSvpForStartDepth()
            {
                int startIndex = GetStartIndex();

                if (startIndex >= NumPtsInSvp)
                {
                    RemoveFirstNElementsFromSvp(NumPtsInSvp - 1);
                }
                else
                {
                    // A point within 0.01 m of the start is used as it is. Otherwise, with points
                    // at 0 and 20 m at 1500 and 1480 m/s and a start of 10, a point at 1490 is
                    // added.
                    if (Math.Abs(Depth(startIndex) - _startDepth) > 0.01)
                    {
                        double newSpd = 
                            startIndex == 0 ? _svp.Values[0] :
                            Interpolate(
                            Depth(startIndex - 1), Depth(startIndex),
                            Speed(startIndex - 1), Speed(startIndex), _startDepth);
                        _svp.Add(_startDepth, newSpd);
                    }
                    // The added point sorts between index-1 and index, so removing the first
                    // startIndex points leaves it first.
                    if (startIndex > 0)
                    {
                        RemoveFirstNElementsFromSvp(startIndex);
                    }
                }
            }

            private void RemoveFirstNElementsFromSvp(int n)
            {
                for (int i = 0; i < n; i++)
                    _svp.RemoveAt(0);
            }

            /// <summary>
            /// Index of the first point at or below the start depth, or the point count when every
            /// point is shallower.
            /// </summary>
            private int GetStartIndex()
            {
                int i;
                for (i = 0; i < NumPtsInSvp && Depth(i) < _startDepth; i++) ;
                return i;
            }
            
            /// <summary>
            /// Straight-line interpolation of y at x between two points.
            /// </summary>
            private static double Interpolate(double x1, double x2, double y1, double y2, double x)
            {
                return (y2 - y1) / (x2 - x1) * (x - x1) + y1;
            }

            /// <summary>
            /// Cumulative one-way travel times from the first point, using the mean speed of each
            /// interval. For 10, 20 and 100 m at 1490, 1480 and 1490 m/s the times are 0, 10/1485 ≈
            /// 0.00673 and 0.00673 + 80/1485 ≈ 0.0606.
            /// </summary>
            private void CalculateTimes()
            {
                _times.Add(0);
                for (int i = 1; i < NumPtsInSvp; i++)
                {
                    double dt = _times.Last() + (Depth(i) - Depth(i - 1))/Avg(Speed(i), Speed(i - 1));
                    _times.Add(dt);
                }
            }

            private static double Avg(double d1, double d2)
            {
                return (d1 + d2)/2;
            }

            private double Depth(int i)
            {
                return _svp.Keys[i];
            }

            private double Speed(int i)
            {
                return _svp.Values[i];
            }

            private double Time(int i)
            {
                return _times[i];
            }
        }
        #endregion
    }
}
