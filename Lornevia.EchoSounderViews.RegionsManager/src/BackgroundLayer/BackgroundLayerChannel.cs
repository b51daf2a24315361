/*
 * Implements a background region for one echogram channel. It stores the single-target detections
 * received for each ping and keeps a target-strength histogram of the targets inside the region's
 * depth window, counted from a chosen first ping onward. OnStart subscribes to ping numbers from
 * the echogram, and NotifyValueChanged routes them to an integration client. The client's
 * calculation-start events then either trim the histogram incrementally or rebuild it. The target
 * list, its scan index and the histogram are shared between these paths and guarded by locking the
 * list.
 */
using System.Reflection;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.EchoSounderViews.RegionsManager.IntegrationControl;

using DisplayParameter = Lornevia.CommonAndInterfaces.InteropInterfaces.IParameterDN;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
namespace Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer
{
    using System;
    using System.Collections.Generic;

    public class BackgroundLayerChannel : BaseRegion, IBackgroundLayerChannel
    {
        /// <summary>
        /// Holds detections in arrival order, each stamped with the ping current when it arrived.
        /// It is also the lock object guarding itself, _targetListIndex and the histogram.
        /// </summary>
        readonly List<SingleTarget> _targetList = new List<SingleTarget>();
        private readonly IntegrationControlClient _integrationClient;
        /// <summary>
        /// First ping of the interval the histogram currently covers; ReduceDistribution compares
        /// new starts against it.
        /// </summary>
        private int _firstPing;
        /// <summary>
        /// Position in _targetList of the first target still inside the histogram interval. It is
        /// shifted down whenever the oldest targets are trimmed, so it keeps pointing at the same
        /// element. It can go negative, which ReduceDistribution clamps to 0.
        /// </summary>
        private int _targetListIndex;
        private IDepthLayer _depthLayer;
        private readonly DoubleParameter _viewRatio = new DoubleParameter();
        private int _displayedPingCounts;
        private LayerParameterHolder _layerParameterHolder = new LayerParameterHolder();

        public BackgroundLayerChannel()
        {
            InitializeParameters();
            ComponentName = "BackgroundLayer";
            _integrationClient = new IntegrationControlClient();

            ParameterAcquisition += BackgroundLayerParameterAcquisition;
            ParameterChanging += BackgroundLayer_ParameterChanging;

            RegionType = RegionType2.Background;
            CalculateNoiseSpectrum = false;
        }

        /// <summary>
        /// A change of depth window invalidates every bin, so the histogram is rebuilt from the
        /// current first ping.
        /// </summary>
        void BackgroundLayerChannel_RangeHistoryChanged(object sender, EventArgs e)
        {
            RefreshDistribution(_firstPing);
        }

        /// <summary>
        /// Answers a TargetData query with the live target list itself, not a copy; any other name
        /// gets result 0.
        /// </summary>
        private void BackgroundLayerParameterAcquisition(object sender, ParameterAcquisitionEventArgs args)
        {
            if (args.Name == CommonAndInterfaces.Interop.ParameterText.RegionManager.TargetData)
            {
                args.Value = _targetList;
                args.Result = 3;
            }
            else
            {
                args.Result = 0;
            }
        }

        /// <summary>
        /// EnableTSDetectionChirp gets result 3 without its value being stored here, and a
        /// layer-type change is applied to LayerType; other names are not touched.
        /// </summary>
        private void BackgroundLayer_ParameterChanging(object sender, ParameterChangingEventArgs args)
        {
            if (args.Name == "EnableTSDetectionChirp")
            {
                args.Result = 3;
            }
            else if (args.Name == CommonAndInterfaces.Interop.EKDefinitions.EKText.LayerTypeString)
            {
                LayerType = (string)args.Value;
                args.Result = 3;
            }
        }

        /// <summary>
        /// Lower-limit changes are copied into MinTsValue only when _fishery is set and are
        /// otherwise dropped. Every other parameter goes to InternalParameterChanged.
        /// </summary>
        private void ViewLayer_ParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            if (args.Name == lowerLimit.Name)
            {
                if (_fishery)
                    MinTsValue = lowerLimit;
            }
            else
            {
                InternalParameterChanged(args.Name, args.Value);
            }
        }

