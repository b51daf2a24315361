/*
 * Turns a stream of per-ping sample buffers from an IProcessedDataPublisher into one averaged dB
 * value for a depth layer, and raises SvValueUpdated after each change. OpenDataSubscriptions must
 * run first: it registers this object for a range window and stores the returned cookie, which
 * NotifyDataChanged checks on every callback. SetRange, RangeHistoryChanged and bottom depth
 * updates later move that window through ChangeDataSubscription. Each callback converts samples to
 * linear values, averages those above the bottom minus BottomMargin, and folds the result into a
 * running sum over recent pings, kept in _averageValueList so RecalculateSvValue can rebuild it.
 * CloseDataSubscriptions resets the cookie so the cycle can start again.
 */
#region Using directives

using System;
using System.Globalization;
using System.Runtime.InteropServices;

using Lornevia.CommonAndInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;


#endregion

namespace Lornevia.EchoSounderViews.RegionsManager.DepthLayer
{
    public class SvValueCalculator : IProcessedDataSubscriber
    {

        #region Fields

        /// <summary>
        /// Running sum of per-ping linear averages; with its count (_linearAverageCount) it gives
        /// Current_Sv as 10·log10(sum / count).
        /// </summary>
        private double _linearAverage = 0;
        private double _averageValue = 0;
        /// <summary>
        /// Floor used when the linear sum is not positive so Log10 gets a positive argument; for a
        /// single ping it reads -235 dB.
        /// </summary>
        private readonly double _minimumLinearValue = Math.Pow(10.0, -23.5);

        private int _linearAverageCount = 0;
        
        private string _channelId;

        private double _startRange;
        private double _range;

        /// <summary>
        /// Zero means no open subscription: OpenDataSubscriptions only subscribes while it is zero,
        /// and ChangeDataSubscription does nothing while it is zero.
        /// </summary>
        private int _subscriptionCookie = 0;
        private IProcessedDataPublisher _processingMgr;
        /// <summary>
        /// Bottom selects the bottom-following window and the depth-update handler; any other value
        /// uses the fixed window.
        /// </summary>
        private string _layerType = EKText.SurfaceString;
        private IEchogramWorld2View _echogramW2V;

        /// <summary>
        /// _averageValueList contains all Sv average values from the set start range to end range.<br/>
        /// This list is used for average calculation of a layer (for example the surface layer) when displayed ping
        /// counts are decreased in the region, and older Sv values are to be thrown out.
        /// </summary>
        private System.Collections.Generic.List<double> _averageValueList = new System.Collections.Generic.List<double>();

        /// <summary>
        /// Zero or less turns off the per-ping list, so the running sum then grows over every ping
        /// since the last restart. The previous count lets NotifyDataChanged spot jumps of more
        /// than one.
        /// </summary>
        private int _displayedPingCounts = -1;
        private int _previousDisplayedPingCounts = -1;

        public event EventHandler SvValueUpdated;

        #endregion

        #region Properties
        /// <summary>
        /// Metres cut from the current depth to give the deepest point whose samples
        /// NotifyDataChanged averages.
        /// </summary>
        public double BottomMargin
        {
            get;
            set;
        }

        public int DisplayedPingCounts
        {
            get { return _displayedPingCounts; }
            set { _displayedPingCounts = value; }
        }

        /// <summary>
        /// Last averaged value in dB; stays 0 until the first update.
        /// </summary>
        public double Current_Sv
        {
            get { return _averageValue; }
        }

        /// <summary>
        /// The setter detaches the depth handler before the change and attaches it after, so the
        /// handler is subscribed at most once and only while the layer is Bottom with a view set.
        /// </summary>
        public string LayerType
        {
            get { return _layerType; }
            set 
            {
                if(_layerType == EKText.BottomString && EchogramW2V != null)
                {
                    EchogramW2V.DepthUpdateEvent -= EchogramW2V_DepthUpdateEvent;
                }

                _layerType = value;
                
                if(_layerType == EKText.BottomString && EchogramW2V != null)
                {
                    EchogramW2V.DepthUpdateEvent += EchogramW2V_DepthUpdateEvent;
                }
            }
        }

        /// <summary>
        /// Same detach-then-attach pattern as LayerType; assigning null, as CloseDataSubscriptions
        /// does, just detaches.
        /// </summary>
        public IEchogramWorld2View EchogramW2V
        {
            get { return _echogramW2V; }
            set 
            {
                if (_layerType == EKText.BottomString && EchogramW2V != null)
                {
                    EchogramW2V.DepthUpdateEvent -= EchogramW2V_DepthUpdateEvent;
                }

                _echogramW2V = value;

                if (_layerType == EKText.BottomString && EchogramW2V != null)
                {
                    EchogramW2V.DepthUpdateEvent += EchogramW2V_DepthUpdateEvent;
                }
            }
        }

