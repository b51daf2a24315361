/*
 * Builds one SensorConfig for each of the five navigation sensor types and registers its
 * parameters once at construction. Initialize then refreshes all five from an
 * INavigationSensorInfo. It matches each selected source to a telegram by name, and that
 * telegram's sensor to a core sensor setting. The navigation reference kept by Initialize also
 * backs the Available…Sources methods, which read its lists live rather than the copies stored in
 * the configs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.SensorConfigInfos
{
    /// <summary>
    /// Publishes, for each navigation sensor type (position, heading, speed, vessel depth, echo
    /// depth), the selectable sources and the source, port and protocol in use. The port and
    /// protocol come from the core's sensor settings of the sensor that sends the selected telegram.
    /// </summary>
    internal class SensorConfigInfo : ParameterProviderComponent
    {
        private const string Position = "Position";
        private const string Heading = "Heading";
        private const string Speed = "Speed";
        private const string VesselDepth = "VesselDepth";
        private const string EchoDepth = "EchoDepth";

        /// <summary>
        /// Keyed by the five type constants. Fill looks entries up here, so any other type string
        /// would throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, SensorConfig> _sensorConfigs = new Dictionary<string, SensorConfig>();
        private INavigationSensorInfo _navigation;

        public SensorConfigInfo()
        {
            ComponentName = "SensorConfigInfo";
            foreach (var type in new[] { Position, Heading, Speed, VesselDepth, EchoDepth })
            {
                var sensorConfig = new SensorConfig(type);
                sensorConfig.AddParametersToProvider(Add);
                _sensorConfigs.Add(type, sensorConfig);
            }
        }

        /// <summary>
        /// Fills every sensor type from the navigation's sources and the core's sensor settings.
        /// </summary>
        public void Initialize(ITelegramUsageMap telegrams, INavigationSensorInfo navigation, IServiceProvider integrator)
        {
            // navigation must not be null, since every Fill call reads its members. A null
            // telegram map or integrator leaves nothing to match, so only the sources get filled.
            _navigation = navigation;
            var settings = integrator != null
                ? SensorSettingReader.ReadSensorSettings(integrator)
                : new List<SensorSetting>();
            var telegramList = telegrams != null ? telegrams.GetTelegrams() : new List<ITelegram>();

            Fill(Position, navigation.AvailablePositionSources, navigation.CurrentPositionSource, telegramList, settings);
            Fill(Heading, navigation.AvailableHeadingSources, navigation.CurrentHeadingSource, telegramList, settings);
            Fill(Speed, navigation.AvailableSpeedSources, navigation.CurrentSpeedSource, telegramList, settings);
            Fill(VesselDepth, navigation.AvailableVesselDepthSources, navigation.CurrentVesselDepthSource, telegramList, settings);
            Fill(EchoDepth, navigation.AvailableEchoDepthSources, navigation.CurrentEchoDepthSource, telegramList, settings);
        }

        private void Fill(string type, List<string> sources, string source, List<ITelegram> telegrams, List<SensorSetting> settings)
        {
            var sensorConfig = _sensorConfigs[type];
            // Reset runs first so that a sensor name, port and protocol from an earlier Initialize
            // do not survive when the new source matches no setting.
            sensorConfig.Reset();
            sensorConfig.AvaliableSources = sources;
            // string.Join throws ArgumentNullException on a null list, so each navigation source
            // list must be non-null.
            sensorConfig.AvailableSources = string.Join(";", sources);
            sensorConfig.Source = source;

            // The selected telegram names its sensor; "Auto" selects no single telegram.
            var telegram = telegrams.FirstOrDefault(t => t.Name == source);
            // Example: source "Gyro" finds telegram Gyro, and if its Sensor is "S1", the first
            // setting with SensorName "S1" supplies port and protocol. With no telegram or no
            // matching setting, those fields stay as Reset left them.
            var setting = telegram == null ? null : settings.FirstOrDefault(s => s.SensorName == telegram.Sensor);
            if (setting != null)
            {
                sensorConfig.SensorName = setting.SensorName;
                sensorConfig.Port = setting.PortNo;
                sensorConfig.Protocol = setting.Protocol;
            }
        }

        /// <summary>
        /// "Auto" and the position telegrams by priority, separated by ';'.
        /// </summary>
        public string AvailablePositionSources()
        {
            // Before Initialize the navigation is null, so this returns an empty string.
            return Available(_navigation?.AvailablePositionSources);
        }

        public string AvailableHeadingSources()
        {
            return Available(_navigation?.AvailableHeadingSources);
        }

        public string AvailableSpeedSources()
        {
            return Available(_navigation?.AvailableSpeedSources);
        }

        public string AvailableVesselDepthSources()
        {
            return Available(_navigation?.AvailableVesselDepthSources);
        }

        public string AvailableEchoDepthSources()
        {
            return Available(_navigation?.AvailableEchoDepthSources);
        }

        private static string Available(List<string> sources)
        {
            return sources == null ? string.Empty : string.Join(";", sources);
        }
    }
}
