/*
 * Exposes figures for the selected echogram layer as named parameters a display can read: layer
 * name, upper and lower borders, biomass, Sv, target count and strongest single-target values. The
 * constructor registers twelve parameters. SetSelectedLayer fills them from a DepthLayer or a
 * BackgroundDepthLayer and subscribes to that layer's and channel's events, so the private
 * handlers keep the values current. SelectedViewId picks the channel and must be set before
 * SetSelectedLayer for channel values to appear; ChangeViewId sets it and reruns the selection.
 * DeActivateLayer removes the handlers, clears SelectedLayer and SelectedLayerChannel, and sets
 * every parameter's VisibleString attribute to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer;
using Lornevia.EchoSounderViews.RegionsManager.DepthLayer;

namespace Lornevia.EchoSounderViews.RegionsManager
{
    /// <summary>
    /// Holds shared state in SelectedLayer, SelectedLayerChannel and SelectedViewId, which the
    /// public methods and the event handlers all read and write.
    /// </summary>
    public class LayerParameterHolder : ParameterProviderComponent
    {
        /// <summary>
        /// The layer name comes from the depth layer's LayerProperties.LayerType, or from the
        /// background channel's LayerType.
        /// </summary>
        private readonly StringParameter _depthLayerName = new StringParameter();
        private readonly StringParameter _biomass = new StringParameter();
        private readonly DoubleParameter _svValue = new DoubleParameter();
        private readonly IntParameter _numberTargets = new IntParameter();

        /// <summary>
        /// The upper border is the start range and the lower border is the start range plus the
        /// range, so a start of 10 and a range of 25 give 10 and 35.
        /// </summary>
        private readonly DoubleParameter _lowerLayerLimit = new DoubleParameter();
        private readonly DoubleParameter _upperLayerLimit = new DoubleParameter();

        /// <summary>
        /// Fed from the channel's last-ping strongest target; the string fields hold text with one
        /// decimal, or "-" when there is no valid target.
        /// </summary>
        private readonly StringParameter _maxTsLastPing = new StringParameter();
        private readonly DoubleParameter _maxTsPingDepth = new DoubleParameter();
        private readonly StringParameter _maxTsPingAlong = new StringParameter();
        private readonly StringParameter _maxTsPingAthwart = new StringParameter();

        /// <summary>
        /// Registered under the parameter name "MaxTsInterval" and fed from the channel's interval
        /// strongest target.
        /// </summary>
        private readonly StringParameter _maxTsLastInterval = new StringParameter();
        private readonly DoubleParameter _maxTsIntervalDepth = new DoubleParameter();

        /// <summary>
        /// The holder's component name, under which its parameters are found.
        /// </summary>
        public string Name
        {
            // Maps directly to the base component's ComponentName.
            get { return ComponentName; }
            set { ComponentName = value; }
        }

        /// <summary>
        /// The parameters registered here, by name.
        /// </summary>
        private Dictionary<string, IParameterDN> parameters
        {
            // Builds a new dictionary on every read by walking the component's parameter list with
            // GetFirstParameter_r and then GetNextParameter_r while result stays 0, looking each
            // name up with FindParameter_r; a repeated name overwrites the earlier entry.
            get
            {
                var byName = new Dictionary<string, IParameterDN>();
                string name;
                int result;
                for (GetFirstParameter_r(out name, out result); result == 0; GetNextParameter_r(out name, out result))
                {
                    object parameter;
                    int found;
                    FindParameter_r(name, out parameter, out found);
                    byName[name] = (IParameterDN)parameter;
                }
                return byName;
            }
        }

        #region Constructors

        /// <summary>
        /// Registers every parameter with the base component through Add and sets its VisibleString
        /// attribute to 1; the biomass text starts as "-" and the strongest-target texts start
        /// empty.
        /// </summary>
        public LayerParameterHolder()
        {
            // Layer propeties
            Add(_depthLayerName.Initialize("DepthLayerName", "", "BackgroundLayer"));
            _depthLayerName.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_biomass.Initialize("Biomass", "Biomass of selected layer", "-"));
            _biomass.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_svValue.Initialize("SvValue", "Sv of selected layer", 0, -300, 100, 0));
            _svValue.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_numberTargets.Initialize("NumberTargets", "Number of targets in layer", 0));
            _numberTargets.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_upperLayerLimit.Initialize("UpperLayerLimit", "Upper border of depth layer", 0, -1000, 10000, 0));
            _upperLayerLimit.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_lowerLayerLimit.Initialize("LowerLayerLimit", "Lower border of depth layer", 0, -1000, 10000, 0));
            _lowerLayerLimit.AddAttribute(ParamAttributes.VisibleString, 1);

            //Max TS attributes
            Add(_maxTsLastPing.Initialize("MaxTsLastPing", "TS for strongest single target last ping", String.Empty));
            _maxTsLastPing.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_maxTsPingDepth.Initialize("MaxTsPingDepth", "Depth for strongest single target last ping", 0, 0, 10000, 0));
            _maxTsPingDepth.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_maxTsPingAlong.Initialize("MaxTsPingAlong", "Along angle for strongest single target last ping", String.Empty));
            _maxTsPingAlong.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_maxTsPingAthwart.Initialize("MaxTsPingAthwart", "Athwart angle for strongest single target last ping", String.Empty));
            _maxTsPingAthwart.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_maxTsLastInterval.Initialize("MaxTsInterval", "TS for strongest single target current interval", String.Empty));
            _maxTsLastInterval.AddAttribute(ParamAttributes.VisibleString, 1);

            Add(_maxTsIntervalDepth.Initialize("MaxTsIntervalDepth", "Depth for strongest single target last ping", 0, 0, 10000, 0));
            _maxTsIntervalDepth.AddAttribute(ParamAttributes.VisibleString, 1);
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Set layer to supply parameters for.
        /// </summary>
        /// <param name="depthLayer"></param>
        public void SetSelectedLayer(IDepthLayer depthLayer)
        {
            // When the same layer is passed again, as ChangeViewId does, its layer-type and
            // range-history handlers are removed first so the subscriptions below do not attach
            // them a second time.
            if (SelectedLayer != null && SelectedLayer == depthLayer)
            {
                SelectedLayer.LayerTypeChanged -= SelectedLayer_LayerTypeChanged;

                var selectedDepthLayer = SelectedLayer as DepthLayer.DepthLayer;
                if (selectedDepthLayer != null)
                {
                    selectedDepthLayer.RangeHistoryChanged -= SelectedLayer_RangeHistoryChanged;
                }
            }

            SelectedLayer = depthLayer;
            var layer =  depthLayer as DepthLayer.DepthLayer;
            if (layer != null)
            {
                // Name and borders are filled before the view id check, so they still appear when
                // no view id is set.
                _depthLayerName.Set(layer.LayerProperties.LayerType);
                _depthLayerName.UpdateAttribute(ParamAttributes.VisibleString, 1);

                _upperLayerLimit.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _upperLayerLimit.Set(layer.LayerProperties.StartRange);

                _lowerLayerLimit.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _lowerLayerLimit.Set(layer.LayerProperties.StartRange + SelectedLayer.LayerProperties.Range);

                layer.RangeHistoryChanged += SelectedLayer_RangeHistoryChanged;
                layer.LayerTypeChanged += SelectedLayer_LayerTypeChanged;

                // If shiftpressed the viewid is empty then you click on the upper area in the echogram
                if (String.IsNullOrEmpty(SelectedViewId))
                    return;

                // The channel is the first whose ChannelId equals SelectedViewId, or null if none
                // matches; then only the attributes below are updated and no channel handlers are
                // attached.
                SelectedLayerChannel = layer.ChannelList.FirstOrDefault(channel => channel.ChannelId == SelectedViewId);
                var channelDepthLayer = SelectedLayerChannel as DepthLayerChannel;

                _biomass.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _svValue.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _numberTargets.UpdateAttribute(ParamAttributes.VisibleString, 1);

                _maxTsLastPing.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _maxTsPingDepth.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _maxTsPingAlong.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _maxTsPingAthwart.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _maxTsLastInterval.UpdateAttribute(ParamAttributes.VisibleString, 1);
                _maxTsIntervalDepth.UpdateAttribute(ParamAttributes.VisibleString, 1);

                if (channelDepthLayer != null)
                {
                    channelDepthLayer.BiomassUpdated += Channel_BiomassUpdated;
                    // Calling the handler directly, with a null sender, pushes the channel's
                    // current values at once instead of waiting for its next event.
                    Channel_BiomassUpdated(null, new EventArgs());

                    ((BaseRegion)SelectedLayerChannel).SvValueUpdated += Channel_SvValueUpdated;
                    Channel_SvValueUpdated(null, new EventArgs());
                }
            }

            else
            {
                // A background layer takes its name and borders from the channel, so without a
                // view id nothing is updated at all.
                var backgroundLayer = depthLayer as BackgroundDepthLayer;
                if (backgroundLayer != null )
                { 
                    if (String.IsNullOrEmpty(SelectedViewId))
                        return;

                    SelectedLayerChannel = backgroundLayer.ChannelList.FirstOrDefault(channel => channel.ChannelId == SelectedViewId);
                    var backgroundChannel = SelectedLayerChannel as BackgroundLayerChannel;
                    if (backgroundChannel != null)
                    {
                        _depthLayerName.Set(backgroundChannel.LayerType);
                        _depthLayerName.UpdateAttribute(ParamAttributes.VisibleString, 1);

                        // For a background layer, border changes come from the channel's
                        // RangeHistoryChanged, not from the layer's event.
                        backgroundChannel.RangeHistoryChanged += SelectedLayer_RangeHistoryChanged;

                        _upperLayerLimit.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        _upperLayerLimit.Set(backgroundChannel.RangeStart);

                        _lowerLayerLimit.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        _lowerLayerLimit.Set(backgroundChannel.RangeStart + backgroundChannel.Range);

                        backgroundChannel.BiomassUpdated += Channel_BiomassUpdated;
                        // The handler already sets biomass, target count and Sv from this channel;
                        // the calls that follow set the same values again.
                        Channel_BiomassUpdated(null, new EventArgs());

                        _biomass.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        SetBiomass(backgroundChannel.CurrentBiomass);

                        _svValue.UpdateAttribute(ParamAttributes.VisibleString, 1);

                        _numberTargets.Set(backgroundChannel.NumberOfTargets);
                        _numberTargets.UpdateAttribute(ParamAttributes.VisibleString, 1);

                        _maxTsLastPing.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        _maxTsPingDepth.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        _maxTsPingAlong.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        _maxTsPingAthwart.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        _maxTsLastInterval.UpdateAttribute(ParamAttributes.VisibleString, 1);
                        _maxTsIntervalDepth.UpdateAttribute(ParamAttributes.VisibleString, 1);

                        // This check always passes here, because backgroundChannel is non-null and
                        // is the same object.
                        if (SelectedLayerChannel != null)
                        {
                            ((BaseRegion)SelectedLayerChannel).SvValueUpdated += Channel_SvValueUpdated;
                            Channel_SvValueUpdated(null, new EventArgs());
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Parse input and update analysis parameter
        /// </summary>
        /// <param name="biomassValue"></param>
        private void SetBiomass(double biomassValue)
        {
            // Values above 1,000,000 are shown as ">1M". Others are rounded to whole units with
            // the invariant culture, so 1234.6 gives "1235" and exactly 1E6 gives "1000000".
            if (biomassValue > 1E6)
            {
                _biomass.Set(">1M");
            }
            else
            {
                _biomass.Set(biomassValue.ToString("F0", System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Listener for information about Sv update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Channel_SvValueUpdated(object sender, EventArgs e)
        {
            // Ignores events that arrive after the channel has been cleared.
            if (SelectedLayerChannel == null)
                return;

            // Copies the channel's CurrentSv into the Sv parameter as it stands.
            _svValue.Set(SelectedLayerChannel.CurrentSv);
        }


        /// <summary>
        /// A change in the LayerType has occurred, this can happend when a background layer has become a depth layer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedLayer_LayerTypeChanged(object sender, EventArgs e)
        {
            // A depth layer supplies its type from LayerProperties. For any other layer the event
            // args must be LayerTypeEventArgs, or the cast throws.
            if (SelectedLayer != null)
            {
                if (SelectedLayer is DepthLayer.DepthLayer)
                    _depthLayerName.Set(SelectedLayer.LayerProperties.LayerType);  
                else
                    _depthLayerName.Set(((LayerTypeEventArgs)e).LayerType);  
            }
        }

        /// <summary>
        /// Layer boundary changed. This just occur if the user changes the mechanical transducer depth
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedLayer_RangeHistoryChanged(object sender, EventArgs e)
        {
            // Recomputes both borders from the layer's properties for a depth layer, or from the
            // selected channel for any other layer; nothing changes if that channel is not an
            // IBackgroundLayerChannel.
            if (SelectedLayer != null)
            {
                if (SelectedLayer is DepthLayer.DepthLayer)
                {
                    _upperLayerLimit.Set(SelectedLayer.LayerProperties.StartRange);
                    _lowerLayerLimit.Set(SelectedLayer.LayerProperties.StartRange + SelectedLayer.LayerProperties.Range);
                }
                else
                {
                    var backgroundChannel = SelectedLayerChannel as IBackgroundLayerChannel;

                    if (backgroundChannel != null)
                    {
                        _upperLayerLimit.Set(backgroundChannel.RangeStart);
                        _lowerLayerLimit.Set(backgroundChannel.RangeStart + backgroundChannel.Range);
                    }
                }
            }

        }

        /// <summary>
        /// Release all parameters and do other cleanups
        /// </summary>
        /// <returns></returns>
        protected override bool OnReleaseServices()
        {
            // DeActivateLayer runs while SelectedLayer and SelectedLayerChannel are still set, so
            // it can remove the handlers before both references are cleared.
            CleanupParameters();
            DeActivateLayer();
            SelectedLayerChannel = null;

            SelectedLayer = null;

            return base.OnReleaseServices();
        }

        /// <summary>
        /// Change channel ID and reinitialize
        /// </summary>
        /// <param name="viewId"></param>
        public void ChangeViewId(string viewId)
        {
            // The view id is stored first because SetSelectedLayer reads it to choose the channel.
            SelectedViewId = viewId;

            // Free up old events
            var channelDepthLayer = SelectedLayerChannel as DepthLayerChannel;

            // For a depth-layer channel, the biomass and Sv handlers are removed before
            // reselecting, so SetSelectedLayer does not attach them twice.
            if (channelDepthLayer != null)
            {
                channelDepthLayer.BiomassUpdated -= Channel_BiomassUpdated;
                channelDepthLayer.SvValueUpdated -= Channel_SvValueUpdated;
            }

            SetSelectedLayer(SelectedLayer);
        }

        /// <summary>
        /// Make selected layer inactive. This will make sure that attributes are updated.
        /// </summary>
        public void DeActivateLayer()
        {
            // Removes the layer-level handlers. A depth layer also has its RangeHistoryChanged
            // handler removed, because only a depth layer subscribes to that event.
            if (SelectedLayer != null)
            {
                SelectedLayer.LayerTypeChanged -= SelectedLayer_LayerTypeChanged;

                var depthLayer = SelectedLayer as DepthLayer.DepthLayer;
                if (depthLayer != null)
                    depthLayer.RangeHistoryChanged -= SelectedLayer_RangeHistoryChanged;

                SelectedLayer = null;
            }

            // The attribute reset to 0 sits inside this block, so it only happens when a channel
            // was selected; with a layer but no channel the attributes keep their current values.
            if (SelectedLayerChannel != null)
            {

                // BiomassUpdated is removed through the base interface, so it is detached for both
                // channel kinds.
                SelectedLayerChannel.BiomassUpdated -= Channel_BiomassUpdated;

                var depthLayerChannel = SelectedLayerChannel as DepthLayerChannel;

                if (depthLayerChannel != null)
                    depthLayerChannel.SvValueUpdated -= Channel_SvValueUpdated;

                var backgroundChannel = SelectedLayerChannel as BackgroundLayerChannel;

                if (backgroundChannel != null)
                {
                    backgroundChannel.RangeHistoryChanged -= SelectedLayer_RangeHistoryChanged;

                    backgroundChannel.SvValueUpdated -= Channel_SvValueUpdated;
                }

                SelectedLayerChannel = null;

                _depthLayerName.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _biomass.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _svValue.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _numberTargets.UpdateAttribute(ParamAttributes.VisibleString, 0);

                _upperLayerLimit.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _lowerLayerLimit.UpdateAttribute(ParamAttributes.VisibleString, 0);

                _maxTsLastPing.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _maxTsPingDepth.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _maxTsPingAlong.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _maxTsPingAthwart.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _maxTsLastInterval.UpdateAttribute(ParamAttributes.VisibleString, 0);
                _maxTsIntervalDepth.UpdateAttribute(ParamAttributes.VisibleString, 0);
            }

        }
        #endregion

        /// <summary>
        /// Listener for information about Biomass update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Channel_BiomassUpdated(object sender, EventArgs e)
        {
            // Refreshes all channel figures, not only biomass: biomass, target count, Sv and both
            // strongest-target groups.
            if (SelectedLayerChannel == null)
                return;

            SetBiomass(SelectedLayerChannel.CurrentBiomass);
            _numberTargets.Set(SelectedLayerChannel.NumberOfTargets);
            _svValue.Set(SelectedLayerChannel.CurrentSv);

            //Single echo data
            int result;
            // Argument 0 feeds the last-ping fields and argument 1 feeds the interval fields;
            // result 0 marks a valid target.
            var maxTsLastPing = SelectedLayerChannel.GetMaxTs(0, out result);

            // If we have an valid target then we update
            if (result == 0)
            {
                // Texts use one decimal with the invariant culture, so a TS of -42.37 shows as
                // "-42.4".
                _maxTsLastPing.Set(maxTsLastPing.TSComp.ToString("F1", System.Globalization.CultureInfo.InvariantCulture));
                _maxTsPingDepth.Set(maxTsLastPing.Depth);
                _maxTsPingAlong.Set(maxTsLastPing.AlongshipAngle.ToString("F1", System.Globalization.CultureInfo.InvariantCulture));
                _maxTsPingAthwart.Set(maxTsLastPing.AthwartshipAngle.ToString("F1", System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                // Without a valid last-ping target, the texts show "-" and the depth is reset to
                // 0.
                _maxTsLastPing.Set("-");
                _maxTsPingDepth.Set(0);
                _maxTsPingAlong.Set("-");
                _maxTsPingAthwart.Set("-");
            }

            var maxTsInterval = SelectedLayerChannel.GetMaxTs(1, out result);

            // If we have an valid target then we update
            if (result == 0)
            {
                // Values of 100 or more show as ">=100". A value of 99.96 is below 100, so it is
                // formatted and shows as "100.0".
                if (maxTsInterval.TSComp < 100)
                {
                    _maxTsLastInterval.Set(maxTsInterval.TSComp.ToString("F1", System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    _maxTsLastInterval.Set(">=100");
                }
                _maxTsIntervalDepth.Set(maxTsInterval.Depth);
            }
            else
            {
                // Only the text is reset here; the interval depth keeps its previous value, unlike
                // the last-ping branch, which sets its depth to 0.
                _maxTsLastInterval.Set("-");
            }
        }

        #region Public Interface

        /// <summary>
        /// Setting this directly attaches no handlers; SetSelectedLayer is the path that subscribes
        /// to the layer's events.
        /// </summary>
        public IDepthLayer SelectedLayer { get; set; }

        /// <summary>
        /// Holds the channel chosen by SelectedViewId. The handlers read from it, and they stop
        /// updating once it is null.
        /// </summary>
        public IBaseRegion SelectedLayerChannel { get; set; }

        /// <summary>
        /// Gets or sets the ID of the view were the current selection took place
        /// </summary>
        public string SelectedViewId { get; set; }

        #endregion

        #region private methods

        /// <summary>
        /// Return the providers parameterdn array
        /// </summary>
        /// <returns></returns>
        internal List<IParameterDN> GetDisplayParameters()
        {
            // Each call rebuilds the dictionary through the parameters property, so the list holds
            // the parameters registered at the time of the call.
            var retList = new List<IParameterDN>();
            foreach (var parameterDN in parameters.Values)
            {
                retList.Add(parameterDN);
            }

            return retList;
        }

        #endregion
    }
}
