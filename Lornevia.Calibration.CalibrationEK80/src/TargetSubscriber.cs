using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// Receives a single target.
    /// </summary>
    public delegate void NewSingleTargetHandler(SingleTargetData singleTarget);

    /// <summary>
    /// The calibration's single-target source: subscribes to a channel's single-target detection at
    /// the core's processing manager, as 041's BaseRegion does, and announces each ping and each
    /// target detected in it.
    /// </summary>
    public class TargetSubscriber : IProcessedDataSubscriber
    {
        private IProcessedDataPublisher _publisher;
        private int _cookie;
        private bool _wideBand;
        private int _targetCount;

        public event NewSingleTargetHandler NewSingleTarget;
        public event EventHandler NewPingStarted;

        /// <summary>
        /// Subscribes, in place of the open subscription, to the channel's single targets: the wide
        /// band detection for an FM pulse, the narrow band one for CW.
        /// </summary>
        public void Subscribe(IProcessedDataPublisher publisher, string channelId, int pulseForm)
        {
            Close();
            _publisher = publisher;
            _wideBand = pulseForm == (int)enumPulseForm.FM;
            if (publisher != null)
                publisher.OpenSubscription((_wideBand ? EKText.TSDetectionChirpString : EKText.TSDetectionString) + "," + EKText.ChannelIDString + "=" + channelId, this, out _cookie);
        }

        public void Close()
        {
            if (_cookie != 0)
                _publisher.CloseDataSubscription(_cookie);
            _cookie = 0;
        }

        /// <summary>
        /// One ping's single targets: NewPingStarted, then NewSingleTarget for each target, with its
        /// frequency response from the wide band detection.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            if (lCookie != _cookie)
                return;
            NewPingStarted?.Invoke(this, EventArgs.Empty);
            if (_wideBand)
            {
                var ping = (StructTSDataWBT)RawSerializing.Deserialize(pBuf, typeof(StructTSDataWBT));
                foreach (StructEchoTraceWBT trace in ping.EchoTraceElement.Take(ping.NoOfEchoTraces))
                {
                    SingleTargetData target = Target(ping.Time, trace.Depth, trace.TSComp, trace.TSUncomp, trace.AlongshipAngle, trace.AthwartshipAngle, trace.sa);
                    target.FrequencyResponseAvailable = true;
                    target.FrequencyMin = trace.frequencyLimits[0];
                    target.FrequencyMax = trace.frequencyLimits[1];
                    target.CompensatedFrequencyResponse = trace.compensatedFrequencyResponse.Select(v => (double)v).ToArray();
                    target.UncompensatedFrequencyResponse = trace.uncompensatedFrequencyResponse.Select(v => (double)v).ToArray();
                    target.WithinMaxBeamCompensation = trace.withinMaxBeamCompensation;
                    NewSingleTarget?.Invoke(target);
                }
            }
            else
            {
                var ping = (StructTSData)RawSerializing.Deserialize(pBuf, typeof(StructTSData));
                foreach (StructEchoTrace trace in ping.EchoTraceElement.Take(ping.NoOfEchoTraces))
                {
                    NewSingleTarget?.Invoke(Target(ping.Time, trace.Depth, trace.TSComp, trace.TSUncomp, trace.AlongshipAngle, trace.AthwartshipAngle, trace.sa));
                }
            }
        }

        private SingleTargetData Target(ulong time, double range, double tsComp, double tsUncomp, double along, double athwart, double sa)
        {
            return new SingleTargetData { Number = ++_targetCount, RawTime = time, Range = range, TsComp = tsComp, TsUncomp = tsUncomp, Along = along, Athwart = athwart, SaValue = sa };
        }
    }
}
