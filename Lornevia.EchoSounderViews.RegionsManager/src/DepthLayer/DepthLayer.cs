using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.EchoSounderViews.RegionsManager.DepthLayer
{
    /// <summary>
    /// An integration layer between a start range and a range, over every channel. It holds one
    /// DepthLayerChannel per echogram, shares its range history with them and passes each change
    /// of its properties on as an event.
    /// </summary>
    public class DepthLayer : ParameterProviderComponent, IDepthLayer, IPersistStateDN
    {
        bool _layerSelected;
        private readonly List<DepthLayerChannel> _channelList = new List<DepthLayerChannel>();
        private readonly RangeHistory _rangeHistory = new RangeHistory();
        private StructIntegrationLayer _layerProperties;

        /// <summary>
        /// Each instance gets a fresh Identity. Properties start as those of the background layer:
        /// an Sv threshold of -70 and a bottom margin of 0.5, with targets integration off and Svf on.
        /// </summary>
        public DepthLayer()
        {
            Identity = Guid.NewGuid();

            _layerProperties.LayerType = _rangeHistory.LayerType;
            _layerProperties.SvThreshold = -70.0;
            _layerProperties.BottomMargin = 0.5;
            _layerProperties.SvBinOverlap = CommonAndInterfaces.Interop.EKDefinitions.EKDefaults.SvBinOverlapDefault;
            _layerProperties.TargetsIntegration = false;
            _layerProperties.SvfEnabled = true;
            _rangeHistory.RangeHistoryChanged += RangeHistory_RangeHistoryChanged;
        }

        #region Events

        public event EventHandler<LayerSelectionChangedEventArgs> LayerSelectionChanged;
        public event EventHandler<LayerTypeEventArgs> LayerTypeChanged;
        public event EventHandler<BottomMarginEventArgs> BottomMarginChanged;
        public event EventHandler<SvThresholdEventArgs> SvThresholdChanged;
        public event EventHandler<OptionEnabledEventArgs> TargetsIntegrationChanged;
        public event EventHandler<OptionEnabledEventArgs> SvfEnabledChanged;
        public event EventHandler<OptionEnabledEventArgs> NoiseSpectrumEnabledChanged;
        public event EventHandler SvBinOverlapChanged;

        /// <summary>
        /// Raised when the layer's start range or range changes.
        /// </summary>
        public event EventHandler RangeHistoryChanged;

        #endregion

        public IBaseRegion GetDepthLayerChannel(IEchogramWorld2View echogram)
        {
            return _channelList.FirstOrDefault(depthLayerChannel => depthLayerChannel.EchogramW2V == echogram);
        }

        public bool FreeDepthLayerChannel(IEchogramWorld2View echogram)
        {
            _layerSelected = false;
            var depthLayerChannel = _channelList.FirstOrDefault(channel => channel.EchogramW2V == echogram);
            if (null == depthLayerChannel)
            {
                return false;
            }

            // The channel is removed before it is stopped and released, as in the background
            // layer.
            _channelList.Remove(depthLayerChannel);
            ((IComponentRunControl)depthLayerChannel).Stop();
            ((IComponentRunControl)depthLayerChannel).ReleaseServices();
            return true;
        }

        /// <summary>
        /// Called by a starting channel of this layer: the channel joins the layer and follows its
        /// range history (range and layer type).
        /// </summary>
        internal void LoadState(DepthLayerChannel channel)
        {
            if (!_channelList.Contains(channel))
            {
                _channelList.Add(channel);
            }
            channel.RangeHistory = _rangeHistory;
        }

        /// <summary>
        /// The layer's start range and range from the current ping of its echograms on.
        /// </summary>
        public void SetRange(double range, double startRange)
        {
            _layerProperties.Range = range;
            _layerProperties.StartRange = startRange;
            var channel = _channelList.FirstOrDefault(c => c.EchogramW2V != null);
            _rangeHistory.SetRange(channel != null ? (int)channel.EchogramW2V.CurrentPingNumber : 0, range, startRange);
        }

        /// <summary>
        /// Keeps only the latest range in the history.
        /// </summary>
        public void ClearRangeHistory()
        {
            _rangeHistory.ClearHistory();
        }

        /// <summary>
        /// The layer is no longer selected (it has been deleted).
        /// </summary>
        public void NoLayerSelected()
        {
            LayerSelected = false;
        }

        public bool LayerSelected
        {
            set
            {
                // As in the background layer: the event fires only on a real change, with this
                // layer when selected and null when deselected.
                if (value != _layerSelected)
                {
                    _layerSelected = value;
                    EventHandler<LayerSelectionChangedEventArgs> handler = LayerSelectionChanged;
                    if (handler != null)
                        handler(this, new LayerSelectionChangedEventArgs(_layerSelected, _layerSelected ? this : null));
                }
            }
            get { return _layerSelected; }
        }

        /// <summary>
        /// Setting the properties raises the change event of each property that changed; a new
        /// range goes into the range history.
        /// </summary>
        public StructIntegrationLayer LayerProperties
        {
            get { return _layerProperties; }
            set
            {
                StructIntegrationLayer old = _layerProperties;
                _layerProperties = value;
                if (value.LayerType != old.LayerType && value.LayerType != null)
                {
                    _rangeHistory.LayerType = value.LayerType;
                    EventHandler<LayerTypeEventArgs> handler = LayerTypeChanged;
                    if (handler != null)
                        handler(this, new LayerTypeEventArgs(value.LayerType));
                }
                if (value.Range != old.Range || value.StartRange != old.StartRange)
                    SetRange(value.Range, value.StartRange);
                if (value.BottomMargin != old.BottomMargin && BottomMarginChanged != null)
                    BottomMarginChanged(this, new BottomMarginEventArgs(value.BottomMargin));
                if (value.SvThreshold != old.SvThreshold && SvThresholdChanged != null)
                    SvThresholdChanged(this, new SvThresholdEventArgs(value.SvThreshold));
                if (value.TargetsIntegration != old.TargetsIntegration && TargetsIntegrationChanged != null)
                    TargetsIntegrationChanged(this, new OptionEnabledEventArgs(value.TargetsIntegration));
                if (value.SvfEnabled != old.SvfEnabled && SvfEnabledChanged != null)
                    SvfEnabledChanged(this, new OptionEnabledEventArgs(value.SvfEnabled));
                if (value.NoiseSpectrumEnabled != old.NoiseSpectrumEnabled && NoiseSpectrumEnabledChanged != null)
                    NoiseSpectrumEnabledChanged(this, new OptionEnabledEventArgs(value.NoiseSpectrumEnabled));
                if (value.SvBinOverlap != old.SvBinOverlap && SvBinOverlapChanged != null)
                    SvBinOverlapChanged(this, EventArgs.Empty);
            }
        }

        public Guid Identity { private set; get; }

        /// <summary>
        /// A layer whose channels are marked as calibration layer.
        /// </summary>
        public bool IsCalibrationLayer
        {
            get { return _channelList.Count > 0 && _channelList.All(channel => channel.CalibrationLayer); }
        }

        public void SetTargetDetectionSetting(StructTargetDetectionSettings detectionSettings, bool applyToAllChannels,
            string channel)
        {
            // As in the background layer: all channels, or the first one with the given id.
            foreach (DepthLayerChannel depthLayerChannel in _channelList)
            {
                if (applyToAllChannels || depthLayerChannel.ChannelId == channel)
                {
                    depthLayerChannel.MinTsValue = detectionSettings.MinTsValue;
                    depthLayerChannel.MinEchoLength = detectionSettings.MinEchoLength;
                    depthLayerChannel.MaxEchoLength = detectionSettings.MaxEchoLength;
                    depthLayerChannel.MaxGainCompensation = detectionSettings.MaxGainCompensation;
                    depthLayerChannel.MaxCwPhaseDeviation = detectionSettings.MaxPhaseDeviation;
                    depthLayerChannel.MaxSweepPhaseDeviation = detectionSettings.MaxSweepPhaseDeviation;
                    depthLayerChannel.MinEchoSpacing = detectionSettings.MinSpacing;
                    depthLayerChannel.RangeBeforeTarget = detectionSettings.RangeBeforeTarget;
                    depthLayerChannel.RangeAfterTarget = detectionSettings.RangeAfterTarget;
                    if (!applyToAllChannels)
                        break;
                }
            }
        }

        public void SetHistogramSetting(StructHistogramSettings histSettings, bool applyToAllChannels,
            string channel)
        {
            int result;
            foreach (DepthLayerChannel depthLayerChannel in _channelList)
            {
                if (applyToAllChannels || depthLayerChannel.ChannelId == channel)
                {
                    IParameterProviderDN parameterProvider = depthLayerChannel;
                    parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSLowerLimitString, histSettings.TsLowerLimit, out result);
                    parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSUpperLimitString, histSettings.TsUpperLimit, out result);
                    parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSHistogramResolutionString, histSettings.Resolution, out result);
                    parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSHistogramPercentString, histSettings.MaxPercentage, out result);
                    if (!applyToAllChannels)
                        break;
                }
            }
        }

        public List<IBaseRegion> ChannelList
        {
            get { return new List<IBaseRegion>(_channelList); }
        }

        private void RangeHistory_RangeHistoryChanged(object sender, EventArgs e)
        {
            EventHandler handler = RangeHistoryChanged;
            if (handler != null)
                handler(this, e);
        }

        #region IPersistStateDN Members

        /// <summary>
        /// Restores the layer from its "DepthLayer" key: its identity and its properties.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            var stg = new ParamStg(pUnkStateContext);
            if (!stg.IsOk)
            {
                result = -1;
                return;
            }
            Identity = new Guid(stg.GetStrValue("Identity", Identity.ToString()));
            StructIntegrationLayer layer = _layerProperties;
            layer.LayerType = stg.GetStrValue("LayerType", layer.LayerType);
            layer.StartRange = stg.GetDoubleValue("StartRange", layer.StartRange);
            layer.Range = stg.GetDoubleValue("Range", layer.Range);
            layer.SvThreshold = stg.GetDoubleValue("SvThreshold", layer.SvThreshold);
            layer.BottomMargin = stg.GetDoubleValue("BottomMargin", layer.BottomMargin);
            layer.SvBinOverlap = stg.GetDoubleValue("SvBinOverlap", layer.SvBinOverlap);
            layer.TargetsIntegration = stg.GetBoolValue("TargetsIntegration", layer.TargetsIntegration);
            layer.SvfEnabled = stg.GetBoolValue("SvfEnabled", layer.SvfEnabled);
            layer.NoiseSpectrumEnabled = stg.GetBoolValue("NoiseSpectrumEnabled", layer.NoiseSpectrumEnabled);
            LayerProperties = layer;
        }

        /// <summary>
        /// Writes the layer's identity and properties into the current key.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            var stg = new ParamStg(pUnkStateContext);
            if (!stg.IsOk)
            {
                result = -1;
                return;
            }
            stg.SetStrValue("Identity", Identity.ToString());
            stg.SetStrValue("LayerType", _layerProperties.LayerType);
            stg.SetDoubleValue("StartRange", _layerProperties.StartRange);
            stg.SetDoubleValue("Range", _layerProperties.Range);
            stg.SetDoubleValue("SvThreshold", _layerProperties.SvThreshold);
            stg.SetDoubleValue("BottomMargin", _layerProperties.BottomMargin);
            stg.SetDoubleValue("SvBinOverlap", _layerProperties.SvBinOverlap);
            stg.SetBoolValue("TargetsIntegration", _layerProperties.TargetsIntegration);
            stg.SetBoolValue("SvfEnabled", _layerProperties.SvfEnabled);
            stg.SetBoolValue("NoiseSpectrumEnabled", _layerProperties.NoiseSpectrumEnabled);
        }
        #endregion
    }
}