        /// <summary>
        /// BackgroundDepthLayer finds this channel by its World2View. That value is set, and the
        /// integration client told of the echogram, only when the provider also implements
        /// IEchogramView.
        /// </summary>
        public void AddEchogram(IParameterProviderDN echogram)
        {
            Echogram = echogram;
            SubscribePingNo();

            var echogramView = Echogram as IEchogramView;
            if (echogramView != null)
            {
                EchogramW2V = echogramView.World2View;
                _integrationClient?.AddEchogram(EchogramW2V);
            }
        }

        public float[] GetZoomResponse(int startPing, int stopPing, float startRange, float stopRange)
        {
            return SvfHistory?.GetZoomResponse(startPing, stopPing, startRange, stopRange);
        }

        /// <summary>
        /// The out values are preset so they stay defined when no Svf history exists, in which case
        /// the method returns null.
        /// </summary>
        public float[] GetDecimatedSvfResponse(out float[] freqLimits, out SvfResposeStatus status)
        {
            freqLimits = null;
            status = SvfResposeStatus.Ok;
            return SvfHistory?.GetDecimatedSvfResponse(out freqLimits, out status);
        }

        public int DisplayedPingCounts
        {
            get
            {
                return _displayedPingCounts;
            }
            // Also forwarded to SVValueCalculator so its calculations follow the number of pings
            // on display.
            set
            {
                _displayedPingCounts = value;
                SVValueCalculator.DisplayedPingCounts = _displayedPingCounts;
            }
        }

