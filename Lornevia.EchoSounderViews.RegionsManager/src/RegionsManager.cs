using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer;
using Lornevia.EchoSounderViews.RegionsManager.DepthLayer;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.RegionsManager
{
    /// <summary>
    /// Class for Managing regions / layers
    /// </summary>
    public class RegionsManager : ParameterProviderComponent, IRegionsManager, IPersistStateDN
    {
        /// <summary>
        /// Holds the background layer plus every integration layer. The background layer is added
        /// in the constructor and stays in the list on every reload.
        /// </summary>
        private readonly List<IDepthLayer> _depthLayers = new List<IDepthLayer>();
        private IParameterServerDN _parameterServer;
        /// <summary>
        /// Null means no integration layer is selected. It may still hold the background layer when
        /// it was reached through SetSelected.
        /// </summary>
        private IDepthLayer _selectedLayer;
        private readonly IntParameter _debugFlag = new IntParameter();
        private readonly StringParameter _onCommandParameter = new StringParameter();
        private ParameterProxySet _paramSet;
        private readonly StringParameterProxy _selectedChannelId = new StringParameterProxy();
        private readonly StringParameterProxy _mainOperation = new StringParameterProxy();
        private readonly LayerParameterHolder _selectedLayerParameterHolder = new LayerParameterHolder();
        
        /// <summary>
        /// Background layer selected parameter
        /// The value is one if background layer is selected, and 0 if not
        /// </summary>
        private readonly IntParameter _backgroundLayerSelected = new IntParameter();

        /// <summary>
        /// If the selected layer is the background layer, this parameter is 1, else it is the inverse of LayerSelected for current layer
        /// Used by form enable
        /// </summary>
        private readonly IntParameter _backgroundOrCalibrationSelected = new IntParameter();
        private IXmlAddNodeSupport _addNodeSupport;
        /// <summary>
        /// Set by OnStop after its final save, so that any later SaveState_r call leaves the stored
        /// layers untouched.
        /// </summary>
        private bool _closingDown;

        /// <summary>
        /// LayerListChanged EventHandler
        /// </summary>
        public event EventHandler<LayerListEventArgs> LayerListChanged;
        public List<IDepthLayer> DepthLayers
        {
            get { return _depthLayers; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RegionsManager()
        {
            Add(_debugFlag.Initialize(ParameterText.General.DebugFlagString, "Enable output of debug messages",
                                      0));
            Add(_onCommandParameter.Initialize("OnCommand", "Send commands", String.Empty));
            Add(_backgroundLayerSelected.Initialize("BackgroundLayerSelected", "Background Layer is selected", 1));
            Add(_backgroundOrCalibrationSelected.Initialize("BackgroundOrCalibrationSelected", "Background Layer or calibration layer is selected", 1));
            _debugFlag.ValueChanged += _debugFlag_ValueChanged;
            _onCommandParameter.ValueChanged += _onCommandParameter_ValueChanged;
            // The background layer is created before any integration layer, so it starts as the
            // selected view and the two flags below start at 1.
            CreateBackgroundLayer();
            //Set background layer selected parameter to true
            _backgroundLayerSelected.Set(1);
        }


        #region IRegionsManager Members

        /// <summary>
        /// Add a new region
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public IDepthLayer AddRegion(StructIntegrationLayer layer)
        {
            // CreateDepthLayer already appends the layer to _depthLayers, so the list event below
            // includes it.
            var depthLayer = CreateDepthLayer();
            depthLayer.SetRange(layer.Range, layer.StartRange);
            depthLayer.LayerProperties = layer;
            OnLayerListChanged(new LayerListEventArgs(_depthLayers));
            // The previous layer is cleared by hand here because SetSelectedLayer only deactivates
            // the parameter holder, not the layer flag.
            if (_selectedLayer != null)
                _selectedLayer.LayerSelected = false;
            SetSelectedLayer(depthLayer);
            //Set background layer not selected
            _backgroundLayerSelected.Set(0);
            _backgroundOrCalibrationSelected.Set(0);
            return depthLayer;
        }

        /// <summary>
        /// Delete current layer
        /// </summary>
        public void DeleteRegion()
        {
            try
            {
                // The background layer and calibration layers cannot be deleted; for them the call
                // does nothing.
                var bgLayer = _selectedLayer as BackgroundDepthLayer;
                if (_selectedLayer != null && bgLayer == null)
                {
                    if (_selectedLayer.IsCalibrationLayer)
                        return;
                    _depthLayers.Remove(_selectedLayer);
                    ((DepthLayer.DepthLayer)_selectedLayer).NoLayerSelected();
                    _selectedLayer = null;
                    OnLayerListChanged(new LayerListEventArgs(_depthLayers));
                    //Set background layer selected
                    _backgroundLayerSelected.Set(1);
                    _backgroundOrCalibrationSelected.Set(1);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a delete that throws part way can leave the list
                // updated but the flags unchanged.
                MsgLog.LogDebugMessage("Exception deleting layer : " + ex.Message);
            }
        }

        /// <summary>
        /// Set selected layer or channel
        /// </summary>
        /// <param name="layer">Can be either IDepthLayer or IChannelLayer</param>
        public void SetSelected(IBaseRegion layer)
        {
            //Set the background layer selected parameter
            _backgroundLayerSelected.Set(layer is IBackgroundLayerChannel ? 1 : 0);
            //Set the Background layer or calibration selected parameter
            bool isCalibrationLayer = false;
            // Only a DepthLayerChannel tells us its owning layer, so any other region type counts
            // as non-calibration.
            DepthLayerChannel depthLayerChannel = layer as DepthLayerChannel;
            if (depthLayerChannel != null && depthLayerChannel.DepthLayer != null)
            {
                isCalibrationLayer = depthLayerChannel.DepthLayer.IsCalibrationLayer;
            }
            _backgroundOrCalibrationSelected.Set(layer is IBackgroundLayerChannel || isCalibrationLayer ? 1 : 0);
            //Set de-selected for all layers
            foreach (var depthLayer in _depthLayers)
            {
                // Deselection runs first over all layers, so afterwards at most the layer owning
                // this channel is marked selected.
                if (!depthLayer.ChannelList.Any(dlc => dlc.Equals(layer)))
                    depthLayer.LayerSelected = false;
            }
            //Set selected layer
            foreach (var depthLayer in _depthLayers)
            {
                if (depthLayer.ChannelList.Any(dlc => dlc.Equals(layer)))
                {
                    SetSelectedLayer(depthLayer);
                    depthLayer.LayerSelected = true;
                }
            }
            //When no layer is given, clear the selected layer
            if (layer == null && _depthLayers.Count > 0)
                SetSelectedLayer(null);
        }

        /// <summary>
        /// Get the current Selected layer
        /// </summary>
        /// <returns></returns>
        public IDepthLayer GetSelectedLayer()
        {
            return _selectedLayer;
        }

        /// <summary>
        /// Add background layer channel
        /// </summary>
        /// <param name="backgroundLayerChannel"></param>
        public void AddBackgroundLayerChannel(IBackgroundLayerChannel backgroundLayerChannel)
        {
            BackgroundDepthLayer bgLayer = BackgroundDepthLayer;
            if (bgLayer != null)
            {
                bgLayer.AddBackgroundLayerChannel(backgroundLayerChannel);
                // Only the first background channel selects the background layer; later channels
                // leave the current selection alone.
                if (bgLayer.ChannelList.Count == 1)//This was the first channel, set background layer as selected
                    SetSelected(backgroundLayerChannel);
            }
        }

        /// <summary>
        /// Set target detection setting for a specific layer / channel
        /// </summary>
        /// <param name="detectionSettings"></param>
        /// <param name="applyToAllChannels">When true, setting is applied to all channels for the specific layer</param>
        /// <param name="applyToAllLayers">When true, setting is applied to all layers</param>
        /// <param name="refRegion">Specifies a layer and a channel</param>
        public void SetTargetDetectionSetting(StructTargetDetectionSettings detectionSettings, bool applyToAllChannels, bool applyToAllLayers, IBaseRegion refRegion)
        {
            if (applyToAllLayers)
            {
                foreach (var depthLayer in _depthLayers)
                {
                    // refRegion.DepthLayer must not be null here. A non-calibration reference
                    // never overwrites calibration layer settings.
                    if (depthLayer.IsCalibrationLayer && !refRegion.DepthLayer.IsCalibrationLayer)
                        continue; //Only apply to a calibration layer if the reference region is also calibration layer
                    depthLayer.SetTargetDetectionSetting(detectionSettings, applyToAllChannels, refRegion.ChannelId);
                }
            }
            else
            {
                // Only the layer that owns the reference channel is changed; if no layer owns it
                // the call does nothing.
                var depthLayer = _depthLayers.FirstOrDefault(dl => dl.ChannelList.Any(dlc => dlc.Equals(refRegion)));
                if (depthLayer != null)
                    depthLayer.SetTargetDetectionSetting(detectionSettings, applyToAllChannels, refRegion.ChannelId);
            }
        }

        /// <summary>
        /// Set histogram settings for a specific layer / channel
        /// </summary>
        /// <param name="histSettings"></param>
        /// <param name="applyToAllChannels">When true, setting is applied to all channels for the specific layer</param>
        /// <param name="applyToAllLayers">When true, setting is applied to all layers</param>
        /// <param name="refRegion"></param>
        public void SetHistogramSetting(StructHistogramSettings histSettings, bool applyToAllChannels, bool applyToAllLayers, IBaseRegion refRegion)
        {
            if (applyToAllLayers)
            {
                foreach (var depthLayer in _depthLayers)
                {
                    // Unlike target detection, histogram settings are also pushed to calibration
                    // layers when applied to all layers.
                    depthLayer.SetHistogramSetting(histSettings, applyToAllChannels, refRegion.ChannelId);
                }
            }
            else
            {
                var depthLayer = _depthLayers.FirstOrDefault(dl => dl.ChannelList.Any(dlc => dlc.Equals(refRegion)));
                if (depthLayer != null)
                    depthLayer.SetHistogramSetting(histSettings, applyToAllChannels, refRegion.ChannelId);
            }

        }

        /// <summary>
        /// Returns the first BackgroundDepthLayer in the list, or null once OnReleaseServices has
        /// cleared it.
        /// </summary>
        private BackgroundDepthLayer BackgroundDepthLayer
        {
            get
            {
                BackgroundDepthLayer bgLayer = null;
                foreach (IDepthLayer layer in _depthLayers)
                {
                    bgLayer = layer as BackgroundDepthLayer;
                    if (bgLayer != null)
                        break;
                }
                return bgLayer;
            }
        }
        #endregion

        #region IPersistStateDN Members

        /// <summary>
        /// Load persistent state
        /// Method to load persistent state for a version of the most recently saved updated state. Upon return from LoadState_r, the component is responsible for retrieving and storing all persistent properties during the calls to SaveState_r.
        /// 1 IUnknown *pUnkStateContext, Pointer to a context object
        /// 2 int persistStateFlag(load = 0, import = 1, export = 2 ), Flag that alerts the callee as to the context for the load operation. It may be Load, Import, or Export.
        /// 3 IEnumUnknown *pUnkClientsEnum,Pointer to an object that implements IEnumUnknown that enables enumeration of clients. Allows the component to pass information back to a client.
        ///</summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            // Kept so that OnStop can save to the same storage at shutdown.
            _addNodeSupport = pUnkStateContext as IXmlAddNodeSupport;
            if (_addNodeSupport != null)
            {
                // Layers matched by Identity are reused, so existing objects and their channels
                // survive a reload. Unmatched old layers are simply dropped.
                var oldLayers = new List<IDepthLayer>(_depthLayers);
                BackgroundDepthLayer layer = BackgroundDepthLayer;
                //Remove all other layers than background
                _depthLayers.Clear();
                if (layer != null)
                {
                    oldLayers.Remove(layer);
                    _depthLayers.Add(layer);
                }
                // Only a plain load (flag 0) rebuilds the layers. Import and export leave just the
                // background layer in the list.
                if ((persistStateFlag == 0))
                {
                    object hKey;
                    int nStatus2 = _addNodeSupport.OpenFirstKey(out hKey);
                    while((nStatus2 >= 0))
                    {
                        IDepthLayer depthLayer = null;
                        var depthLayerStgParam = new ParamStg(hKey);
                        if (depthLayerStgParam.IsOk)
                        {
                            // A stored node without Identity gives Guid.Empty, which matches no
                            // old layer, so a fresh layer is created for it.
                            Guid identity = new Guid(depthLayerStgParam.GetStrValue("Identity", Guid.Empty.ToString()));
                            foreach (var dl in oldLayers)
                            {
                                if (dl.Identity.Equals(identity))
                                {
                                    depthLayer = dl;
                                    break;
                                }
                            }
                        }
                        if (depthLayer != null)
                        {
                            _depthLayers.Add(depthLayer);
                            oldLayers.Remove(depthLayer);//Remove from old layers
                            ((DepthLayer.DepthLayer)depthLayer).LoadState_r(hKey, persistStateFlag, pIUnkClientsEnum, out result);
                        }
                        else
                            CreateDepthLayer().LoadState_r(hKey, persistStateFlag, pIUnkClientsEnum, out result);
                        // Each layer overwrites result, so only the last layer's status is
                        // returned.
                        nStatus2 = _addNodeSupport.OpenNextKey(out hKey);
                    }
                }
                OnLayerListChanged(new LayerListEventArgs(_depthLayers));
            }
           
        }

        private DepthLayer.DepthLayer CreateDepthLayer()
        {
            var depthLayer = new DepthLayer.DepthLayer();
            depthLayer.AcquireServices(Integrator);
            _depthLayers.Add(depthLayer);
            return depthLayer;
        }

        private void CreateBackgroundLayer()
        {
            var depthLayer = new BackgroundDepthLayer();
            depthLayer.AcquireServices(Integrator);
            _depthLayers.Add(depthLayer);
        }

        
        /// <summary>
        /// SaveState_r. state saving
        /// Method used to save the persistent state that has been stored by the component during the most recent call to SaveState_r.
        /// 1 IUnknown *pUnkStateContext. Pointer to a context object defined by the client. The context object must implement IXMLDOMElement.
        /// 2 int persistStateFlag  (load = 0, import = 1, export = 2),Flag that alerts the callee to the context for the save operation.
        /// 3 IEnumUnknown *pUnkClientsEnum, Pointer to an enumerator that can be used to relay information back to the client.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            var xmlStorage = pUnkStateContext as IXmlAddNodeSupport;
            if (_closingDown)
                return;
            result = InternalSaveState(xmlStorage, persistStateFlag, pIUnkClientsEnum);
        }

        private int InternalSaveState(IXmlAddNodeSupport xmlStorage, int persistStateFlag, object pIUnkClientsEnum)
        {
            int nStatus = 0;
            if (xmlStorage != null)
            {
                // The storage is cleared even for non-load flags, so saving with import or export
                // writes no layers.
                xmlStorage.ClearNodes();
                if ((persistStateFlag == 0))
                {
                    foreach (var depthLayer in _depthLayers)
                    {
                        // The background layer is never persisted; it is always recreated by the
                        // constructor.
                        if (depthLayer is BackgroundDepthLayer)
                            continue;
                        // Each layer writes inside its own "DepthLayer" key, which LoadState_r
                        // walks with OpenFirstKey and OpenNextKey.
                        xmlStorage.AppendKey("DepthLayer");
                        ((IPersistStateDN)depthLayer).SaveState_r(xmlStorage, persistStateFlag, pIUnkClientsEnum, out nStatus);
                        ((IStructuredParameterStorageDN)xmlStorage).LeaveKey_r();
                    }
                }
            }
            return nStatus;
        }

        #endregion

        private void SetSelectedLayer(IDepthLayer newLayer)
        {
            if (_selectedLayer != null)
            {
                // Reselecting the same layer skips deactivation and reactivation of the parameter
                // holder.
                if (_selectedLayer.Equals(newLayer))
                    return;
                _selectedLayerParameterHolder.DeActivateLayer();
            }
            _selectedLayer = newLayer;
            if (newLayer != null)
                newLayer.LayerSelected = true;
            FindSelectedChannel();
        }

        private void FindSelectedChannel()
        {
            if (_selectedLayer != null)
            {
                _selectedLayerParameterHolder.SetSelectedLayer(_selectedLayer);
            }
        }

        private void SelectedChannelId_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _selectedLayerParameterHolder.ChangeViewId(_selectedChannelId.GetValue());
        }

        //Clear range history when sounder goes inactive
        private void MainOperation_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Compared by string against the sounder's main operation value.
            if (args.parameterValue.ToString() == "Inactive")
            {
                foreach (var depthLayer in _depthLayers)
                {
                    var layer = depthLayer as DepthLayer.DepthLayer;
                    if (layer != null)
                        layer.ClearRangeHistory();
                }
            }

        }

        #region Events
        internal void OnLayerListChanged(LayerListEventArgs e)
        {
            EventHandler<LayerListEventArgs> handler = LayerListChanged;
            if (handler != null) handler(this, e);
        }
        
        private void _debugFlag_ValueChanged(int parameterValue, ulong time)
        {
        }

        private void _onCommandParameter_ValueChanged(string parameterValue, ulong time)
        {
            switch (parameterValue)
            {
                case "New":
                    break;
                case "Properties":
                    break;
                case "Delete":
                    DeleteRegion();
                    break;
                default:
                    break;
            }
            // The command parameter resets to empty so the same command can fire again later.
            // Setting it raises this handler once more with an empty value, which falls to
            // default.
            _onCommandParameter.Set(String.Empty);
            return;
        }
        #endregion


        #region ComponentControl
        /// <summary>
        /// Acquire your provided and needed services here.
        /// </summary>
        protected override bool OnAcquireServices()
        {
            _selectedLayerParameterHolder.Name = "SelectedLayer";
            _selectedLayerParameterHolder.AcquireServices(Integrator);
            _parameterServer = LocateService<IParameterServerDN>();
            _paramSet = new ParameterProxySet(_parameterServer);
            // The selected channel path is built from the window manager mode control; changes are
            // forwarded to the selected layer holder.
            _paramSet.Add(_selectedChannelId.Initialize("WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + "/SelectedChannelId"));
            _paramSet.Add(_mainOperation.Initialize(EKText.SounderOperationControlString + "/" + EKText.MainOperationString));
            _selectedChannelId.ValueChangeEvent += SelectedChannelId_ValueChangeEvent;
            _mainOperation.ValueChangeEvent += MainOperation_ValueChangeEvent;
            _paramSet.Subscribe("Local");
            return true;
        }

        /// <summary>
        /// Start all the threads used. Acquire any (system) resources needed by your component.
        /// </summary>
        protected override bool OnStart()
        {
            return true;
        }

        /// <summary>
        /// Stop all the threads used. Release all the (system) resources acquired by your component.
        /// </summary>
        protected override bool OnStop()
        {
            // The save happens before _closingDown is set, because SaveState_r is skipped
            // afterwards.
            InternalSaveState(_addNodeSupport, 0, null);
            foreach (var depthLayer in _depthLayers)
                ((IComponentRunControl)depthLayer).Stop();
            _closingDown = true;
            return true;
        }

        /// <summary>
        /// Release any (private) services acquired in OnAcquireServices
        /// </summary>
        protected override bool OnReleaseServices()
        {
            foreach (var depthLayer in _depthLayers)
            {
                ((IComponentRunControl)depthLayer).ReleaseServices();
            }
            _depthLayers.Clear();
            CleanupParameters();
            ((IComponentRunControl)_selectedLayerParameterHolder).ReleaseServices();
            return true;
        }


        /// <summary>
        /// return child components
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable GetChildren()
        {
            var list = new List<object>();
            list.AddRange(_depthLayers);
            list.Add(_selectedLayerParameterHolder);
            return list;
        }

        #endregion
    }
}
