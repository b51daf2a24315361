/*
 * Groups one background-region channel per echogram under a single depth layer and passes
 * layer-wide settings on to them. AddBackgroundLayerChannel registers a channel and points it back
 * at this layer. Channels are later found or removed by matching the echogram's world-to-view
 * object by reference. Target-detection settings are copied onto typed channel properties, while
 * histogram settings go through each channel's string-keyed parameter interface. Selection state
 * is kept here and announced through LayerSelectionChanged only when it actually flips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer
{
    class BackgroundDepthLayer : ParameterProviderComponent, IDepthLayer, IPersistStateDN
    {
        /// <summary>
        /// Changed through LayerSelected, which raises the event, but cleared directly by
        /// FreeDepthLayerChannel without any notification.
        /// </summary>
        bool _layerSelected;
        /// <summary>
        /// Lookups return only the first channel matching an echogram, so each echogram is expected
        /// to have at most one channel here.
        /// </summary>
        private readonly List<BackgroundLayerChannel> _channelList = new List<BackgroundLayerChannel>();
        private StructIntegrationLayer _layerProperties;

        public BackgroundDepthLayer()
        {
            // Each layer gets a fresh GUID at construction, so layers can be told apart by
            // Identity whatever their properties.
            Identity = Guid.NewGuid();

            // These defaults apply until a caller replaces them through LayerProperties: Sv
            // threshold -70, bottom margin 0.5, the library's default bin overlap, no target
            // integration and Svf enabled.
            _layerProperties.SvThreshold = -70.0;
            _layerProperties.BottomMargin = 0.5;
            _layerProperties.SvBinOverlap = CommonAndInterfaces.Interop.EKDefinitions.EKDefaults.SvBinOverlapDefault;
            _layerProperties.TargetsIntegration = false;
            _layerProperties.SvfEnabled = true;
        }

        #region Events

        /// <summary>
        /// Only LayerSelectionChanged is raised by this class.
        /// </summary>
        public event EventHandler<LayerSelectionChangedEventArgs> LayerSelectionChanged;
        public event EventHandler<LayerTypeEventArgs> LayerTypeChanged;
        public event EventHandler<BottomMarginEventArgs> BottomMarginChanged;
        public event EventHandler<SvThresholdEventArgs> SvThresholdChanged;
        public event EventHandler<OptionEnabledEventArgs> TargetsIntegrationChanged;
        public event EventHandler<OptionEnabledEventArgs> SvfEnabledChanged;
        public event EventHandler<OptionEnabledEventArgs> NoiseSpectrumEnabledChanged;
        public event EventHandler SvBinOverlapChanged;

        #endregion

        /// <summary>
        /// Returns the channel whose EchogramW2V is the same object as echogram, or null when none
        /// is registered for it.
        /// </summary>
        public IBaseRegion GetDepthLayerChannel(IEchogramWorld2View echogram)
        {
            return _channelList.FirstOrDefault(depthLayerChannel => depthLayerChannel.EchogramW2V == echogram);
        }

        /// <summary>
        /// Assigning DepthLayer before storing also pushes this layer's bottom margin into the
        /// channel; a null argument is ignored.
        /// </summary>
        public void AddBackgroundLayerChannel(IBackgroundLayerChannel backgroundLayerChannel)
        {
            if (_channelList != null)
            {
                if (backgroundLayerChannel != null)
                {
                    backgroundLayerChannel.DepthLayer = this;
                    _channelList.Add(backgroundLayerChannel as BackgroundLayerChannel);
                }
            }
        }

        /// <summary>
        /// Removes the matching channel from the list before stopping it and releasing its
        /// services. If no channel matches, it returns false and leaves the list untouched; the
        /// selection flag is cleared either way.
        /// </summary>
        public bool FreeDepthLayerChannel(IEchogramWorld2View echogram)
        {
            _layerSelected = false;
            var depthLayerChannel =
                _channelList.FirstOrDefault(depthLayerChannel1 => depthLayerChannel1.EchogramW2V == echogram);
            if (null == depthLayerChannel)
            {
                return false;
            }

            _channelList.Remove(depthLayerChannel);
            ((IComponentRunControl)depthLayerChannel).Stop();
            ((IComponentRunControl)depthLayerChannel).ReleaseServices();
            return true;
        }

        /// <summary>
        /// Setting the same value again does nothing. On a real change the flag is stored first, so
        /// handlers reading LayerSelected see the new state, and the event carries this layer when
        /// selected or null when deselected.
        /// </summary>
        public bool LayerSelected
        {
            set
            {
                if (value != _layerSelected)
                {
                    IDepthLayer depthLayer = null;
                    _layerSelected = value;

                    if (_layerSelected)
                        depthLayer = this;
                    
                    // Copying the delegate to a local before the null check keeps a concurrent
                    // unsubscribe from leaving a null delegate to invoke.
                    EventHandler<LayerSelectionChangedEventArgs> handler = LayerSelectionChanged;
                    if (handler != null)
                        handler(this, new LayerSelectionChangedEventArgs(_layerSelected, depthLayer));
                }
            }
            get { return _layerSelected; }
        }

        public StructIntegrationLayer LayerProperties
        {
            get {  return _layerProperties; }
            set {  _layerProperties = value; }
        }

        public Guid Identity { private set; get; }
        public bool IsCalibrationLayer
        {
            get { return false; } 
        }

        /// <summary>
        /// With applyToAllChannels set, the nine detection values are copied onto every channel.
        /// Otherwise only the first channel whose ChannelId equals channel is updated, and an
        /// unmatched id changes nothing. MaxPhaseDeviation and MinSpacing map to
        /// MaxCwPhaseDeviation and MinEchoSpacing on the channel.
        /// </summary>
        public void SetTargetDetectionSetting(StructTargetDetectionSettings detectionSettings, bool applyToAllChannels,
            string channel)
        {
            if (applyToAllChannels)
            {
                foreach (BackgroundLayerChannel backgroundLayer in _channelList)
                {
                    if (backgroundLayer != null)
                    {
                        backgroundLayer.MinTsValue = detectionSettings.MinTsValue;
                        backgroundLayer.MinEchoLength = detectionSettings.MinEchoLength;
                        backgroundLayer.MaxEchoLength = detectionSettings.MaxEchoLength;
                        backgroundLayer.MaxGainCompensation = detectionSettings.MaxGainCompensation;
                        backgroundLayer.MaxCwPhaseDeviation = detectionSettings.MaxPhaseDeviation;
                        backgroundLayer.MaxSweepPhaseDeviation = detectionSettings.MaxSweepPhaseDeviation;
                        backgroundLayer.MinEchoSpacing = detectionSettings.MinSpacing;
                        backgroundLayer.RangeBeforeTarget = detectionSettings.RangeBeforeTarget;
                        backgroundLayer.RangeAfterTarget = detectionSettings.RangeAfterTarget;
                    }
                }
            }
            else
            {
                foreach (BackgroundLayerChannel backgroundLayer in _channelList)
                {
                    if (backgroundLayer.ChannelId == channel)
                    {
                        backgroundLayer.MinTsValue = detectionSettings.MinTsValue;
                        backgroundLayer.MinEchoLength = detectionSettings.MinEchoLength;
                        backgroundLayer.MaxEchoLength = detectionSettings.MaxEchoLength;
                        backgroundLayer.MaxGainCompensation = detectionSettings.MaxGainCompensation;
                        backgroundLayer.MaxCwPhaseDeviation = detectionSettings.MaxPhaseDeviation;
                        backgroundLayer.MaxSweepPhaseDeviation = detectionSettings.MaxSweepPhaseDeviation;
                        backgroundLayer.MinEchoSpacing = detectionSettings.MinSpacing;
                        backgroundLayer.RangeBeforeTarget = detectionSettings.RangeBeforeTarget;
                        backgroundLayer.RangeAfterTarget = detectionSettings.RangeAfterTarget;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes TS limits, resolution and maximum percentage by parameter name rather than
        /// through typed properties. It follows the same all-channels or first-matching-channel
        /// rule as SetTargetDetectionSetting.
        /// </summary>
        public void SetHistogramSetting(StructHistogramSettings histSettings, bool applyToAllChannels,
            string channel)
        {
            int result;

            if (applyToAllChannels)
            {
                foreach (IParameterProviderDN backgroundLayer in _channelList)
                {
                    if (null != backgroundLayer)
                    {
                        backgroundLayer.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSLowerLimitString, histSettings.TsLowerLimit, out result);
                        backgroundLayer.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSUpperLimitString, histSettings.TsUpperLimit, out result);
                        backgroundLayer.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSHistogramResolutionString, histSettings.Resolution, out result);
                        backgroundLayer.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSHistogramPercentString, histSettings.MaxPercentage, out result);
                    }
                }
            }
            else
            {
                foreach (BackgroundLayerChannel backgroundLayer in _channelList)
                {
                    if (backgroundLayer.ChannelId == channel)
                    {
                        var parameterProvider = backgroundLayer as IParameterProviderDN;
                        if (null != parameterProvider)
                        {
                            parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSLowerLimitString, histSettings.TsLowerLimit, out result);
                            parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSUpperLimitString, histSettings.TsUpperLimit, out result);
                            parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSHistogramResolutionString, histSettings.Resolution, out result);
                            parameterProvider.SetParameter_r(CommonAndInterfaces.Interop.EKDefinitions.EKText.TSHistogramPercentString, histSettings.MaxPercentage, out result);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on each call, so callers can add or remove entries without affecting
        /// the layer; the channel objects themselves are shared.
        /// </summary>
        public List<IBaseRegion> ChannelList
        {
            get
            {
                return new List<IBaseRegion>(_channelList);
            }
        }

        #region IPersistStateDN Members

        /// <summary>
        /// Both state methods only report result 0, so no layer or channel data is persisted
        /// through this interface.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }
        #endregion

    }
}