        /// <summary>
        /// Reapplies the stored range so SetRange recomputes the bottom window from the new
        /// CurrentDepth.
        /// </summary>
        private void EchogramW2V_DepthUpdateEvent(object sender, DepthUpdateEventArgs e)
        {
            if (e.Quality == 0)
            {
                // only with highest quality do we need to recalculate Sv value for the bottom. With lower quality this will be done later
                SetRange(_range, _startRange);
            }
        }
        #endregion Properties     

        #region Event callbacks

        /// <summary>
        /// Drops the 8-byte header and reads the rest as 16-bit samples in machine byte order via
        /// an unmanaged buffer; an odd trailing byte is ignored, e.g. 8 + 201 bytes gives 100
        /// samples.
        /// </summary>
        private short[] Deserialize(byte[] rawdatas)
        {
            int len = rawdatas.Length - 8; /// cut magic number, lPings + lSamples;           
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(len);

            Marshal.Copy(rawdatas, 8, unmanagedPointer, rawdatas.Length - 8);

            short[] vals = new short[len / 2];
            Marshal.Copy(unmanagedPointer, vals, 0, len / 2);

            Marshal.FreeHGlobal(unmanagedPointer);

            return vals;
        }

        /// <summary>
        /// Callbacks carrying any other cookie are ignored.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            if (lCookie == _subscriptionCookie)
            {
                try
                {
                    short[] rawdatas = Deserialize(pBuf);

                    double linearSum = 0;
                    // Same 3 m and 1 m minimums used when subscribing; sample counts below are
                    // measured from paddedStartRange.
                    double paddedRange = Math.Max(1.0, _range);
                    double paddedStartRange = Math.Max(3.0, _startRange);

                    double realEndRange = (EchogramW2V.CurrentDepth - BottomMargin);
                    int validRange = rawdatas.Length;

                    //Adjust the range calculation for LAYER_BOTTOM.
                    //The bottom can be considered as a surface with very small distance between start range and end range
                    //Calculate the distance from transducer to bottom (minus BottomMargin)at realEndRange,
                    //If realEndRange value is positive, i.e., bottom exists, 
                    //Then if its value is bigger than 3m (start range):-> validRange +1 to calculate its Sv value, otherwise remains 0.
                    if (EchogramW2V.CurrentDepth <= 0 || realEndRange < paddedStartRange)
                    {
                        // No bottom, or bottom above the window start: nothing is averaged and the
                        // ping contributes 0.
                        validRange = 0;
                    }
                    else if (realEndRange >= paddedStartRange && realEndRange <= paddedStartRange + paddedRange && EchogramW2V.SampleIntervalInMeters > 0)
                    {
                        // Bottom inside the window: count whole samples from start to bottom, e.g.
                        // start 3 m, depth 8 m, margin 0.5 m, interval 0.25 m gives (7.5 − 3) /
                        // 0.25 = 18. A bottom below the window end keeps every sample.
                        validRange = (int)((realEndRange - paddedStartRange) / EchogramW2V.SampleIntervalInMeters);
                    }

                    //create two distinct part range start to bottom and range up to end of range
                    //buffers may be missmatching (start after bottom or end before bottom ) so we have to check it
                    if (validRange > rawdatas.Length) validRange = rawdatas.Length;


                    // Each sample is scaled to dB and turned to linear 10^(dB/10), so the mean is
                    // taken over linear values.
                    for (int j = 0; j < validRange; j++)
                    {
                        double db = rawdatas[j] * EchogramConstDefines.EK2DBWCONVERSION;
                        double linear = Math.Pow(10, db/10);

                        linearSum += linear;
                    }

                    // An empty range leaves 0, which still counts as a ping below.
                    double linearAverageValue = 0.0;
                    if (validRange > 0)
                    {
                        linearAverageValue = linearSum / validRange;
                    }
                    

                    if (DisplayedPingCounts > 0)
                    {
                        // One linear average per ping; once the list reaches PingBufferLength its
                        // oldest entry is dropped, keeping it below that length.
                        _averageValueList.Add(linearAverageValue);

                        if (_averageValueList.Count >= EchogramConstDefines.PingBufferLength)
                        {
                            double val = _averageValueList[0];
                            _averageValueList.Remove(val);
                        }

                        // With D displayed pings the sum holds D+1 values; subtracting the entry
                        // at Count − D − 2 removes the oldest before the new one is added, e.g. D
                        // 4, list Count 6 gives index 0. The count drops to D so the increment
                        // below restores D+1.
                        if (_linearAverageCount == DisplayedPingCounts + 1)
                        {
                            int first = _averageValueList.Count - DisplayedPingCounts - 2;
                            if ((first < 0) || (first > _averageValueList.Count))
                            {
                                first = 0;
                            }
                            double val = _averageValueList[first];
                            _linearAverage -= val;

                            _linearAverageCount = DisplayedPingCounts;
                        }
                        else if(_linearAverageCount > DisplayedPingCounts + 1 || Math.Abs(DisplayedPingCounts - _previousDisplayedPingCounts) > 1)
                        {
                            // Pings has been added, or number of pings has been changed significantly. Recalculate from stored values
                            RecalculateSvValue();
                            // RecalculateSvValue already includes the new list entry, so returning
                            // avoids adding it twice. On the first ping the previous count is -1,
                            // so any D of 1 or more takes this path.
                            return;
                        }

                        // Recorded only after an incremental step, so a later jump is measured
                        // against the last count applied.
                        _previousDisplayedPingCounts = DisplayedPingCounts;
                    }



                    _linearAverage += linearAverageValue;
                    _linearAverageCount++;

                    // Guards Log10 against zero when every ping so far averaged nothing.
                    if (_linearAverage <= 0)
                    {
                        _linearAverage = _minimumLinearValue;
                    }

                    // Finally convert back to dB
                    _averageValue = 10 * Math.Log10(_linearAverage / _linearAverageCount);

                    OnSvValueUpdated();
                }
                catch (Exception e)
                {
                    // Any exception, from decoding or from the view, is logged and the ping
                    // produces no update.
                    MsgLog.LogExMessage("Exception receiving integration data for layer", e);
                }
            }
        }

