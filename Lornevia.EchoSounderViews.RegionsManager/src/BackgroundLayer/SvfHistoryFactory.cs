/*
 * Keeps a rolling history of scatter-frequency responses from a processing-manager subscription
 * and publishes their running linear average in decibels. The factory builds a SvfHistory and
 * hands it out only if OpenSubscription succeeds. OpenSubscription hooks the echogram's ping event
 * and opens a subscription described by a comma-separated key=value string; the publisher then
 * calls NotifyDataChanged, which deserialises the buffer and passes it to HandleNewResponses. That
 * method appends a SvfHistorySet, adds its per-frequency means to TotalAverageSvf, evicts the
 * oldest sets while more than 100 remain or they predate the ping given to NewViewStart, and
 * raises DecimatedSvfChanged. Every 20 pings the subscription is stopped and restarted, and Close
 * unhooks the ping event and closes the subscription.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer
{
    public class SvfHistoryFactory
    {
        /// <summary>
        /// Returns null when the subscription could not be opened, so callers must check before
        /// use.
        /// </summary>
        public static SvfHistory CreateSvfHistory(IProcessedDataPublisher processingMgr, string channelId, string layerType, StructIntegrationLayer properties, IEchogramWorld2View echogram, double range, double rangeStart)
        {
            var svfHistory = new SvfHistory(processingMgr);
            if (svfHistory.OpenSubscription(channelId, layerType, properties, echogram, range, rangeStart))
                return svfHistory;
            return null;
        }
    }

    public class SvfHistory : IProcessedDataSubscriber
    {
        /// <summary>
        /// Raised after each accepted response with the averages in dB and the latest frequency
        /// limits; TotalAverageSvfDb is reused, so handlers receive the same array every time.
        /// </summary>
        public event EventHandler<DecimatedSvfChangedEventArgs> DecimatedSvfChanged;
        /// <summary>
        /// Linear sum over all sets currently held, one slot per frequency; it is divided by the
        /// set count only when converted to dB.
        /// </summary>
        public float[] TotalAverageSvf { get; private set; }
        public float[] TotalAverageSvfDb { get; private set; }

        /// <summary>
        /// Cleared by Disable; while false, incoming responses are ignored and the ping-driven
        /// restart is skipped.
        /// </summary>
        private bool _enabled = true;
        private IProcessedDataPublisher _processingMgr;
        /// <summary>
        /// Subscription handle written by the publisher; zero means not subscribed, and change and
        /// close calls do nothing while it is zero.
        /// </summary>
        private int _integrationSVfCookie;
        /// <summary>
        /// Pings counted since the last stop/start cycle.
        /// </summary>
        private int _pingCounter;
        private long _pingNumber;
        /// <summary>
        /// Sets with an older ping number are evicted on the next response; set through
        /// NewViewStart and 0 until then.
        /// </summary>
        private int _startPing;
        private IEchogramWorld2View _echogram;

        /// <summary>
        /// Oldest first, so eviction always removes index 0.
        /// </summary>
        private readonly System.Collections.Generic.List<SvfHistorySet> _svfHistorySets = new System.Collections.Generic.List<SvfHistorySet>();
        /// <summary>
        /// Reported by GetDecimatedSvfResponse: NoData after a too-short buffer, WithData after a
        /// parsed one.
        /// </summary>
        private SvfResposeStatus _svfResposeStatus;
        private float[] _lastFrequencyLimits;

        public SvfHistory(IProcessedDataPublisher processingMgr)
        {
            _processingMgr = processingMgr;
            // Fixed 100 slots, matching the 100 frequency values held by each SvfHistorySet.
            TotalAverageSvf = new float[100];
            TotalAverageSvfDb = new float[100];
            _svfResposeStatus = SvfResposeStatus.Waiting;
        }

        public bool OpenSubscription(string channelId, string layerType, StructIntegrationLayer properties, IEchogramWorld2View echogram, double range, double rangeStart)
        {
            // Already subscribed.
            if (_integrationSVfCookie > 0)
                return true;

            // Trawl can't be used for historical SvF
            if (layerType == EKText.TrawlString)
                return true;

            if (_processingMgr != null)
            {
                _echogram = echogram;
                // Each new current ping drives the periodic stop/start cycle in
                // echogram_OnNewCurrentPing.
                _echogram.OnNewCurrentPing += echogram_OnNewCurrentPing;
                var effectiveRangeStart = rangeStart;
                if (layerType == EKText.TrawlString && echogram != null)
                {
                    effectiveRangeStart += echogram.TrawlDepth;
                    layerType = EKText.SurfaceString;
                }

                // A rangeStart of -1 or lower selects the bottom layer type and anything higher
                // selects surface; the layerType argument itself is not put into the string.
                var bottomString = (rangeStart > -1) ? EKText.SurfaceString : EKText.BottomString;

                // Values use invariant culture so decimals always use a dot, e.g. a range of 12.5
                // is sent as 12.50.
                var subscriptionString = "ScatterResponses,";
                subscriptionString += EKText.ChannelIDString + "=" + channelId;
                subscriptionString += "," + EKText.StateString + "=" + EKText.StartString;
                subscriptionString += "," + EKText.LayerTypeString + "=" + bottomString;
                subscriptionString += "," + EKText.UpdateString + "=" + EKText.UpdateAccumulateString;
                subscriptionString += "," + EKText.RangeString + "=" + range.ToString("F2", CultureInfo.InvariantCulture);
                subscriptionString += "," + EKText.RangeStartString + "=" + effectiveRangeStart.ToString("F2", CultureInfo.InvariantCulture);
                subscriptionString += "," + EKText.MarginString + "=" + properties.BottomMargin.ToString("F1", CultureInfo.InvariantCulture);
                subscriptionString += "," + EKText.SvThresholdString + "=" + properties.SvThreshold.ToString("F2", CultureInfo.InvariantCulture);
                subscriptionString += "," + EKText.SvBinOverlapString + "=" + properties.SvBinOverlap.ToString("F2", CultureInfo.InvariantCulture);

                try
                {
                    // The publisher writes the handle into _integrationSVfCookie; only a
                    // COMException is treated as failure here, and other exceptions reach the
                    // caller.
                    _processingMgr.OpenSubscription(subscriptionString, this, out _integrationSVfCookie);
                    return true;
                }
                catch (COMException ex)
                {
                    MsgLog.LogMaintenanceMessage("Layer failed to subcribe on " + subscriptionString + ex);
                    return false;
                }
            }
            return false;
        }

        void echogram_OnNewCurrentPing(long pingNumber)
        {
            _pingNumber = pingNumber;
            _pingCounter++;
            // While disabled the counter keeps growing without a reset, so after re-enabling the
            // restart runs on the next ping once 20 have passed.
            if (_pingCounter >= 20 && (_enabled))
            {
                _pingCounter = 0;
                // Force the new data stream to start immediately.
                ChangeSvfWbtSubscription(EKText.StateString + "=" + EKText.StopString);
                ChangeSvfWbtSubscription(EKText.StateString + "=" + EKText.StartString);
                _pingCounter = 0;
            }
        }

        public void Close()
        {
            // The ping handler is removed before the subscription is closed, and _processingMgr is
            // cleared last because CloseSubscriptionSvfWbt still needs it.
            if (_echogram != null)
                _echogram.OnNewCurrentPing -= echogram_OnNewCurrentPing;
            _echogram = null;
            CloseSubscriptionSvfWbt();
            _processingMgr = null;
        }

        public void SetRange(double range, double rangeStart)
        {
            // Changes only range and range start on the open subscription, with two decimals as in
            // OpenSubscription; no trawl depth is added here.
            var subscriptionString = EKText.RangeString + "=" + range.ToString("F2", CultureInfo.InvariantCulture);
            subscriptionString += "," + EKText.RangeStartString + "=" + rangeStart.ToString("F2", CultureInfo.InvariantCulture);
            ChangeSvfWbtSubscription(subscriptionString);
        }

        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            // Buffers of 18 bytes or fewer count as carrying no responses; the status changes but
            // the history and the sums are left as they are.
            if (pBuf == null || pBuf.Length <= 18)
            {
                _svfResposeStatus = SvfResposeStatus.NoData;
                return;
            }

            _svfResposeStatus = SvfResposeStatus.WithData;
            // Incoming svf data from decimated channel.
            var responseData = (StructSvFrequencyResponses)RawSerializing.Deserialize(pBuf, typeof(StructSvFrequencyResponses));
            HandleNewResponses(responseData);
        }

        public void Enable()
        {
            _enabled = true;
            ChangeSvfWbtSubscription(EKText.StateString + "=" + EKText.StartString);
        }

        public void Disable()
        {
            _enabled = false;
            ChangeSvfWbtSubscription(EKText.StateString + "=" + EKText.StopString);
            _svfHistorySets.Clear();
            Array.Clear(TotalAverageSvf, 0, TotalAverageSvf.Length);
        }

        private void HandleNewResponses(StructSvFrequencyResponses responseData)
        {
            // No need to add new responses to anything if the 
            // standard decimated svf is disabled.
            if (!_enabled)
                return;


            long currentPingNumber = 0;
            // Sets are stamped with the echogram's current ping, not a ping number from the data;
            // without an echogram every set gets 0.
            if (_echogram != null)
                currentPingNumber = _echogram.CurrentPingNumber;

            var svHistorySet = new SvfHistorySet(currentPingNumber, responseData);

            // Added as the set is stored, so the running sum always equals the total of the stored
            // sets' per-frequency means.
            for (var freq = 0; freq < 100; freq++)
                TotalAverageSvf[freq] += svHistorySet.SvFrequencies[freq];

            _svfHistorySets.Add(svHistorySet);
            // Remove old data
            while (_svfHistorySets.Count > 100 ||
                   _svfHistorySets[0].PingNo < _startPing)
            {
                for (var freq = 0; freq < 100; freq++)
                    TotalAverageSvf[freq] -= _svfHistorySets[0].SvFrequencies[freq];

                _svfHistorySets.RemoveAt(0);
            }
            // Kept in a fresh two-element array so GetDecimatedSvfResponse can return the limits
            // later.
            _lastFrequencyLimits = new[] { responseData.SvFrequencyHeader.LowerFrequency, responseData.SvFrequencyHeader.UpperFrequency };
            // The set count is passed as the divisor that turns the sum into an average.
            OnDecimatedSvfChanged(TotalAverageSvf, _lastFrequencyLimits, _svfHistorySets.Count);
        }

        private void ChangeSvfWbtSubscription(string correction)
        {
            // Skipped after Close or while no subscription exists.
            if (_processingMgr == null)
                return;
            if (_integrationSVfCookie == 0)
                return;

            try
            {
                // Failures are logged and swallowed, so ping handling and range changes never
                // throw to the caller.
                _processingMgr.ChangeDataSubscription(_integrationSVfCookie, correction);
            }
            catch (Exception ex)
            {
                // This might fail sometimes. Not an issue.
                MsgLog.LogMaintenanceMessage("Scattering volume failed to update subscription: " + correction + ". " + ex.Message);
            }
        }

        private void CloseSubscriptionSvfWbt()
        {
            if (_integrationSVfCookie == 0)
                return;

            if (_processingMgr != null)
                _processingMgr.CloseDataSubscription(_integrationSVfCookie);
            // Reset so later change and close calls are skipped.
            _integrationSVfCookie = 0;
        }

        private void OnDecimatedSvfChanged(float[] svValues, float[] limits, float scale)
        {
            var handler = DecimatedSvfChanged;
            if (handler != null)
            {
                // dB values are computed only when a handler is attached: 10·log10(sum / scale),
                // e.g. a sum of 0.02 over 2 sets gives 10·log10(0.01) = -20 dB; a zero sum gives
                // negative infinity.
                for (var freq = 0; freq < 100; freq++)
                    TotalAverageSvfDb[freq] = (float)(10.0 * Math.Log10(TotalAverageSvf[freq] / scale));

                handler(this, new DecimatedSvfChangedEventArgs(TotalAverageSvfDb, limits));
            }
        }

        public void NewViewStart(int start)
        {
            // Takes effect on the next response, when older sets are evicted.
            _startPing = start;
        }

        public float[] GetZoomResponse(int startPing, int stopPing, float startRange, float stopRange)
        {
            var validResponses = 0;
            // Widens the ping window by 10 on each side with both ends excluded: for pings 100 to
            // 200 only sets with PingNo 91 to 209 count.
            var startBuffer = startPing - 10;
            var stopBuffer = stopPing + 10;
            var accum = new float[100];
            foreach (var sres in _svfHistorySets)
            {
                if (sres.PingNo <= startBuffer || sres.PingNo >= stopBuffer)
                    continue;

                for (int resp = 0; resp < sres.ValidResponses; resp++)
                {
                    // A band is kept only when UpperLimit < stopRange and LowerLimit > startRange,
                    // so bands touching either edge are skipped.
                    if (sres.DepthBandResponses[resp].UpperLimit >= stopRange || sres.DepthBandResponses[resp].LowerLimit <= startRange)
                        continue;

                    for (var freq = 0; freq < 100; freq++)
                        accum[freq] += sres.DepthBandResponses[resp].FrequencyData[freq];
                    validResponses++;
                }
            }

            // Every counted band has equal weight and the mean is converted to dB; with no
            // matching band the method returns null.
            if (validResponses > 0)
            {
                for (var freq = 0; freq < 100; freq++)
                    accum[freq] = (float)(10.0 * Math.Log10(accum[freq] / validResponses));

                return accum;
            }
            return null;
        }

        public float[] GetDecimatedSvfResponse(out float[] freqLimits, out SvfResposeStatus status)
        {
            freqLimits = null;
            // The limits are copied out once any response has arrived, even when the history is
            // disabled or empty.
            if (_lastFrequencyLimits != null)
                freqLimits = new[] { _lastFrequencyLimits[0], _lastFrequencyLimits[1] };

            if (!_enabled)
            {
                status = SvfResposeStatus.StandardDisabled;
                return null;
            }

            if (_svfHistorySets.Count == 0)
            {
                status = SvfResposeStatus.Waiting;
                return null;
            }

            // The status reflects only the last buffer, so it can read NoData while older sets are
            // still being averaged.
            status = _svfResposeStatus;
            // Overwrites the array also passed to event handlers, so an earlier returned result
            // changes too.
            for (var freq = 0; freq < 100; freq++)
                TotalAverageSvfDb[freq] = (float)(10.0 * Math.Log10(TotalAverageSvf[freq] / _svfHistorySets.Count));

            return TotalAverageSvfDb;
        }
    }
}
