using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// A transceiver of the installation dialog, installed or found by browsing, with its channels.
    /// A change of a channel's installation or transducer selection is passed on.
    /// </summary>
    public class Transceiver : ITransceiverInternal
    {
        private readonly List<Channel> _channelList = new List<Channel>();

        public event EventHandler OnInstallationChanged;
        public event EventHandler OnTransducerSelectionChanged;

        public Transceiver(ITransceiverAvailable transceiverInfo, ITransceiverManager3 transceiverManager, IOptionsManager2 optionManager,
            List<TransducerDescription> transducerList, Dictionary<string, string> transducerModelArticleNoDictionary, IFormService formService)
        {
            Type = transceiverInfo.TransceiverType;
            EthernetAddress = transceiverInfo.EthernetAddress;
            IPAddress = transceiverInfo.IPAddress;
            Version = transceiverInfo.Version;
            SoftwareVersion = transceiverInfo.SoftwareVersion;
            SerialNumber = transceiverInfo.SerialNumber;
            MarketSegment = transceiverInfo.MarketSegment;
            Status = transceiverInfo.Status;
            Licenced = transceiverInfo.Licenced;
            Available = transceiverInfo.Available;
            TransceiverSupportMux = transceiverInfo.SupportMux;
            TransceiverMuxActivated = transceiverInfo.MuxActivated;

            // The licence of the unit, when the options manager holds one, gives each channel its
            // licensed frequency range.
            IWbtConfiguration wbtConfiguration = null;
            if (optionManager != null)
            {
                optionManager.RequestWbtConfiguration(SerialNumber, out wbtConfiguration);
            }

            object channels;
            transceiverInfo.EnumChannels(out channels);
            // Channels are numbered from 1, as the licence counts them.
            int channelNr = 0;
            foreach (var channelInfo in new ComEnumUnknown(channels))
            {
                channelNr++;
                IChannelConfig licencedChannel = null;
                if (wbtConfiguration != null && channelNr <= wbtConfiguration.NoOfChannels)
                {
                    wbtConfiguration.GetChannelByIndex(channelNr, out licencedChannel);
                }
                var channel = new Channel((IChannel)channelInfo, this, licencedChannel, channelNr, transducerList);
                channel.OnInstallationChanged += Channel_OnInstallationChanged;
                channel.OnTransducerSelectionChanged += Channel_OnTransducerSelectionChanged;
                _channelList.Add(channel);
            }
        }

        public string Type { get; private set; }
        public string EthernetAddress { get; private set; }
        public string IPAddress { get; set; }
        public string Version { get; private set; }
        public string SoftwareVersion { get; set; }
        public int SerialNumber { get; private set; }
        public string MarketSegment { get; private set; }
        public string Status { get; private set; }
        public bool Licenced { get; private set; }
        public bool Available { get; private set; }
        public bool TransceiverSupportMux { get; private set; }
        public bool TransceiverMuxActivated { get; private set; }

        /// <summary>
        /// The name the configuration and the sensor port know the unit by: type and Ethernet address.
        /// </summary>
        public string Identity
        {
            get { return Type + " " + EthernetAddress; }
        }

        public List<Channel> ChannelList
        {
            get { return _channelList; }
        }

        /// <summary>
        /// The channels written to the configuration.
        /// </summary>
        public List<Channel> ChannelListForConfiguration
        {
            get { return _channelList; }
        }

        /// <summary>
        /// The number of channels with a transducer selected.
        /// </summary>
        public int TransducersSelected
        {
            get { return _channelList.Count(channel => channel.TransducerSelected); }
        }

        /// <summary>
        /// An installed transceiver takes the live state of the same unit found by browsing.
        /// </summary>
        public void Merge(Transceiver availableTransceiver)
        {
            IPAddress = availableTransceiver.IPAddress;
            Version = availableTransceiver.Version;
            SoftwareVersion = availableTransceiver.SoftwareVersion;
            Status = availableTransceiver.Status;
            Licenced = availableTransceiver.Licenced;
            Available = availableTransceiver.Available;
        }

        private void Channel_OnInstallationChanged(object sender, EventArgs e)
        {
            if (OnInstallationChanged != null)
            {
                OnInstallationChanged(sender, e);
            }
        }

        private void Channel_OnTransducerSelectionChanged(object sender, EventArgs e)
        {
            if (OnTransducerSelectionChanged != null)
            {
                OnTransducerSelectionChanged(sender, e);
            }
        }
    }
}