        /// <summary>
        /// Recalculate all from stored ping values
        /// </summary>
        private void RecalculateSvValue()
        {
            // Rebuilds the sum from list indices Count−1 down to Count−D+1, skipping index 0, so
            // at most D−1 values, e.g. Count 10, D 4 sums indices 9, 8, 7. If none qualify, the
            // sum stays zeroed and Current_Sv keeps its old value with no event.
            _linearAverage = 0;
            _linearAverageCount = 0;
            for (int value = _averageValueList.Count-1; value > _averageValueList.Count - DisplayedPingCounts; value--)
            {
                if(value>0)
                {
                    _linearAverage += _averageValueList[value];
                    _linearAverageCount++;
                }
            }

            if (_linearAverageCount == 0)
                return;

            if (_linearAverage <= 0)
            {
                // Floor is scaled by the count so the average comes out at the minimum value.
                _linearAverage = _minimumLinearValue * _linearAverageCount;
            }

            // Finally convert back to dB
            _averageValue = 10 * Math.Log10(_linearAverage / _linearAverageCount);
           
            // Makes the current count the baseline for the next jump check in NotifyDataChanged.
            _previousDisplayedPingCounts = DisplayedPingCounts;
            OnSvValueUpdated();
        }

        private void OnSvValueUpdated()
        {
            if (SvValueUpdated != null)
            {
                // Raised synchronously on the thread that delivered the data.
                SvValueUpdated(this, new EventArgs());
            }
        }
        #endregion Event callbacks

        #region Public methods
        
        /// <summary>
        /// Clears the running sum and count but keeps the per-ping list; the next ping starts a
        /// fresh sum.
        /// </summary>
        internal void RestartAveraging()
        {
            _linearAverage = 0;
            _linearAverageCount = 0;
        }