        /// <summary>
        /// Appends one SingleTarget per echo trace, stamped with the ping time and CurrentPing.
        /// When bWbt is set, each element is first copied field by field into a StructEchoTrace. A
        /// zero count adds nothing and skips the [0] access below.
        /// </summary>
        protected override void UpdateTargetList(StructTSData sts, bool bWbt)
        {
            int count = sts.NoOfEchoTraces;
            if (count > 0)
            {
                lock (_targetList)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (bWbt)
                        {
                            var echoTrace = new StructEchoTrace
                            {
                                Depth = sts.EchoTraceElement[i].Depth,
                                TSComp = sts.EchoTraceElement[i].TSComp,
                                TSUncomp = sts.EchoTraceElement[i].TSUncomp,
                                AlongshipAngle = sts.EchoTraceElement[i].AlongshipAngle,
                                AthwartshipAngle = sts.EchoTraceElement[i].AthwartshipAngle,
                                sa = sts.EchoTraceElement[i].sa
                            };
                            _targetList.Add(new SingleTarget(sts.Time, CurrentPing, echoTrace));
                        }
                        else
                        {
                            _targetList.Add(new SingleTarget(sts.Time, CurrentPing, sts.EchoTraceElement[i]));
                        }
                    }

                    // Trimming runs in batches. It starts only once the oldest target is more than
                    // 3600 pings behind, then removes entries down to 3000 behind. With
                    // CurrentPing 5000 it begins when the head is below ping 1400 and stops at
                    // ping 2000.
                    if (_targetList[0].Ping < CurrentPing - 60 * 60)  //Max one hour
                    {
                        while (_targetList[0].Ping < CurrentPing - 50 * 60)  //keeping the last 50 minutes of data
                        {
                            _targetList.RemoveAt(0);
                            _targetListIndex--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same append and trimming as the other overload, for wideband data, whose elements are
        /// always converted to StructEchoTrace.
        /// </summary>
        protected override void UpdateTargetList(StructTSDataWBT sts)
        {
            int count = sts.NoOfEchoTraces;
            if (count > 0)
            {
                lock (_targetList)
                {
                    for (int i = 0; i < count; i++)
                    {
                        var echoTrace = new StructEchoTrace
                        {
                            Depth = sts.EchoTraceElement[i].Depth,
                            TSComp = sts.EchoTraceElement[i].TSComp,
                            TSUncomp = sts.EchoTraceElement[i].TSUncomp,
                            AlongshipAngle = sts.EchoTraceElement[i].AlongshipAngle,
                            AthwartshipAngle = sts.EchoTraceElement[i].AthwartshipAngle,
                            sa = sts.EchoTraceElement[i].sa
                        };
                        _targetList.Add(new SingleTarget(sts.Time, CurrentPing, echoTrace));
                    }

                    if (_targetList[0].Ping < CurrentPing - 60 * 60)  //Max one hour
                    {
                        while (_targetList[0].Ping < CurrentPing - 50 * 60)  //keeping the last 50 minutes of data
                        {
                            _targetList.RemoveAt(0);
                            _targetListIndex--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Slot 200 of echoDistribution holds the count of in-window targets in the histogram
        /// interval, including those whose TS falls outside the 200 bins.
        /// </summary>
        public override int NumberOfTargets
        {
            get { return echoDistribution[200]; }
        }

        public override IDepthLayer DepthLayer
        {
            get
            {
                return _depthLayer;
            }

            // The value must not be null, since its bottom margin is read at once. The parameter
            // holder and SVValueCalculator both pick up the new layer.
            set
            {
                _depthLayer = value;
                _layerParameterHolder.SetSelectedLayer(_depthLayer);
                SVValueCalculator.BottomMargin = _depthLayer.LayerProperties.BottomMargin;
            }
        }

        public override List<DisplayParameter> GetDisplayParameters()
        {
            return _layerParameterHolder.GetDisplayParameters();
        }

        /// <summary>
        /// Integration uses a shared IntegrationControl when one exists; otherwise the client
        /// acquires its own services from Integrator. Either way, this channel then listens for new
        /// calculation and view starts.
        /// </summary>
        protected override bool OnAcquireServices()
        {
            DebugEntering(MethodInfo.GetCurrentMethod().Name);

            base.OnAcquireServices();

            ParameterChanged += ViewLayer_ParameterChanged;
            RangeHistoryChanged += BackgroundLayerChannel_RangeHistoryChanged;

            if (_integrationClient != null)
            {

                if (IntegrationControl != null)
                {
                    _integrationClient.SetControl(IntegrationControl);
                }
                else
                {
                    _integrationClient.AcquireServices(Integrator);
                }

                _integrationClient.NewCalculateStart += IntegrationClientNewCalculateStart;
                _integrationClient.NewViewStart += IntegrationClient_NewViewStart;
            }

            DebugLeaving(MethodInfo.GetCurrentMethod().Name);
            return true;
        }

        protected override bool OnStart()
        {
            DebugEntering(MethodInfo.GetCurrentMethod().Name);

            base.OnStart();
            // A cookie of 0 means not yet subscribed, so a restart does not subscribe twice. Each
            // successful subscription returns the current value, which is fed straight into
            // NotifyValueChanged so the ping numbers are known before the first notification
            // arrives.
            if (Echogram != null)
            {
                int result = -20;
                object vParVal;

                if (CpingCookie == 0)
                {
                    Echogram.SubscribeEx1_r(CommonAndInterfaces.Interop.ParameterText.Echogram.CurrentPingNumberString, this, out CpingCookie, out vParVal, out result);
                    if (result >= 0)
                    {
                        NotifyValueChanged(CpingCookie, vParVal, 0, null);
                    }
                }

                if (FpingCookie == 0)
                {
                    Echogram.SubscribeEx1_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.FirstPingInViewString, this, out FpingCookie, out vParVal, out result);
                    if (result >= 0)
                    {
                        NotifyValueChanged(FpingCookie, vParVal, 0, null);
                    }
                }
            }

            _layerParameterHolder.SetSelectedLayer(DepthLayer);
            _layerParameterHolder.ChangeViewId(ChannelId);

            // The Svf history switch exists only on fishery channels; its change handler creates
            // and enables the history.
            if (_fishery)
            {
                Add(SvfHistoryEnabled.Initialize("SvfHistoryEnabled", "Build Svf History", 1, 0, 1, 0));
                SvfHistoryEnabled.ParameterValueChanged += SvfHistoryEnabled_ParameterValueChanged;
            }

            DebugLeaving(MethodInfo.GetCurrentMethod().Name);
            return true;
        }

        protected override bool OnStop()
        {
            DebugEntering(MethodInfo.GetCurrentMethod().Name);

            base.OnStop();

            DebugLeaving(MethodInfo.GetCurrentMethod().Name);
            return true;
        }

        /// <summary>
        /// Integration events are detached after the client is released. Local targets and the
        /// parameter holder are then discarded before the base region releases its own services.
        /// </summary>
        protected override bool OnReleaseServices()
        {
            DebugEntering(MethodInfo.GetCurrentMethod().Name);

            ParameterChanged -= ViewLayer_ParameterChanged;
            if (_integrationClient != null)
            {
                _integrationClient.ReleaseServices();
                _integrationClient.NewCalculateStart -= IntegrationClientNewCalculateStart;
                _integrationClient.NewViewStart -= IntegrationClient_NewViewStart;
            }

            // Cleanup local
            _targetList.Clear();
            if (_layerParameterHolder != null)
            {
                ((IComponentRunControl)_layerParameterHolder).ReleaseServices();
                _layerParameterHolder = null;
            }
            _depthLayer = null;

            base.OnReleaseServices();

            DebugLeaving(MethodInfo.GetCurrentMethod().Name);
            return true;
        }

        private void InitializeParameters()
        {
            base.InitializeParameters();
            Add(_viewRatio.Initialize("ViewRatio", "Portion of display used in histogram", 0.25, 0.1, 2, 1));
        }

        /// <summary>
        /// A value of 1 enables Svf history. The history is created on first use, only for
        /// broadband pulses on fishery channels, and creating it needs DepthLayer to be set. Any
        /// other value disables an existing history.
        /// </summary>
        private void SvfHistoryEnabled_ParameterValueChanged(IntParameter sender, ParameterValueChangedEventArgs<int> args)
        {
            if (1 == args.Value)
            {
                if ((enumPulseForm.PulseFormBB == PulseType) && _fishery)
                {
                    if (SvfHistory == null)
                    {
                        SvfHistory = SvfHistoryFactory.CreateSvfHistory(ProcessingMgr, ChannelId, LayerType, DepthLayer.LayerProperties, EchogramW2V, Range, RangeStart);
                    }

                    SvfHistory?.Enable();
                }
            }
            else
            {
                SvfHistory?.Disable();
            }
        }

        /// <summary>
        /// Entry and exit tracing is written only at debug level 2 or higher.
        /// </summary>
        private void DebugEntering(string method)
        {
            if (DebugFlag.Value >= 2)
            {
                MsgLog.LogDebugMessage("ENTERING " + GetType().Name + ": " + method);
            }
        }

        private void DebugLeaving(string method)
        {
            if (DebugFlag.Value >= 2)
            {
                MsgLog.LogDebugMessage("LEAVING " + GetType().Name + ": " + method);
            }
        }

        /// <summary>
        /// Routes by subscription cookie: the current ping updates CurrentPing and the integration
        /// client, the first view ping goes only to the client, and any other cookie goes to the
        /// base region. Exceptions, such as a value that is not an int, are logged and not passed
        /// on.
        /// </summary>
        public override void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            try
            {
                if (lCookie == CpingCookie)
                {
                    CurrentPing = (int)vPar;
                    if (_integrationClient != null)
                    {
                        _integrationClient.CurrentPing(CurrentPing);
                    }
                }
                else if (lCookie == FpingCookie)
                {
                    if (_integrationClient != null)
                    {
                        _integrationClient.FirstViewPing((int)vPar);
                    }

                }
                else
                {
                    base.NotifyValueChanged(lCookie, vPar, dwlTime, pIUnkParam);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("BackgroundLayer: exception in NotifyValueChanged, Cookie: " + lCookie + ". " +
                                      e.Message);
            }
        }

        /// <summary>
        /// A later start only removes old targets, so the incremental ReduceDistribution is enough.
        /// An equal or earlier start needs targets added back, so the histogram is rebuilt. With
        /// _firstPing 100, start 120 reduces while start 90 rebuilds.
        /// </summary>
        private void IntegrationClientNewCalculateStart(object sender, StartEventArgs e)
        {
            int start = e.StartValue;
            if (start > _firstPing)
            {
                ReduceDistribution(start);
            }
            else
            {
                RefreshDistribution(start);
            }
        }

        private void IntegrationClient_NewViewStart(object sender, StartEventArgs e)
        {
            int start = e.StartValue;
            SvfHistory?.NewViewStart(start);
        }

        /// <summary>
        /// Walks forward from _targetListIndex and subtracts each target older than start that lies
        /// strictly inside the depth window. It stops at the first target at or after start, then
        /// records that position and the new first ping.
        /// </summary>
        private void ReduceDistribution(int start)
        {
            int i;

            lock (_targetList)
            {
            if (_targetListIndex < 0)
            {
                _targetListIndex = 0;
            }

            for (i = _targetListIndex; i < _targetList.Count; i++)
            {
                if (_targetList[i].Ping >= start) break;
                if (_targetList[i].Depth > RangeStart && _targetList[i].Depth < RangeStart + Range)
                {
                    targetCount--;
                    // Bin index is 200 plus the truncated value of twice (TS + 0.5). TSComp -50
                    // gives 200 + (int)(-99) = 101. Only TS above -101 and at most -1 maps into
                    // 0..199.
                    int index = 200 + (int)(2 * (_targetList[i].TSComp + 0.5));
                    if (index >= 0 && index < 200) echoDistribution[index]--;
                }
            }

            _targetListIndex = i;
            _firstPing = start;
            echoDistribution[200] = targetCount;
            }
            echoDistribution.NotifyChanged();

            // check max TS:
            if (IntervalMaxTrace.Ping < _firstPing)
            {
                // Once the start passes the ping of the strongest target, that maximum no longer
                // belongs to the interval and is searched for again.
                RefreshTsInterval(_firstPing);
            }
        }

        /// <summary>
        /// Full rebuild under the lock. It clears the 200 bins and the count, counts targets before
        /// start into _targetListIndex, and bins in-window targets while tracking the strongest
        /// one.
        /// </summary>
        private void RefreshDistribution(int start)
        {
            lock (_targetList)
            {
                // Resetting to the lowest TS constant lets the first in-window target replace it.
                IntervalMaxTrace.TSComp = EKConst.ABS_MIN_TS;
                _targetListIndex = 0;
                targetCount = 0;
                for (int j = 0; j < 200; j++) echoDistribution[j] = 0;
                foreach (SingleTarget target in _targetList)
                {
                    if (target.Ping < start)
                    {
                        _targetListIndex++;
                        continue;
                    }

                    if (!(target.Depth > RangeStart && target.Depth < RangeStart + Range)) continue;

                    targetCount++;
                    int index = 200 + (int)(2 * (target.TSComp + 0.5));
                    if (index >= 0 && index < 200) echoDistribution[index]++;
                    if (IntervalMaxTrace.TSComp < target.TSComp) IntervalMaxTrace = target;
                }
                _firstPing = start;
                echoDistribution[200] = targetCount;
            }
            // Listeners are notified only after the lock is released.
            echoDistribution.NotifyChanged();
        }

        /// <summary>
        /// Recomputes only IntervalMaxTrace over in-window targets from start onward, leaving the
        /// histogram bins unchanged.
        /// </summary>
        private void RefreshTsInterval(int start)
        {
            lock (_targetList)
            {
                IntervalMaxTrace.TSComp = EKConst.ABS_MIN_TS;
                foreach (SingleTarget target in _targetList)
                {
                    if (target.Ping >= start)
                    {
                        if (target.Depth > RangeStart && target.Depth < RangeStart + Range)
                        {
                            if (IntervalMaxTrace.TSComp < target.TSComp) IntervalMaxTrace = target;
                        }
                    }
                } 
            }
        }
    }
}
