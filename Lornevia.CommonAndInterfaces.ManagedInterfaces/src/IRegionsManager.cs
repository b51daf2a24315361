/*
 * Manages depth layer regions. It adds a region from a StructIntegrationLayer and deletes regions.
 * It lists and selects depth layers, attaches background layer channels, and reports list changes
 * through LayerListChanged.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// IRegionsManager interface does not support dual access
	/// (Optimizing performance)
	/// </summary>
	public interface IRegionsManager
	{
        IDepthLayer AddRegion(StructIntegrationLayer layer);
        void DeleteRegion();
        event EventHandler<LayerListEventArgs> LayerListChanged;

        System.Collections.Generic.List<IDepthLayer> DepthLayers { get; }
        void SetSelected(IBaseRegion layer);

        IDepthLayer GetSelectedLayer();
	    void AddBackgroundLayerChannel(IBackgroundLayerChannel backgroundLayerChannel);
	    /// <summary>
	    /// The two flags widen where the target detection settings apply, to all channels or to all
	    /// layers, and refRegion names the reference region.
	    /// </summary>
	    void SetTargetDetectionSetting(StructTargetDetectionSettings detectionSettings, bool applyToAllChannels, 
	        bool applyToAllLayers, IBaseRegion refRegion);
	    void SetHistogramSetting(StructHistogramSettings hist, bool applyToAllChannels, bool applyToAllLayers,
	        IBaseRegion baseRegion);
	}
}
