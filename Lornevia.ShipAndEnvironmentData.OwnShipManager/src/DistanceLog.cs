using System;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// The distance the vessel has run [nautical miles]. With the source Speed the distance is
    /// integrated from the navigation's speed over ground (through log pulses); with SensorInput
    /// it is taken from distance telegrams (a total distance), where a value that goes back or
    /// jumps is dropped. The total is kept in the configuration ("Distance") so it runs on after a
    /// restart, and the history answers GetDistanceByTime.
    /// </summary>
    public class DistanceLog : IDistanceLog, IComponentRunControl
    {
        private readonly DoubleParameter _distance = new DoubleParameter();
        private readonly StringParameter _distanceSource = new StringParameter();
        private readonly DoubleParameterValueHistory _history = new DoubleParameterValueHistory(1000);
        private readonly ILogPulseCalculator _pulseCalculator = new LogPulseCalculator();
        private IHierarchicalParameterStg _configurationStorage;
        private DistanceLogSource _source = DistanceLogSource.Speed;
        private bool _started;
        private bool _hasSample;
        private bool _hasSpeedSample;
        private double _totalDistance;

        public DistanceLog()
        {
            _pulseCalculator.PulseLogSetter = PulseLog;
        }

        /// <summary> The navigation whose speed drives the log (source Speed) </summary>
        public INavigation Navigation { get; set; }

        public IOwnshipUtility OwnshipUtility { get; set; }

        public IServiceProvider ServiceProvider { get; set; }

        public ITimeManager TimeManager { get; set; }

        public event ValueChangedHandler<double> DistanceChanged;

        public event ValueChangedHandler<DistanceLogSource> DistanceLogSouceChanged;

        public double Distance
        {
            get { return _totalDistance; }
            set { SetDistance(value, TimeManager != null ? TimeManager.GetCurrentTime() : 0); }
        }

        public DistanceLogSource DistanceLogSource
        {
            get { return _source; }
        }

        /// <summary>
        /// The distance and its source as parameters of the owner.
        /// </summary>
        public void AddParametersToProvider(Action<ParameterBase> adder)
        {
            adder(_distance.Initialize(OwnShipParam.VesselDistanceString, "Vessel distance [nm]", _totalDistance));
            adder(_distanceSource.Initialize(OwnShipParam.VesselDistanceSourceString, "Source of the vessel distance [None/Speed/SensorInput/Hardware]", _source.ToString()));
        }

        public double GetDistanceByTime(ulong time)
        {
            return _hasSample ? _history.ValueByTime(time) : _totalDistance;
        }

        /// <summary>
        /// A speed telegram value [m/s] runs the log on from the last sample; a distance telegram
        /// value is the total distance [nm].
        /// </summary>
        public void SetDistanceByTime(ITelegramValue distance)
        {
            var value = distance as ITelegramValue<double>;
            if (value == null || value.InputStatus != InputStatus.Valid)
                return;

            if (_source == DistanceLogSource.Speed)
            {
                AddSpeed(value.Value, value.Timestamp);
                return;
            }

            // The first distance received starts the log where the sensor stands.
            if (!_hasSample || _pulseCalculator.IsNewDistanceValid(value.Value))
            {
                _pulseCalculator.Reset(value.Timestamp, value.Value, _pulseCalculator.Speed);
                SetDistance(value.Value, value.Timestamp);
            }
        }

        public void LoadReplayConfiguration(IHierarchicalParameterStg stg)
        {
            if (stg == null)
                return;

            _hasSample = false;
            _hasSpeedSample = false;
            SetDistance(stg.GetValue("Distance", _totalDistance), TimeManager != null ? TimeManager.GetCurrentTime() : 0);
        }

        #region IComponentRunControl

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            _configurationStorage = stg;
            if (stg == null)
                return false;

            DistanceLogSource source;
            if (Enum.TryParse(stg.GetValue("DistanceLogSource", _source.ToString()), out source) && source != _source)
            {
                _source = source;
                _distanceSource.Set(source.ToString());
                DistanceLogSouceChanged?.Invoke(source, 0);
            }
            _totalDistance = stg.GetValue("Distance", _totalDistance);
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            ServiceProvider = integrator;
            return true;
        }

        public bool Start()
        {
            if (!_started && Navigation != null && _source == DistanceLogSource.Speed)
            {
                Navigation.SpeedChanged += NavigationSpeedChanged;
            }
            _started = true;
            return true;
        }

        public bool Stop()
        {
            if (_started && Navigation != null)
            {
                Navigation.SpeedChanged -= NavigationSpeedChanged;
            }
            _started = false;
            _configurationStorage?.SetValue("Distance", _totalDistance);
            return true;
        }

        public bool ReleaseServices()
        {
            ServiceProvider = null;
            return true;
        }

        #endregion

        private void NavigationSpeedChanged(SpeedValueWithTimeStamp speed)
        {
            AddSpeed(speed.Value, speed.TimeStamp);
        }

        /// <summary>
        /// The distance since the last speed sample is run at that sample's speed.
        /// </summary>
        private void AddSpeed(double speed, ulong time)
        {
            if (_hasSpeedSample && time > _pulseCalculator.Time)
            {
                var seconds = (time - _pulseCalculator.Time) / 1.0e7;
                _pulseCalculator.GenerateLogPulses(time, seconds, _totalDistance);
            }
            _pulseCalculator.Reset(time, _totalDistance, speed);
            _hasSpeedSample = true;
        }

        private double PulseLog(ulong time, double pulseDistance, double totalDistance)
        {
            SetDistance(totalDistance, time);
            return totalDistance;
        }

        private void SetDistance(double distance, ulong time)
        {
            _totalDistance = distance;
            if (time > 0)
            {
                _history.AddValue(distance, time);
                _hasSample = true;
            }
            _distance.Set(distance);
            DistanceChanged?.Invoke(distance, time);
        }
    }
}
