/*
 * Drives the bottom-depth telegram outputs from a ping collector that it owns between StartOutput
 * and StopOutput. StartOutput creates the collector and hooks its ChannelsReady and PingFinished
 * events. ChannelsReady opens the subscriptions of every fed destination and has the channels read
 * their parameters. Each finished ping goes to the fed destinations; a destination for which
 * sending reports true is stopped, and the collector's ping data is then cleared. Three flags
 * (operation started, channels ready, recording) decide whether a destination added later, or
 * recording started later, is subscribed at once.
 */
namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
    using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

    /// <summary>
    /// Collects the bottom depth of the selected channels ping by ping and hands each finished
    /// ping to the depth telegram outputs (EnumDepthTelegramType). Port destinations get every
    /// ping; file destinations only while recording.
    /// </summary>
    public class DepthCollector : BaseCollector
    {
        /// <summary>
        /// Null until StartOutput and again after StopOutput; destinations made in between get null
        /// here, and StartOutput then hands them the collector.
        /// </summary>
        private PingCollector _pingCollector;
        /// <summary>
        /// Set only by the collector's ChannelsReady event and cleared by StopOutput; this class
        /// opens subscriptions only while it is true.
        /// </summary>
        private bool _channelsReady;
        private bool _operationStarted;
        private bool _recordingStarted;

        public DepthCollector()
        {
            DataTypeName = "DepthOutput";
            Name = DataTypeName;
            EnumType = typeof(EnumDepthTelegramType);
        }

        /// <summary>
        /// Hymas, LorneviaBinary and PSIMDHB (depth with biomass) have their own makers; the other
        /// telegram types are made by DepthOutput. An unknown type string gives null.
        /// </summary>
        public override IBaseOutput CreateNewOutputDestination(string outputTypeString)
        {
            EnumDepthTelegramType telegramType;
            // This TryParse is case-sensitive, so "hymas" fails and gives null.
            if (!Enum.TryParse(outputTypeString, out telegramType))
            {
                return null;
            }

            IBaseOutput dataOutput;
            switch (telegramType)
            {
                case EnumDepthTelegramType.Hymas:
                    dataOutput = new HymasOutput();
                    break;
                case EnumDepthTelegramType.LorneviaBinary:
                    dataOutput = new LorneviaBinaryOutput();
                    break;
                case EnumDepthTelegramType.PSIMDHB:
                    dataOutput = new BiomassOutput();
                    break;
                default:
                    dataOutput = new DepthOutput();
                    break;
            }

            ((IDataOutputMaker)dataOutput).PingCollector = _pingCollector;
            SetOutputTypeName(dataOutput, outputTypeString);
            return dataOutput;
        }

        /// <summary>
        /// A destination added while the channels are known is subscribed at once.
        /// </summary>
        public override bool AddOutputDestination(IBaseOutput outputDestination)
        {
            if (outputDestination == null) return false;
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);

            var success = base.AddOutputDestination(outputDestination);
            // If any condition is missing, the destination waits for ChannelsReady or
            // StartRecording to open it; for example, a file destination added while not recording
            // stays closed.
            if (success && _operationStarted && _channelsReady && IsFed(outputDestination))
            {
                outputDestination.OpenSubscriptions();
                // Run again so the channels the new destination subscribed read their parameters.
                InitializeChannelParameters();
            }
            return success;
        }

        public override void StopOutputDestination(IBaseOutput outputDestination)
        {
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            if (outputDestination != null)
            {
                outputDestination.CloseSubscriptions();
            }
            base.StopOutputDestination(outputDestination);
        }

        public override void StartRecording()
        {
            _recordingStarted = true;
            // If the channels are not ready yet, ChannelsReady opens the destinations later, and
            // recording is already marked by then.
            if (_channelsReady)
            {
                // With recording set, every destination counts as fed, so file destinations open
                // here too.
                OpenSubscriptions();
            }
            base.StartRecording();
        }

        public override void StopRecording()
        {
            _recordingStarted = false;
            // Only file destinations close; ports stay subscribed, as IsFed gives for them without
            // recording.
            foreach (IBaseOutput dest in ListOfOutputDestinations)
            {
                if (dest.BaseOutputConfiguration.OutputDestination == EnumOutputDestination.File)
                {
                    dest.CloseSubscriptions();
                }
            }
            base.StopRecording();
        }

        /// <summary>
        /// Creates the ping collector once and hands it to the destinations made before it.
        /// </summary>
        public override void StartOutput()
        {
            _operationStarted = true;
            // A second call before StopOutput only sets the flag and returns, so base.StartOutput
            // runs once per collector.
            if (_pingCollector != null) return;

            _pingCollector = new PingCollector(ServiceLocator);
            _pingCollector.PingFinished += PingCollectorOnPingFinished;
            _pingCollector.ChannelsReady += PingCollectorOnChannelsReady;
            foreach (IBaseOutput dest in ListOfOutputDestinations)
            {
                if (dest is IDataOutputMaker dom)
                {
                    dom.PingCollector = _pingCollector;
                }
            }
            base.StartOutput();
        }

        public override void StopOutput()
        {
            // Cleared first, so no destination is subscribed at once until a new collector reports
            // its channels.
            _channelsReady = false;
            if (_pingCollector != null)
            {
                _pingCollector.PingFinished -= PingCollectorOnPingFinished;
                _pingCollector.ChannelsReady -= PingCollectorOnChannelsReady;
                foreach (IBaseOutput dest in ListOfOutputDestinations)
                {
                    // Every destination closes, port and file alike, before the collector's
                    // parameters are terminated.
                    dest.CloseSubscriptions();
                }
                _pingCollector.TerminateParameters();
            }
            // The next StartOutput then creates a new collector.
            _pingCollector = null;
            _operationStarted = false;
            base.StopOutput();
        }

        private bool IsFed(IBaseOutput dest)
        {
            // For example, a file destination is fed only while recording, and a port destination
            // always is.
            return _recordingStarted || dest.BaseOutputConfiguration.OutputDestination == EnumOutputDestination.Port;
        }

        private void PingCollectorOnChannelsReady(object sender, EventArgs eventArgs)
        {
            _channelsReady = true;
            OpenSubscriptions();
        }

        private void OpenSubscriptions()
        {
            foreach (IBaseOutput dest in ListOfOutputDestinations)
            {
                if (IsFed(dest))
                {
                    dest.OpenSubscriptions();
                }
            }
            InitializeChannelParameters();
        }

        /// <summary>
        /// The depth telegrams need no view: the parameters of the channels the destinations
        /// subscribed are read at once (a channel reads them only once).
        /// </summary>
        private void InitializeChannelParameters()
        {
            // Every channel of the collector is marked view-ready and asked to read, not only the
            // newly subscribed ones.
            foreach (ChannelCollector channelCollector in _pingCollector.ChannelCollectorList)
            {
                channelCollector.ViewParametersReady = true;
                channelCollector.InitializeParameters();
            }
        }

        private void PingCollectorOnPingFinished(object sender, EventArgs eventArgs)
        {
            var failedDest = false;
            try
            {
                var pingTimeList = new List<ulong>();
                // Loops over a copy, so changes to the list made while stopping a destination do
                // not break the enumeration.
                foreach (IBaseOutput outputDest in ListOfOutputDestinations.ToArray())
                {
                    if (IsFed(outputDest))
                    {
                        // A true return stops that destination; failedDest and pingTimeList gather
                        // what the collector reports while sending.
                        if (_pingCollector.SendPingInfoToOutput(outputDest, ref failedDest, ref pingTimeList))
                        {
                            StopOutputDestination(outputDest);
                        }
                    }
                }
                // All ping data is cleared only when no destination failed; the ping times listed
                // while sending are cleared in either case.
                if (!failedDest)
                {
                    _pingCollector.ClearAllPingInfo();
                }
                _pingCollector.ClearPinfInfoFromList(pingTimeList);
            }
            catch (Exception exc)
            {
                // On any error the failure is reported and all ping data is dropped, so the next
                // ping starts empty.
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, exc);
                _pingCollector.ClearAllPingInfo();
            }
        }
    }
}
