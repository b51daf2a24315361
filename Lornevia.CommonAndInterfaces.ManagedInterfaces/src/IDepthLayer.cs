/*
 * Depth layer contract and its channel contract. A layer hands out a channel region for each
 * echogram view and frees it again, and holds its properties and selection. It applies target
 * detection and histogram settings to one named channel or to all channels, and raises a separate
 * event for each setting change. A channel extends a base region, keeps upper and lower range
 * histories as int-keyed maps, reports start and lower range, and is told which echogram to use
 * through a write-only property.
 */
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDepthLayer
    {
        IBaseRegion GetDepthLayerChannel(IEchogramWorld2View echogram);
        bool FreeDepthLayerChannel(IEchogramWorld2View echogram);

        bool LayerSelected { get; set; }
        StructIntegrationLayer LayerProperties { get; set; }
        Guid Identity { get; }

        List<IBaseRegion> ChannelList { get; }

        bool IsCalibrationLayer { get; }

        void SetTargetDetectionSetting(StructTargetDetectionSettings detectionSettings, bool applyToAllChannels, string channel);

        void SetHistogramSetting(StructHistogramSettings histSettings, bool applyToAllChannels, string channel);

        event EventHandler<LayerSelectionChangedEventArgs> LayerSelectionChanged;

        event EventHandler<LayerTypeEventArgs> LayerTypeChanged;

        event EventHandler<BottomMarginEventArgs> BottomMarginChanged;

        event EventHandler<SvThresholdEventArgs> SvThresholdChanged;

        event EventHandler<OptionEnabledEventArgs> TargetsIntegrationChanged;

        event EventHandler<OptionEnabledEventArgs> SvfEnabledChanged;

        event EventHandler<OptionEnabledEventArgs> NoiseSpectrumEnabledChanged;

        event EventHandler SvBinOverlapChanged;
    }

    public interface IDepthLayerChannel: IBaseRegion
    {
        Dictionary<int, double> UpperRangeHistory { get; }
        Dictionary<int, double> LowerRangeHistory { get; }

        double StartRange { get; }
        double LowerRange { get; }
        void RangeHistoryUpdated(bool upper);
        IParameterProviderDN Echogram { set; }
    }
}
