/*
 * Connects one channel of a depth layer to a processed-data publisher so that the layer's
 * integrated sA (biomass) and related statistics follow the layer's settings and range.
 * DepthLayerChannel subscribes to the parent layer's setting events and to a RangeHistory, and
 * pushes every change into an IntegrationSubscriber and the base class's SV calculator.
 * IntegrationSubscriber turns those settings into a subscription string, opens it, and then sends
 * small key=value changes while the subscription stays open. Incoming integration buffers become
 * either the latest sA or an average over the pings in view. OnStart wires the calculation manager
 * and the range history, OnStop removes the event handlers, and OnReleaseServices drops the
 * parameter holder and range history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.EchoSounderViews.RegionsManager.DepthLayer
{
    public class DepthLayerChannel : BaseRegion, IDepthLayerChannel
    {
        /// <summary>
        /// Source of the layer's range, start range and layer type, null until the RangeHistory
        /// property is assigned; OnStart only connects the integrator and calculator to it if it is
        /// already set by then.
        /// </summary>
        private RangeHistory _rangeHistory = null;
        private LayerParameterHolder _layerParameterHolder = new LayerParameterHolder();

        /// <summary>
        /// Adds handlers for six parent-layer events that OnStop removes again, and copies the
        /// current bottom margin and Sv threshold so the integrator has the layer's values before
        /// any change event arrives.
        /// </summary>
        public DepthLayerChannel(IDepthLayer parent)
        {
            InitializeParameters();
            ComponentName = "DepthLayerChannel";
            RegionType = (RegionType2)RegionTypeEnum.DepthLayerRegion;
            BiomassIntegrator = new IntegrationSubscriber();
            _layerParameterHolder.SetSelectedLayer(parent);
            DepthLayer = parent;
            DepthLayer.SvThresholdChanged += DepthLayerOnSvThresholdChanged;
            DepthLayer.BottomMarginChanged += DepthLayerOnBottomMarginChanged;
            DepthLayer.TargetsIntegrationChanged += DepthLayerOnTargetsIntegrationChanged;
            DepthLayer.SvfEnabledChanged += DepthLayerOnSvfEnabledChanged;
            CalculateNoiseSpectrum = parent.LayerProperties.NoiseSpectrumEnabled;
            DepthLayer.NoiseSpectrumEnabledChanged += DepthLayer_NoiseSpectrumEnabledChanged;
            DepthLayer.SvBinOverlapChanged += DepthLayer_SvBinOverlapChanged;

            SVValueCalculator.BottomMargin = DepthLayer.LayerProperties.BottomMargin;
            BiomassIntegrator.BottomMargin = DepthLayer.LayerProperties.BottomMargin;
            BiomassIntegrator.SvThreshold = DepthLayer.LayerProperties.SvThreshold;
        }


        /// <summary>
        /// Calls the interval handler directly with AxisChanged set, so the integrator's interval
        /// mode matches the current axis at once instead of waiting for the next NewLogInterval
        /// event.
        /// </summary>
        protected override bool OnStart()
        {
            bool retVal = base.OnStart();

            var calculationMgr = LocateService<ICalculationManager2>(); 
            if(calculationMgr != null)
            {
                calculationMgr.NewLogInterval += calculationMgr_NewLogInterval;

                calculationMgr_NewLogInterval(null, new LogIntervalEventArgs()
                    {
                        AxisChanged = true,
                        IntervalAxis = calculationMgr.IntervalAxis
                    }
                );
            }

            ((DepthLayer)DepthLayer).LoadState(this);

            if(_rangeHistory != null)
            {
                // When no subscription is open yet, the cookie is 0 and SetRange only stores the
                // values, which OpenDataSubscriptions later builds into its subscription string.
                BiomassIntegrator.SetRange(RangeHistory.Range,RangeHistory.StartRange);
                _rangeHistory.RangeHistoryChanged += BiomassIntegrator.RangeHistoryChanged;
                SVValueCalculator.SetRange(RangeHistory.Range, RangeHistory.StartRange);
                _rangeHistory.RangeHistoryChanged += SVValueCalculator.RangeHistoryChanged;
            }
            // Points the parameter holder at this channel's id once the channel has started.
            _layerParameterHolder.ChangeViewId(ChannelId);
            return retVal;
        }

        /// <summary>
        /// Removes the handlers added in the constructor and OnStart and closes the integration
        /// subscription. DepthLayer is cleared last, after its handlers are gone.
        /// </summary>
        protected override bool OnStop()
        {
            bool retVal = base.OnStop();

            var calculationMgr = LocateService<ICalculationManager2>();
            if (calculationMgr != null)
            {
                calculationMgr.NewLogInterval -= calculationMgr_NewLogInterval;
            }

            if (BiomassIntegrator != null)
            {
                BiomassIntegrator.CloseDataSubscriptions();
                if (_rangeHistory != null)
                {
                    _rangeHistory.RangeHistoryChanged -= BiomassIntegrator.RangeHistoryChanged;
                }
            }

            if (SVValueCalculator != null && _rangeHistory != null)
            {
                _rangeHistory.RangeHistoryChanged -= SVValueCalculator.RangeHistoryChanged;
            }

            if (DepthLayer != null)
            {
                DepthLayer.SvThresholdChanged -= DepthLayerOnSvThresholdChanged;
                DepthLayer.SvBinOverlapChanged -= DepthLayer_SvBinOverlapChanged;
                DepthLayer.BottomMarginChanged -= DepthLayerOnBottomMarginChanged;
                DepthLayer.TargetsIntegrationChanged -= DepthLayerOnTargetsIntegrationChanged;
                DepthLayer.SvfEnabledChanged -= DepthLayerOnSvfEnabledChanged;
                DepthLayer.NoiseSpectrumEnabledChanged -= DepthLayer_NoiseSpectrumEnabledChanged;
                DepthLayer = null;
            }
            return retVal;
        }

        /// <summary>
        /// Assigning null through the RangeHistory property, not the field, detaches this channel's
        /// handlers from the old history.
        /// </summary>
        protected override bool OnReleaseServices()
        {
            if (_layerParameterHolder != null)
            {
                ((IComponentRunControl)_layerParameterHolder).ReleaseServices();
                _layerParameterHolder = null;
            }
            RangeHistory = null;
            base.OnReleaseServices();
            return true;
        }

        /// <summary>
        /// When the axis changes, SetIntervalAxis returns 1 on entering view-size mode and -1 on
        /// leaving it, and the ping-number subscriptions follow that result. Any other log interval
        /// restarts all accumulations under a lock on echoDistribution. If that lock is not
        /// obtained within 1000 ms, the reset is skipped for that interval.
        /// </summary>
        private void calculationMgr_NewLogInterval(object sender, LogIntervalEventArgs e)
        {
            if(e.AxisChanged)
            {
                int ret = 0;
                if(BiomassIntegrator != null)
                {
                    ret = BiomassIntegrator.SetIntervalAxis(e.IntervalAxis);
                }
                if (ret == 1)
                {
                    SubscribePingNo();
                }
                else if(ret == -1)
                {
                    CloseSubscriptionPingNo();
                }
            }
            else
            {
                if (Monitor.TryEnter(echoDistribution, 1000))
                {
                    try
                    {
                        // Clears indices 0 to 200 inclusive, 201 entries, which includes slot 200
                        // that NumberOfTargets reads.
                        for (int i = 0; i <= 200; i++)
                        {
                            echoDistribution[i] = 0;
                        }
                        echoDistribution.NotifyChanged();
                        targetCount = 0;
                        BiomassIntegrator.ResetIntegration();
                        SVValueCalculator.RestartAveraging();
                        RestartSvfCalculation();
                        RestartNoiseSpectrumCalculation();
                        // Sets the interval maximum trace's comparison value back to the absolute
                        // minimum TS constant.
                        IntervalMaxTrace.TSComp = EKConst.ABS_MIN_TS;
                    }
                    finally
                    {
                        Monitor.Exit(echoDistribution);
                    }
                }
            }
        }

        /// <summary>
        /// The base class handles every cookie first. The two ping-number cookies are then also
        /// forwarded to the integrator, which uses CurrentPing as the sample key and FirstViewPing
        /// as the trim limit in view-size mode. Any exception, such as a failed cast of vPar to
        /// int, is logged at debug level and swallowed.
        /// </summary>
        public override void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            try
            {
                base.NotifyValueChanged(lCookie, vPar, dwlTime, pIUnkParam);
                if(lCookie == CpingCookie)
                {
                    if(BiomassIntegrator != null)
                    {
                        BiomassIntegrator.CurrentPing = (int)vPar;
                    }
                }
                else if (lCookie == FpingCookie)
                {
                    if(BiomassIntegrator != null)
                    {
                        BiomassIntegrator.FirstViewPing = (int)vPar;
                    }
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("BackgroundLayer: exception in NotifyValueChanged, Cookie: " + lCookie + ". " + e.Message);
            }
        }


        public override List<IParameterDN> GetDisplayParameters()
        {
            return _layerParameterHolder.GetDisplayParameters();
        }

        /// <summary>
        /// The integrator only sends a subscription change if the new margin differs from the
        /// stored one by more than 0.001.
        /// </summary>
        public override void DepthLayerOnBottomMarginChanged(object sender, BottomMarginEventArgs bottomMarginEventArgs)
        {
            SVValueCalculator.BottomMargin = bottomMarginEventArgs.BottomMargin;
            BiomassIntegrator.BottomMargin = bottomMarginEventArgs.BottomMargin;
            base.DepthLayerOnBottomMarginChanged(sender, bottomMarginEventArgs);
        }

        /// <summary>
        /// Only the integrator takes the threshold here; the base handler deals with the rest.
        /// </summary>
        protected override void DepthLayerOnSvThresholdChanged(object sender, SvThresholdEventArgs svThresholdEventArgs)
        {
            BiomassIntegrator.SvThreshold = svThresholdEventArgs.SvThreshold;
            base.DepthLayerOnSvThresholdChanged(sender, svThresholdEventArgs);
        }

        /// <summary>
        /// The setter detaches four handlers from the old history, including the integrator and
        /// calculator handlers that OnStart added, but attaches only this channel's own two
        /// handlers to the new one. Reassigning, even the same instance, therefore leaves the
        /// integrator and calculator unsubscribed until the next OnStart.
        /// </summary>
        public RangeHistory RangeHistory
        {
            get { return _rangeHistory; }
            set
            {
                if(_rangeHistory != null)
                {
                    _rangeHistory.RangeHistoryChanged -= RangeHistoryRangeHistoryChanged;
                    _rangeHistory.LayerTypeChanged -= RangeHistory_LayerTypeChanged;
                    if (BiomassIntegrator != null)
                    {
                        _rangeHistory.RangeHistoryChanged -= BiomassIntegrator.RangeHistoryChanged;
                    }
                    if (SVValueCalculator != null)
                    {
                        _rangeHistory.RangeHistoryChanged -= SVValueCalculator.RangeHistoryChanged;
                    }
                }
                _rangeHistory = value;
                if (_rangeHistory != null)
                {
                    // Here only the integrator takes the layer type; the LayerTypeChanged handler
                    // below updates both the integrator and the SV calculator.
                    LayerType = _rangeHistory.LayerType;
                    if (BiomassIntegrator != null)
                    {
                        BiomassIntegrator.LayerType = _rangeHistory.LayerType; 
                    }
                    _rangeHistory.RangeHistoryChanged += RangeHistoryRangeHistoryChanged;
                    _rangeHistory.LayerTypeChanged += RangeHistory_LayerTypeChanged;
                }
            }
        }

        private void RangeHistory_LayerTypeChanged(object sender, EventArgs e)
        {
            LayerType = RangeHistory.LayerType;
            if (BiomassIntegrator != null)
            {
                BiomassIntegrator.LayerType = _rangeHistory.LayerType;
            }
            if(SVValueCalculator != null)
            {
                SVValueCalculator.LayerType = _rangeHistory.LayerType;
            }
        }

        /// <summary>
        /// Forwards every range change to the channel's own SetRange with the history's current
        /// range and start.
        /// </summary>
        private void RangeHistoryRangeHistoryChanged(object sender, EventArgs e)
        {
            SetRange(RangeHistory.Range, RangeHistory.StartRange);
        }

        /// <summary>
        /// These range getters all read through RangeHistory, so they need it to be set or they
        /// throw a NullReferenceException.
        /// </summary>
        public Dictionary<int, double> UpperRangeHistory
        {
            get { return RangeHistory.UpperRangeHistory; }
        }

        public Dictionary<int, double> LowerRangeHistory
        {
            get { return RangeHistory.LowerRangeHistory; }
        }

        public double StartRange
        {
            get { return RangeHistory.StartRange; }
        }

        /// <summary>
        /// The bottom of the layer is start plus range, e.g. start 10 and range 20 give 30.
        /// </summary>
        public double LowerRange
        {
            get
            {
                return RangeHistory.StartRange + RangeHistory.Range;
            }
        }

        /// <summary>
        /// Handlers are stored on the integrator's event, so they fire both from incoming
        /// integration data and from UpdateBiomassValue.
        /// </summary>
        public override event EventHandler BiomassUpdated
        {
            add
            {
                BiomassIntegrator.BiomassUpdated += value;
            }
            remove
            {
                BiomassIntegrator.BiomassUpdated -= value;
            }
        }

        /// <summary>
        /// Raises the history's change event, which reaches RangeHistoryRangeHistoryChanged and any
        /// integrator or calculator handlers attached to it.
        /// </summary>
        public void RangeHistoryUpdated(bool upper)
        {
            RangeHistory.OnRangeHistoryChanged(new EventArgs());
        }

        public override double CurrentBiomass
        {
            get
            {
                return BiomassIntegrator.Current_sA;
            }
        }

        /// <summary>
        /// Slot 200 of the echo distribution holds the target count that is reported here.
        /// </summary>
        public override int NumberOfTargets
        {
            get
            {
                return echoDistribution[200];
            }
        }

        public IntegrationSubscriber BiomassIntegrator { get; private set; }

        /// <summary>
        /// FM pulses close the integration subscription, and all other pulse forms open it.
        /// OpenDataSubscriptions does nothing while a cookie is already held, so repeated calls do
        /// not open it twice.
        /// </summary>
        protected override void CreateSvfWBTSubscriptions()
        {
            base.CreateSvfWBTSubscriptions();
            if (PulseType == enumPulseForm.FM)
            {
                BiomassIntegrator.CloseDataSubscriptions();
            }
            else
            {
                BiomassIntegrator.OpenDataSubscriptions(ChannelId, ProcessingMgr);
            }
        }

        /// <summary>
        /// Overwrites the integrator's sA and raises its event before the base class handles the
        /// value.
        /// </summary>
        protected override void UpdateBiomassValue(double sA)
        {
            BiomassIntegrator.Current_sA = sA;
            BiomassIntegrator.OnBiomassUpdated();
            base.UpdateBiomassValue(sA);
        }

    }

    /// <summary>
    /// Keeps each subscription setting in a field, so the settings can be built into the opening
    /// string and, once a cookie exists, sent as single key=value changes.
    /// </summary>
    public class IntegrationSubscriber : IProcessedDataSubscriber
    {
        private double _current_sA;
        private double _lastIntDistance;
        private string _channelId;
        private double _startRange;
        private double _range;
        private double _svThreshold;
        private IProcessedDataPublisher _processingMgr;
        private int _integrationLineCookie;
        /// <summary>
        /// True while the interval axis is view size; in that mode samples are collected per ping
        /// and averaged instead of reporting only the latest value.
        /// </summary>
        private bool _viewSize;
        private double _accumulatedBiomass;
        private double _accumulatedDistance;
        private string _layerType = EKText.SurfaceString;
        private double _bottomMargin = 0.5;
        private bool _biomassOption = true;

        public event EventHandler BiomassUpdated;

        private class BiomassSample
        {
            public readonly double DeltaSa;
            public readonly double DeltaDistance;

            public BiomassSample(double dSa, double dDistance)
            {
                DeltaSa = dSa;
                DeltaDistance = dDistance;
            }
        }
        /// <summary>
        /// Samples keyed by ping number; because the dictionary is sorted, element 0 is always the
        /// oldest ping still held.
        /// </summary>
        private readonly SortedDictionary<long, BiomassSample> _integrationValues = new SortedDictionary<long, BiomassSample>();
        public IntegrationSubscriber()
        {
        }

        /// <summary>
        /// Formats with the invariant culture, so the decimal separator is always '.', e.g. start 5
        /// and range 20 become "…=5.00,…=20.00". Unlike OpenDataSubscriptions, no minimum is
        /// applied here.
        /// </summary>
        public void SetRange(double range, double rangeStart)
        {
            _startRange = rangeStart;
            _range = range;
            string subChange = EKText.RangeStartString + "=" + _startRange.ToString("F2", System.Globalization.CultureInfo.InvariantCulture)
                                    + "," + EKText.RangeString + "=" + _range.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            ChangeDataSubscription(subChange);
        }

        /// <summary>
        /// Does nothing while the cookie is 0, leaving only the stored fields updated. Publisher
        /// errors are logged as warnings and not passed to the caller.
        /// </summary>
        private void ChangeDataSubscription(string subChange)
        {
            if(_integrationLineCookie != 0 && _processingMgr != null)
            {
                try
                {
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, subChange);
                }
                catch (Exception e)
                {
                    MsgLog.LogWarningMessage("Layer failed to change subscription for integration: " + subChange + ", " + e.Message);
                }
            }
        }

        /// <summary>
        /// Ignores senders that are not a RangeHistory.
        /// </summary>
        public void RangeHistoryChanged(object sender, EventArgs e)
        {
            RangeHistory rangeHistory = sender as RangeHistory;
            if (rangeHistory != null)
            {
                SetRange(rangeHistory.Range, rangeHistory.StartRange);
            }
        }

        public void OnBiomassUpdated()
        {
            if (BiomassUpdated != null)
            {
                BiomassUpdated(this, new EventArgs());
            }
        }
        
        public int FirstViewPing { get; set; }
        public int CurrentPing { get; set; }

        /// <summary>
        /// Only buffers carrying the integration cookie are handled. In view-size mode, samples
        /// older than FirstViewPing are removed and their sA subtracted, with totals clamped at 0.
        /// The new sample is then stored under CurrentPing, and the result is the total divided by
        /// the sample count. Example: held {10:3, 11:6} with total 9, FirstViewPing 11, and ping 12
        /// brings Sa 9; ping 10 is removed, giving 6, then 9 is added, giving 15, and 15 / 2 = 7.5.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            if (lCookie == _integrationLineCookie)
            {
                try
                {
                    var integrationData = (StructIntegrationData)RawSerializing.Deserialize(pBuf, typeof(StructIntegrationData));
                    if (_viewSize)
                    {
                        if(_integrationValues.Count > 0)
                        {
                            // remove values before view
                            while(_integrationValues.Count > 0 && FirstViewPing > _integrationValues.Keys.ElementAt(0))
                            {
                                var first = _integrationValues.ElementAt(0);
                                _accumulatedBiomass -= first.Value.DeltaSa;
                                if(_accumulatedBiomass < 0)
                                {
                                    _accumulatedBiomass = 0;
                                }
                                _accumulatedDistance -= first.Value.DeltaDistance;
                                if(_accumulatedDistance < 0)
                                {
                                    _accumulatedDistance = 0;
                                }
                                _integrationValues.Remove(first.Key);
                            }
                        }
                        // Indexer assignment, so a sample arriving for a ping number that is
                        // already held replaces that entry.
                        _integrationValues[CurrentPing] = 
                            new BiomassSample(integrationData.Sa, integrationData.Distance);
                        _accumulatedBiomass += integrationData.Sa;
                        _accumulatedDistance += integrationData.Distance;

                        var valueCount = _integrationValues.Count;
                        if (valueCount > 0)
                        {
                            _current_sA = _accumulatedBiomass/valueCount;
                        }
                    }
                    else
                    {
                        _current_sA = integrationData.Sa;
                        _lastIntDistance = integrationData.Distance;
                    }
                    OnBiomassUpdated();
                }
                catch (Exception e)
                {
                    MsgLog.LogExMessage("Exception receiving integration data for layer", e);
                }
            }
        }


        /// <summary>
        /// Builds a comma-separated key=value subscription string. Range is raised to at least 1
        /// and start to at least 3, except for bottom layers, whose start is sent unchanged.
        /// Example: a surface layer with range 0.5 and start 1 sends 1.00 and 3.00, while a bottom
        /// layer with start 1 sends 1.00. The margin is formatted with one decimal and the other
        /// values with two, and the update mode comes from _viewSize.
        /// </summary>
        internal void OpenDataSubscriptions(string channelId, IProcessedDataPublisher processingMgr)
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            _channelId = channelId;
            _processingMgr = processingMgr;
            if (_channelId != null && _processingMgr != null)
            {
                lock (_channelId)
                {
                    // To avoid opening it twice
                    if (_integrationLineCookie == 0 && _biomassOption)
                    {
                        string subscription = EKText.IntegrationString + ",";
                        subscription += EKText.ChannelIDString + "=" + _channelId + ",";
                        var bottomMargin = _bottomMargin.ToString("F1", culture);
                        subscription += EKText.MarginString + "=" + bottomMargin + ",";
                        var range = Math.Max(1, _range);
                        var startRange = Math.Max(3, _startRange);
                        if (_layerType == EKText.BottomString)
                        {
                            startRange = _startRange;
                        }
                        var updateString = EKText.UpdatePingString;
                        if(_viewSize)
                        {
                            updateString = EKText.UpdateLastPingString;
                        }
                        subscription += EKText.RangeString + "=" + range.ToString("F2", culture) + ",";
                        subscription += EKText.LayerTypeString + "=" + _layerType + ","+ EKText.RangeStartString + "=" + startRange.ToString("F2", culture) + ",";
                        subscription += EKText.SvThresholdString + "=" + _svThreshold.ToString("F2", culture) + "," 
                            + EKText.UpdateString + "=" + updateString + ","
                            + EKText.StateString + "=" + EKText.StartString;
                        try
                        {
                            processingMgr.OpenSubscription(subscription, this, out _integrationLineCookie);
                            // A cookie still 0 after the call, or a COMException, only gets
                            // logged, so a later call will try to open the subscription again.
                            if (_integrationLineCookie == 0)
                            {
                                MsgLog.LogDebugMessage("EchogramView failed to subscribe to " + subscription);
                            }
                        }
                        catch (COMException)
                        {
                            MsgLog.LogMaintenanceMessage("EchogramView failed to subcribe on " + subscription);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resetting the cookie to 0 lets a later OpenDataSubscriptions open a new subscription and
        /// turns ChangeDataSubscription into a no-op until then.
        /// </summary>
        internal void CloseDataSubscriptions()
        {
            if(_processingMgr != null && _integrationLineCookie != 0)
            {
                _processingMgr.CloseDataSubscription(_integrationLineCookie);
                _integrationLineCookie = 0;
            }
        }

        /// <summary>
        /// Sends stop and then start, in that order, to restart the publisher's integration on the
        /// same subscription; failures are logged and swallowed.
        /// </summary>
        internal void ResetIntegration()
        {
            if (_processingMgr != null && _integrationLineCookie != 0)
            {
                try
                {
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, EKText.StateString + "=" + EKText.StopString);
                    _processingMgr.ChangeDataSubscription(_integrationLineCookie, EKText.StateString + "=" + EKText.StartString);
                }
                catch (Exception e)
                {
                    MsgLog.LogExMessage("Exception on Reset integration data for layer", e);
                }
            }
        }

        /// <summary>
        /// Returns 1 on entering view-size mode, -1 on leaving it and 0 when the mode is unchanged.
        /// Entering switches updates to last-ping and zeroes the running totals, while leaving
        /// switches back to per-ping updates and clears the stored samples.
        /// </summary>
        internal int SetIntervalAxis(int newInterval)
        {
            if(newInterval == (int)AxisIntervalType.ViewSize)
            {
                if(_viewSize)
                {
                    return 0;
                }
                ChangeDataSubscription(EKText.UpdateString + "=" + EKText.UpdateLastPingString);
                _accumulatedBiomass = 0;
                _accumulatedDistance = 0;
                _viewSize = true;
                return 1;                
            }
            if (_viewSize)
            {
                ChangeDataSubscription(EKText.UpdateString + "=" + EKText.UpdatePingString);
                _integrationValues.Clear();
                _viewSize = false;
                return -1;
            }
            return 0;
        }
        
        /// <summary>
        /// The 0.001 tolerance avoids resending near-identical values, e.g. changing 0.5 to 0.5005
        /// sends nothing.
        /// </summary>
        public double BottomMargin 
        {
            get
            {
                return _bottomMargin;
            }
            set
            {
                if(Math.Abs(_bottomMargin - value) > 0.001)
                {
                    _bottomMargin = value;
                    string subChange = EKText.MarginString + "=" + _bottomMargin.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
                    ChangeDataSubscription(subChange);
                }
            }
        }

        public double SvThreshold
        {
            get
            {
                return _svThreshold;
            }
            set
            {
                if(Math.Abs(_svThreshold - value) > 0.001)
                {
                    _svThreshold = value;
                    string subChange = EKText.SvThresholdString + "=" + _svThreshold.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
                    ChangeDataSubscription(subChange);
                }
            }
        }

        /// <summary>
        /// Also written directly by DepthLayerChannel.UpdateBiomassValue, and overwritten again by
        /// the next integration buffer.
        /// </summary>
        public double Current_sA 
        {
            get
            {
                return _current_sA;
            }
            set
            {
                _current_sA = value;
            }
        }

        /// <summary>
        /// Write-only, and sends a change on every assignment without comparing it to the old
        /// value.
        /// </summary>
        public string LayerType
        {
            set
            {
                _layerType = value;
                ChangeDataSubscription(EKText.LayerTypeString + "=" + _layerType);
            }
        }
    }
}
