// Stand-in for the native sonar core's ping mode manager (a host): the core adds, orders and configures
// the pings of its transceivers and steers their beams. This stand-in keeps the pings and the
// configurations that are set through IPingAdministration, IPingConfiguration and IPingUsage and tells
// the subscribers of the ping transmit configuration when it changes. It has no transceivers: no ping
// types, no transmit delays, a receive configuration of none until one is set, and the beam steering
// is not kept.
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The pings in their order, as the transmit configuration holds them.
    /// </summary>
    public class PingManager : CoreComponent, IPingAdministration, IPingConfiguration, IPingUsage
    {
        private readonly List<PingTxConfiguration> pings = new List<PingTxConfiguration>();
        private readonly List<IPingAdministrationServiceClient> administrationClients = new List<IPingAdministrationServiceClient>();
        private readonly List<IPingConfigurationServiceClient> configurationClients = new List<IPingConfigurationServiceClient>();
        private readonly List<IPingUsageConfigurationServiceClient> usageClients = new List<IPingUsageConfigurationServiceClient>();
        private TransceiverBasedRxConfigurations rxConfiguration;
        private PingProfilingUsageConfiguration[] profilingUsage = new PingProfilingUsageConfiguration[0];
        private double audioBearing;
        private int lastPing;

        public string SelectedPingName { get; set; }

        public string StatusText
        {
            get { return string.Empty; }
        }

        public string[] DataSet4Tracking { get; set; }

        public string[] DataSet4ObjectAlarm { get; set; }

        /// <summary>
        /// The arrays that pings were added to.
        /// </summary>
        public string[] FanNames
        {
            get { lock (pings) { return pings.Select(p => p.ParentArray).Distinct().ToArray(); } }
        }

        /// <summary>
        /// Each ping is recorded as a dataset of its name.
        /// </summary>
        public string[] DatasetNames
        {
            get { lock (pings) { return pings.Select(p => p.PingName).ToArray(); } }
        }

        public PingTxConfigurations GetPingTxConfigurations()
        {
            lock (pings)
            {
                return new PingTxConfigurations { PingTxConfiguration = pings.ToArray(), SelectedPing = SelectedPingName };
            }
        }

        public bool UpdatePingTxConfiguration(PingTxConfigurations pingTxConfigurations, string hint)
        {
            lock (pings)
            {
                pings.Clear();
                pings.AddRange(pingTxConfigurations.PingTxConfiguration);
            }
            SelectedPingName = pingTxConfigurations.SelectedPing;
            TxConfigurationUpdated(hint);
            return true;
        }

        public PingTxDelay[] GetPingTxDelays()
        {
            return new PingTxDelay[0];
        }

        public TransceiverPingInfo[] GetPingTypes()
        {
            return new TransceiverPingInfo[0];
        }

        /// <summary>
        /// The new ping is named after its array, its type and its number.
        /// </summary>
        public string AddPing(string array, string pingType)
        {
            string pingName;
            lock (pings)
            {
                pingName = array + " " + pingType + " " + ++lastPing;
                pings.Add(new PingTxConfiguration { PingName = pingName, ParentArray = array });
            }
            TxConfigurationUpdated(pingName);
            return pingName;
        }

        public bool DeletePing(string pingName)
        {
            lock (pings)
            {
                if (pings.RemoveAll(p => p.PingName == pingName) == 0)
                {
                    return false;
                }
            }
            TxConfigurationUpdated(pingName);
            return true;
        }

        /// <summary>
        /// The ping changes place with the one after it.
        /// </summary>
        public bool MovePingBack(string pingSelected)
        {
            return Move(pingSelected, 1);
        }

        /// <summary>
        /// The ping changes place with the one before it.
        /// </summary>
        public bool MovePingForward(string pingSelected)
        {
            return Move(pingSelected, -1);
        }

        public bool UpdateTransceiverBasedRxConfiguration(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint)
        {
            rxConfiguration = transceiversBasedRxConfiguration;
            return true;
        }

        /// <summary>
        /// The receive configuration set last; before that, one of no transceivers.
        /// </summary>
        public TransceiverBasedRxConfigurations GetTransceiverBasedRxConfiguration()
        {
            return rxConfiguration ?? new TransceiverBasedRxConfigurations { TransceiverBasedRxConfiguration = new TransceiverBasedRxConfiguration[0] };
        }

        /// <summary>
        /// Transceiver based once such a receive configuration is set.
        /// </summary>
        public RxConfigurationMode GetCurrentRxConfigurationMode()
        {
            return rxConfiguration == null ? RxConfigurationMode.PingBased : RxConfigurationMode.TransceiverBased;
        }

        public ConfigurationData GetFanConfiguration()
        {
            return new ConfigurationData { AudioBearing = audioBearing, Fans = new FanData[0] };
        }

        public void SetBearing(string pingName, double bearingHcs)
        {
        }

        public void SetTilt(string pingName, double tiltHcs)
        {
        }

        public void SetBearingAndTilt(string pingName, double bearingHcs, double tiltHcs)
        {
        }

        public void SetAudioBearing(double bearingHcs)
        {
            audioBearing = bearingHcs;
        }

        public void SetAudioTilt(double tiltHcs)
        {
        }

        public PingProfilingUsageConfiguration[] GetProfilingUsageConfigurations()
        {
            return profilingUsage;
        }

        public bool UpdatePingProfilingUsageConfiguration(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations)
        {
            profilingUsage = pingProfilingUsageConfigurations;
            foreach (IPingUsageConfigurationServiceClient client in Clients(usageClients))
            {
                client.NotifyPingProfilingUsageUpdated(profilingUsage);
            }
            return true;
        }

        public bool SubscribePingAdministration(IPingAdministrationServiceClient theSubscriber)
        {
            return Subscribe(administrationClients, theSubscriber);
        }

        public bool UnsubscribePingAdministration(IPingAdministrationServiceClient theSubscriber)
        {
            return Unsubscribe(administrationClients, theSubscriber);
        }

        public bool SubscribePingConfigurationChanges(IPingConfigurationServiceClient theSubscriber)
        {
            return Subscribe(configurationClients, theSubscriber);
        }

        public bool UnsubscribePingConfigurationChanges(IPingConfigurationServiceClient theSubscriber)
        {
            return Unsubscribe(configurationClients, theSubscriber);
        }

        public bool SubscribePingUsageConfiguration(IPingUsageConfigurationServiceClient theSubscriber)
        {
            return Subscribe(usageClients, theSubscriber);
        }

        public bool UnsubscribePingUsageConfiguration(IPingUsageConfigurationServiceClient theSubscriber)
        {
            return Unsubscribe(usageClients, theSubscriber);
        }

        /// <summary>
        /// Moves the ping by the offset in the order; false for an unknown ping or a move past
        /// either end.
        /// </summary>
        private bool Move(string pingName, int offset)
        {
            lock (pings)
            {
                int index = pings.FindIndex(p => p.PingName == pingName);
                if (index < 0 || index + offset < 0 || index + offset >= pings.Count)
                {
                    return false;
                }
                PingTxConfiguration ping = pings[index];
                pings.RemoveAt(index);
                pings.Insert(index + offset, ping);
            }
            TxConfigurationUpdated(pingName);
            return true;
        }

        private void TxConfigurationUpdated(string hint)
        {
            PingTxConfigurations configurations = GetPingTxConfigurations();
            foreach (IPingAdministrationServiceClient client in Clients(administrationClients))
            {
                client.NotifyPingTxConfigurationUpdated(configurations, hint);
            }
            foreach (IPingConfigurationServiceClient client in Clients(configurationClients))
            {
                client.NotifyPingTxConfigurationUpdated(configurations, hint);
            }
        }
    }
}