        /// <summary>
        /// Stores channel and publisher even when already subscribed, but only subscribes while the
        /// cookie is zero. A returned cookie of zero or a COMException is logged and leaves it
        /// unsubscribed so a later call can retry; other exceptions propagate.
        /// </summary>
        public void OpenDataSubscriptions(string channelId, IProcessedDataPublisher processingMgr)
        {
            _channelId = channelId;
            _processingMgr = processingMgr;

            if ((_channelId != null) && (_processingMgr != null))
            {
                System.IFormatProvider culture = System.Globalization.CultureInfo.InvariantCulture;

                if (_subscriptionCookie == 0)
                {
                    // Open Sv subscription         
                    string subscription = EKText.SampledataString + ","
                                                    + EKText.ChannelIDString + "=" + _channelId + ","
                                                    + EKText.SampleDataTypeString + "=" + EKText.SvString + ",";


                    // Window starts at least 3 m down and is at least 1 m long; the range shrinks
                    // by the raised start so the far end stays put, e.g. start 1, range 10 becomes
                    // start 3, range 8, still ending at 11.
                    double paddedStartRange = Math.Max(3.0, _startRange);
                    double paddedRange = Math.Max(1.0, _range + _startRange - paddedStartRange);

                        
                    // Layer Bottom should get its rangestart below bottom + _startRange, and everything below.
                    if (LayerType == EKText.BottomString)
                    {
                        // Bottom layer starts _startRange below the current depth, e.g. depth 50
                        // m, start 0.5 m, range 10 m gives start 50.5, range 10; with no view or a
                        // shallow bottom it falls back to the adjusted range.
                        paddedStartRange = Math.Max(3.0, (EchogramW2V != null ? EchogramW2V.CurrentDepth + _startRange : _startRange));

                        if (EchogramW2V != null && EchogramW2V.CurrentDepth + _startRange > 3.0)
                        {
                            paddedRange = Math.Max(1.0, _range);
                        }
                        else
                        {
                            paddedRange = Math.Max(1.0, _range + _startRange - paddedStartRange);
                        }
                    }

                   
                    // Two decimals in the invariant culture, so the separator is a dot whatever
                    // the locale.
                    subscription += EKText.RangeString + "=" + paddedRange.ToString("F2", culture) + ",";
                    subscription += EKText.RangeStartString + "=" + paddedStartRange.ToString("F2", culture);

                    try
                    {
                        _processingMgr.OpenSubscription(subscription, this, out _subscriptionCookie);

                        if (_subscriptionCookie == 0)
                        {
                            MsgLog.LogDebugMessage("SvValueCalculator failed to subscribe to " + subscription);
                        }

                    }
                    catch (COMException)
                    {
                        MsgLog.LogMaintenanceMessage("SvValueCalculator failed to subcribe on " + subscription);
                    }

                }
            }
        }

        private void ChangeDataSubscription(string subChange)
        {
            // Does nothing until a subscription is open; publisher errors are logged as warnings
            // and not rethrown.
            if (_subscriptionCookie != 0)
            {
                if (_processingMgr != null)
                {
                    try
                    {
                        _processingMgr.ChangeDataSubscription(_subscriptionCookie, subChange);

                    }
                    catch (Exception e)
                    {
                        MsgLog.LogWarningMessage("Layer failed to change subscription for SvValue: " + subChange + ", " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Close the subscription
        /// </summary>
        internal void CloseDataSubscriptions()
        {
            if (_processingMgr != null && _subscriptionCookie != 0)
            {
               _processingMgr.CloseDataSubscription(_subscriptionCookie);
               // Resetting the cookie lets OpenDataSubscriptions subscribe again.
               _subscriptionCookie = 0;
            }
            _averageValueList.Clear();
            // Goes through the setter, so the bottom depth handler is detached. The running sum is
            // not reset here.
            EchogramW2V = null;
            _processingMgr = null;
        }

        /// <summary>
        /// Sets the range of data samples to consider to the specified value.
        /// </summary>
        internal void SetRange(double range, double rangeStart)
        {
            // Values are stored even with no open subscription, so OpenDataSubscriptions later
            // uses them; the window is computed as there but sent start first.
            _startRange = rangeStart;
            _range = range;

            double paddedStartRange = Math.Max(3.0, _startRange);
            double paddedRange = Math.Max(1.0, _range + _startRange - paddedStartRange);
                        // Layer Bottom should get its rangestart below bottom + _startRange, and everything below.
            if (LayerType == EKText.BottomString)
            {
                paddedStartRange = Math.Max(3.0, (EchogramW2V != null ? EchogramW2V.CurrentDepth + _startRange : _startRange));

                if (EchogramW2V != null && EchogramW2V.CurrentDepth + _startRange > 3.0)
                {
                    paddedRange = Math.Max(1.0, _range);
                }
                else
                {
                    paddedRange = Math.Max(1.0, _range + _startRange - paddedStartRange);
                }
            }

            string subChange = EKText.RangeStartString + "=" + paddedStartRange.ToString("F2", CultureInfo.InvariantCulture) + "," + EKText.RangeString + "=" + paddedRange.ToString("F2", CultureInfo.InvariantCulture);
            ChangeDataSubscription(subChange);
        }

        internal void RangeHistoryChanged(object sender, EventArgs e)
        {
            // Senders other than RangeHistory are ignored.
            RangeHistory history = sender as RangeHistory;
            if (history != null)
            {
                SetRange(history.Range, history.StartRange);
            }
        }
        #endregion Public methods
    }
}
