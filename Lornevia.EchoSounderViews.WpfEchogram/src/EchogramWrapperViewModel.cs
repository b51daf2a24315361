/*
 * Hosts an echogram control as a layer view model. It reads the ping identity and display options
 * from configuration, and on Start it connects the control to a fan subscription controller, to
 * ping configuration notifications and to a set of shared parameters. There are two paths. When
 * the control reports itself as a sonar echogram, fan parcels and ping events are forwarded to
 * ProgressSubscriber tagged with EchoCookie. Otherwise a SubscriptionController feeds the control
 * and a pane view host is built on the control's parent canvas. Range, TVG, gain, dead zone and
 * color scale values are pushed into the control through SetParameter_r, and the last values are
 * cached so repeats are skipped. LoadState must run before Start for stored pane state to be
 * restored, and Stop undoes the subscriptions and handlers that Start added.
 */
namespace Lornevia.EchoSounderViews.WpfEchogram
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Interop;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.EnumDefinition;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Logging;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces.GlobalStringRepository;
    using Lornevia.EchoSounderViews.WpfEchogram.Echogram;
    using Utility.Configuration;

    /// <summary>
    /// Exported through MEF both as an ILayerViewModel and by view-model name. MEF fills the
    /// imported properties at the end of the class before it calls OnImportsSatisfied.
    /// </summary>
    [Export(typeof(ILayerViewModel))]
    [ExportViewModel("EchogramWrapperViewModel")]
    public class EchogramWrapperViewModel : LayerViewModelBase, IActiveViewItemProvider, IPartImportsSatisfiedNotification, IChannelWindowInfo, IPingConfigurationSubscriber
    {
        /// <summary>
        /// Fan subscription controller created in Start for this ping name and type. It is null
        /// before Start, after Stop, or when no factory resolves, and OnVisibilityChanged does
        /// nothing while it is null.
        /// </summary>
        private IFanSubscriptionController _controller;
        private int _horizontalScroll;
        /// <summary>
        /// Last range sent to the control as RangeString. It starts at 0, so NotifyNewConfiguration
        /// treats any value under 0.01 as not yet set and reads the range whatever the hint says.
        /// </summary>
        private double _lastRange;
        private string _pingName;
        /// <summary>
        /// Key passed to Subscribe and Unsubscribe; the same value must be used for both so that
        /// the pair matches.
        /// </summary>
        private int _pingId;
        /// <summary>
        /// When true, the fan subscription is held only while the layer is visible. Start, Stop and
        /// OnVisibilityChanged all apply the same visibility test so that subscribe and unsubscribe
        /// calls stay paired.
        /// </summary>
        private bool _closeOnHide;
        /// <summary>
        /// Set after the first ping start is forwarded. From then on the range comes from ping
        /// start events, and NotifyNewConfiguration stops reading it from the configuration.
        /// </summary>
        private bool _dataRecieved;
        private bool _upwardLooking;
        private IHierarchicalParameterStg _paramStg;
        /// <summary>
        /// Exists only for non-sonar echograms with a workspace data model. When present, it takes
        /// over ping start handling and follows layer visibility.
        /// </summary>
        private SubscriptionController _subscriptionController;
        /// <summary>
        /// Copied from EchogramView.SonarEchogram. It selects between the progress-subscriber path
        /// and the subscription-controller and pane path.
        /// </summary>
        private bool _sonarEchogram;
        /// <summary>
        /// True while the shared selected-view name equals this view's ping name. It gates
        /// PaneViewValueChangeEvent so that only the selected view opens panes.
        /// </summary>
        private bool _selectedView;
        private IPaneViewHost _paneViewHost;
        /// <summary>
        /// PaneViews key kept by LoadState until Start restores the pane state from it, then
        /// cleared.
        /// </summary>
        private IParamStg _paneViewStorage;
        private double _paneOpacity = 0.5;

        private string _bearingPaneName = "BearingPane";
        private string _heavePaneName = "HeavePane";
        private string _anglesPaneName = "AnglesPane";
        private string _singleTargetStatisticsPaneName = "SingleTargetStatisticsPane";
        private string _TSTargetStatisticsPaneName = "TSTargetStatisticsPane";
        private string _beamFormedDirectionPaneName = "BeamFormedDirectionPane";
        private string _temperaturePaneName = "TemperaturePane";
        private string _SVPaneName = "SVPane";
        private string _TargetMotionPaneName = "TargetMotionPane";

        /// <summary>
        /// Groups the proxies below so that Start can subscribe them in one call and Stop can
        /// unsubscribe them together.
        /// </summary>
        private ParameterProxySet _paramSet;
        /// <summary>
        /// Each proxy is bound to a parameter path in Start. Its ValueChangeEvent handler forwards
        /// changes to the echogram control or the pane host.
        /// </summary>
        private readonly IntParameterProxy _biomassPane = new IntParameterProxy();
        private readonly IntParameterProxy _tsDistributionPane = new IntParameterProxy();
        private readonly IntParameterProxy _singleTargetPositionPane = new IntParameterProxy();
        private readonly IntParameterProxy _zoomPane = new IntParameterProxy();
        private readonly IntParameterProxy _echogramTooltipFlag = new IntParameterProxy();
        private readonly IntParameterProxy _displayGain = new IntParameterProxy();
        private readonly IntParameterProxy _echogramOrientation = new IntParameterProxy();
        private readonly StringParameterProxy _selectedName = new StringParameterProxy();
        private readonly DoubleParameterProxy _paneTransparency = new DoubleParameterProxy();

        /// <summary>
        /// Sets ChannelId through its property and fills the scroll table. The table maps the
        /// horizontal scroll settings 1, 2, 4 and 8 to advance speeds 0 to 3, so for example a
        /// scroll of 4 is sent as advance speed 2.
        /// </summary>
        public EchogramWrapperViewModel()
        {
            PartName = "EchogramWrapperViewModel";
            ChannelId = string.Empty;

            // Field initializers run before the constructor body, so the dictionary declared
            // further down already exists here.
            _scrollDictionary.Add(1, 0);
            _scrollDictionary.Add(2, 1);
            _scrollDictionary.Add(4, 2);
            _scrollDictionary.Add(8, 3);

            ShowLayer = true;
        }

        private string _channelId;
        /// <summary>
        /// Starting value of the TVG cache. A configured TvgA within 0.1 of this value is not sent
        /// to the control.
        /// </summary>
        private double _lastTvg = 20;
        /// <summary>
        /// A negative value means no gain has been received yet, which forces the gain branch in
        /// NotifyNewConfiguration whatever the hint. DisplayGainValueChangeEvent recomputes the
        /// color scale from this cached value.
        /// </summary>
        private double _lastAmpGain = -1;
        private Dictionary<int, int> _scrollDictionary = new Dictionary<int, int>();
        /// <summary>
        /// Fixed term subtracted in SetNewGain when the color scale minimum is computed.
        /// </summary>
        private double _gainOffset = 25;
        private string _pingType = CommonAndInterfaces.ManagedInterfaces.PingType.Horizontal;
        /// <summary>
        /// Filled by OnImportsSatisfied and exposed live through ViewItems. LoadConfiguration and
        /// LoadState look entries up by key and skip them when they are absent.
        /// </summary>
        private readonly Dictionary<string, ActiveViewItem> _activeMenuItemList = new Dictionary<string, ActiveViewItem>();

        /// <summary>
        /// Reads the ping identity and flags from paramStg, passes the storage to the control, and
        /// keeps a clone. It then refreshes the selected-view menu item and the legend visibility
        /// before calling the base implementation, whose result it returns.
        /// </summary>
        public override bool LoadConfiguration(IHierarchicalParameterStg paramStg)
        {
            _pingType = paramStg.GetValue("PingType", CommonAndInterfaces.ManagedInterfaces.PingType.Horizontal);
            _pingName = paramStg.GetValue("PingName", String.Empty);
            _pingId = paramStg.GetValue("PingId", 0);
            _closeOnHide = paramStg.GetValue<bool>("CloseOnHide", false);
            _upwardLooking = paramStg.GetValue<bool>("UpwardLooking", false);

            if (this.EchogramControl != null)
            {
                EchogramControl.LoadConfiguration(paramStg);
            }

            // The clone is moved up one level before BearingLineLegendVisible is read, so that
            // flag is read through the clone rather than from paramStg at its own position.
            _paramStg = paramStg.Clone("Dummy");
            _paramStg.NavigateUp();

            // An empty PingName falls back to the ping type. Fan lookups then use the type, so a
            // PingType of X with no PingName looks up fan X-H.
            if (string.IsNullOrEmpty(_pingName))
                _pingName = _pingType;

            // The item exists only once OnImportsSatisfied has run. It was created with the ping
            // name known at that time, so it is refreshed here with the name just loaded.
            if (_activeMenuItemList.ContainsKey("SelectedViewName"))
            {
                ActiveViewItem item = _activeMenuItemList["SelectedViewName"];
                item.CurrentValue = _pingName;
                item.DefaultValue = EchogramControl;
            }
            var bearingLineLegendVisible = _paramStg.GetValue("BearingLineLegendVisible", false);
            // Hidden, unlike Collapsed, keeps the legend's layout space when the legend is turned
            // off.
            if (bearingLineLegendVisible)
                BearingLineLegendVisibility = Visibility.Visible;
            else
                BearingLineLegendVisibility = Visibility.Hidden;
            // BearingLineLegendVisibility is an auto-property that raises no change notification,
            // so the notification is raised here by hand.
            OnPropertyChanged("BearingLineLegendVisibility");

            return base.LoadConfiguration(paramStg);
        }

        public Visibility BearingLineLegendVisibility { get; set; }

        /// <summary>
        /// Loads the regions manager, prepares the control (window info, upward looking, services),
        /// subscribes to ping configuration and applies the initial color scale. With a workspace
        /// data model it then creates the fan controller, subscribes when required, chooses the
        /// sonar or pane path and binds the shared parameter proxies. It returns false only when a
        /// subscription is needed but no controller exists, and in that case the proxies are never
        /// bound.
        /// </summary>
        public override bool Start()
        {
            // Assembly.LoadFrom throws when the file is missing instead of returning null.
            // CreateInstance returns null for an unknown type name, which leaves
            // IntegrationControl null.
            var intFile = Assembly.LoadFrom(ApplicationProperties.ApplicationBinPath + "\\RegionsManager.dll");
            if (intFile != null)
            {
                IntegrationControl = (IParameterProviderDN)intFile.CreateInstance("Lornevia.EchoSounderViews.RegionsManager.IntegrationControl.IntegrationControl");
            }

            if (this.EchogramControl != null)
            {
                IScreenWindow screenWindow = this.EchogramControl as IScreenWindow;
                if (screenWindow != null)
                {
                    // Hands the control this object as its IChannelWindowInfo, so ChannelId and
                    // overlay calls from the control reach this view model.
                    screenWindow.SetWindowInfo(this);
                }
                IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
                // Upward looking is applied before AcquireServices, so the control already has its
                // orientation when it starts using services.
                if (par != null && _upwardLooking)
                {
                    int tmpErr;
                    par.SetParameter_r(EKText.UpwardLookingString, true, out tmpErr);
                }
                this.EchogramControl.AcquireServices(ServiceProvider);

                EchogramView echogramView = this.EchogramControl as EchogramView;
                if (echogramView != null)
                {
                    _sonarEchogram = echogramView.SonarEchogram;
                }

                // Only non-sonar controls get a SubscriptionController, and only when a workspace
                // data model was imported.
                if (!_sonarEchogram && WorkspaceDataModel != null)
                {
                    _subscriptionController = new SubscriptionController(ServiceProvider, this.EchogramControl);
                }

                // The service is looked up as IPingModeManager and used only if it also implements
                // IPingConfigurationProvider. Reading the current configuration straight after
                // subscribing, with the Any hint, makes NotifyNewConfiguration apply every branch
                // once rather than waiting for the next change.
                IPingConfigurationProvider pingConfigurationProvider = ServiceProvider.GetService(typeof (IPingModeManager)) as IPingConfigurationProvider;
                if (pingConfigurationProvider != null)
                {
                    pingConfigurationProvider.AddPingConfigurationSubscriber(this);
                    object config;
                    pingConfigurationProvider.GetCurrentPingConfiguration(out config);
                    NotifyNewConfiguration(config, ConfigurationDatasetHint.AnyString);
                }
                // Re-applies the color span and minimum from the values attached in
                // OnImportsSatisfied now that the control has its services. For example, a maximum
                // of -10 and a range of 40 give a span of 40 and a minimum of -50.
                DynamicRangeValueChangeEvent(DynamicRange);
                MaximumValueValueChangeEvent(MaximumValue);
               
            }

            if (WorkspaceDataModel != null)
            {
                EchogramView wpfEchogram = this.EchogramControl as EchogramView;
                if (wpfEchogram != null)
                {
                    _sonarEchogram = wpfEchogram.SonarEchogram;
                }
                
                // Covers the case where the earlier block did not create the controller, without
                // creating a second one.
                if (!_sonarEchogram && _subscriptionController == null)
                {
                    _subscriptionController = new SubscriptionController(ServiceProvider, this.EchogramControl);
                }

                IFanSubscriber subscriber = null;
                IFanSubscriptionFactory subscriptionFactory = this.WorkspaceDataModel.ServiceRepository.Resolve<IFanSubscriptionFactory>();
                if (subscriptionFactory != null)
                {
                    // The controller is keyed by ping name and type. The resulting fan
                    // subscription delivers PingStartEvent to both paths.
                    _controller = subscriptionFactory.CreateController(String.Empty, _pingName, _pingType);
                }

                // Subscribes now if the layer is visible or stays subscribed when hidden.
                // Otherwise the subscription controller is marked not visible, and
                // OnVisibilityChanged subscribes when the layer is shown.
                if (IsVisible || !_closeOnHide)
                {
                    if (_controller != null)
                    {
                        subscriber = _controller.Subscribe(String.Empty, _pingId);
                    }
                    else
                    {
                        MsgLog.LogMaintenanceMessage("Echogram failed to create controller for " + _pingType);
                        return false;
                    }

                    _controller.PingStartEvent += ControllerPingStartEvent;
                }
                else
                {
                    if (_subscriptionController != null)
                    {
                        _subscriptionController.LayerVisible = false;
                    }
                }

                if (_sonarEchogram)
                {
                    if (IsVisible || !_closeOnHide)
                    {
                        _controller.PingFinished += ControllerPingFinished;
                        if (subscriber != null)
                        {
                            subscriber.FanParcel += ControllerFanParcel;

                        }
                    }
                    // Combines the subscribed, processed and rendered flags into one cookie that
                    // tags every NotifyPing call made to ProgressSubscriber.
                    EchoCookie = (int)(RegistrationCookie.ERegState_Subscribed | RegistrationCookie.ERegState_Processed | RegistrationCookie.ERegState_Rendered);

                    if (EchogramControl != null)
                    {
                        EchogramControl.Start();
                    }                
                }
                else
                {
                    // Non-sonar path. It loads the pane host, sets the control and its current
                    // layer to user scatter and pelagic types, hands over the fish species
                    // provider and enables the biomass option on the data model.
                    int tmpErr;
                    Assembly fi = Assembly.LoadFrom(ApplicationProperties.ApplicationBinPath + "\\Modes.dll");
                    _paneViewHost = fi.CreateInstance("Lornevia.Modes.PaneViewHost") as IPaneViewHost;

                    wpfEchogram.FishSpecies = FishSpecies as IParameterProviderDN;

                    wpfEchogram.SetParameter_r(EKText.ScatterTypeString, "User", out tmpErr);
                    wpfEchogram.SetParameter_r(EKText.EchogramTypeString, "Pelagic", out tmpErr);

                    IParameterProviderDN layer = wpfEchogram.CurrentLayer;
                    if (layer != null)
                    {
                        layer.SetParameter_r(EKText.LayerTypeString, EKText.PelagicString, out tmpErr);
                    }

                    if (_paneViewHost != null)
                    {
                        _paneViewHost.SetSelectedControl((IParameterProviderDN)EchogramControl);
                    }

                    ((EchogramDataModel)wpfEchogram.World2View).BiomassOption = true;                    
                }
                // Pane views are built only when the control sits directly in a Canvas. The parent
                // panel hosts the panes, and the pane state kept by LoadState is applied right
                // after they are created.
                if (!_sonarEchogram && _paneViewHost != null)
                {
                    UserControl me = EchogramControl as UserControl;
                    if (me != null && me.Parent is System.Windows.Controls.Canvas)
                    {
                        IPaneViewSource paneViewSource = EchogramControl as IPaneViewSource;
                        _paneViewHost.Create(ChannelId, ServiceProvider, me.Parent as Panel, (IParameterProviderDN)EchogramControl, null, paneViewSource);
                        _paneViewHost.LoadPaneState(_paneViewStorage);
                    }
                }
                // The stored pane state is consumed once, whether or not it was applied, so a
                // later Start without LoadState does not reapply it.
                _paneViewStorage = null;

                // Binds each proxy to its parameter path on the parameter server, then attaches
                // handlers before the single Subscribe call.
                _paramSet = new ParameterProxySet(ServiceProvider.GetService(typeof(IParameterServerDN)));
                _paramSet.Add(_biomassPane.Initialize("WindowManager/ViewManager/ActiveViewController/BiomassPane"));
                _paramSet.Add(_tsDistributionPane.Initialize("WindowManager/ViewManager/ActiveViewController/DistributionPane"));
                _paramSet.Add(_singleTargetPositionPane.Initialize("WindowManager/ViewManager/ActiveViewController/TargetPositionPane"));
                _paramSet.Add(_zoomPane.Initialize("WindowManager/ViewManager/ActiveViewController/ZoomPane"));
                _paramSet.Add(_echogramTooltipFlag.Initialize("WindowManager/ViewManager/ActiveViewController/EchogramTooltipFlag"));
                _paramSet.Add(_displayGain.Initialize("SonarProcessingMgr/DisplayGain"));
                _paramSet.Add(_echogramOrientation.Initialize("WindowManager/ViewManager/ActiveViewController/EchogramOrientation"));
                _paramSet.Add(_selectedName.Initialize("WindowManager/ViewManager/ActiveViewController/SelectedViewName"));
                _paramSet.Add(_paneTransparency.Initialize("WindowManager/PaneTransparency"));

                // The four pane proxies share one handler. The Name attribute of the changed
                // parameter tells it which pane to click.
                _biomassPane.ValueChangeEvent += PaneViewValueChangeEvent;
                _tsDistributionPane.ValueChangeEvent += PaneViewValueChangeEvent;
                _singleTargetPositionPane.ValueChangeEvent += PaneViewValueChangeEvent;
                _zoomPane.ValueChangeEvent += PaneViewValueChangeEvent;
                _displayGain.ValueChangeEvent += DisplayGainValueChangeEvent;
                _echogramTooltipFlag.ValueChangeEvent += EchogramTooltipFlag_ValueChangeEvent;
                _echogramOrientation.ValueChangeEvent += EchogramOrientation_ValueChangeEvent;
                _selectedName.ValueChangeEvent += SelectedName_ValueChangeEvent;
                _paneTransparency.ValueChangeEvent += _paneTransparency_ValueChangeEvent;

                _paramSet.Subscribe("Local");
            }

            return true;
        }

        /// <summary>
        /// Runs when the shared SelectedViewName parameter changes. A visible view becomes selected
        /// only if the new name equals its ping name, and then it stores its control on the
        /// parameter as the ViewControl attribute. Any other name clears the selection, which stops
        /// pane clicks from reaching this view.
        /// </summary>
        private void SelectedName_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Hidden views ignore the change and keep their previous selection state.
            if (IsVisible == false)
                return;

            _selectedView = false;
            if (_pingName == args.parameterValue.ToString())
            {
                IParameterDN parDN = args.parameterObject as IParameterDN;
                if (parDN != null)
                {
                    int err;
                    string reason;
                    parDN.SetAttribute_r("ViewControl", EchogramControl, out err, out reason);
                }
                _selectedView = true;
            }
        }

        /// <summary>
        /// Only changes from elsewhere are applied. A value of 1 turns upward looking on, and any
        /// other value turns it off.
        /// </summary>
        private void EchogramOrientation_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (!args.IsLocalChange)
            {
                _upwardLooking = (1 == (int) args.parameterValue);
                IParameterProviderDN dn = EchogramControl as IParameterProviderDN;

                int tmpErr;
                if (dn != null)
                    dn.SetParameter_r(EKText.UpwardLookingString, _upwardLooking, out tmpErr);
            }

        }

        /// <summary>
        /// Forwards the tooltip flag unchanged to the control under the same parameter name.
        /// </summary>
        private void EchogramTooltipFlag_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            IParameterProviderDN dn = EchogramControl as IParameterProviderDN;

            int tmpErr;
            if (dn != null)
                dn.SetParameter_r("EchogramTooltipFlag", args.parameterValue, out tmpErr);
        }

        /// <summary>
        /// Turns a transparency percentage into opacity; for example, 30 gives 1 - 0.3 = 0.7. Local
        /// changes are skipped.
        /// </summary>
        void _paneTransparency_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (!args.IsLocalChange)
                PaneOpacity = 1 - Convert.ToDouble(args.parameterValue)/100.0;
        }

        /// <summary>
        /// Tears down in turn the subscription controller, the fan subscription with its controller
        /// events, the control's services and the parameter proxies, then calls the base
        /// implementation.
        /// </summary>
        public override bool Stop()
        {
            if (_subscriptionController != null)
            {
                _subscriptionController.Terminate();
                _subscriptionController = null;
            }

            if (_controller != null)
            {
                // Unsubscribes only under the same visibility and close-on-hide test that Start
                // and OnVisibilityChanged use to subscribe, so calls stay paired.
                if (IsVisible || !_closeOnHide)
                {
                    IFanSubscriber subscriber = _controller.Unsubscribe(String.Empty, _pingId);
                    if (subscriber != null)
                    {
                        subscriber.FanParcel -= ControllerFanParcel;
                    }
                }
                _controller.PingStartEvent -= ControllerPingStartEvent;
                _controller.PingFinished -= ControllerPingFinished;
                _controller = null;
            }

            if (EchogramControl != null)
            {
                EchogramControl.ReleaseServices();
            }

            if (_paramSet != null)
            {
                _paramSet.Unsubscribe();

                _biomassPane.ValueChangeEvent -= PaneViewValueChangeEvent;
                _tsDistributionPane.ValueChangeEvent -= PaneViewValueChangeEvent;
                _singleTargetPositionPane.ValueChangeEvent -= PaneViewValueChangeEvent;
                _zoomPane.ValueChangeEvent -= PaneViewValueChangeEvent;
                _displayGain.ValueChangeEvent -= DisplayGainValueChangeEvent;
                _echogramTooltipFlag.ValueChangeEvent -= EchogramTooltipFlag_ValueChangeEvent;
                _echogramOrientation.ValueChangeEvent -= EchogramOrientation_ValueChangeEvent;
                _selectedName.ValueChangeEvent -= SelectedName_ValueChangeEvent;
                _paneTransparency.ValueChangeEvent -= _paneTransparency_ValueChangeEvent;
            }

            _paramStg = null;

            return base.Stop();
        }

        /// <summary>
        /// With close-on-hide set, subscribes when the layer is shown and unsubscribes when it is
        /// hidden, following the same sonar or non-sonar split as Start. Without a controller or
        /// close-on-hide, the subscription is permanent and nothing changes.
        /// </summary>
        protected override void OnVisibilityChanged(bool isVisible)
        {
            if (this._controller == null || !_closeOnHide)
                return;

            // A control that is not an EchogramView is treated as a sonar echogram here.
            var sonarEchogram = true;
            EchogramView wpfEchogram = this.EchogramControl as EchogramView;
            if (wpfEchogram != null)
            {
                sonarEchogram = wpfEchogram.SonarEchogram;
            }

            if (IsVisible)
            {
                IFanSubscriber subscriber = this._controller.Subscribe(String.Empty, _pingId);
                _controller.PingStartEvent += ControllerPingStartEvent;
                if (sonarEchogram)
                {
                    _controller.PingFinished += ControllerPingFinished;

                    if (subscriber != null)
                    {
                        subscriber.FanParcel += ControllerFanParcel;
                    }
                }
                else
                {
                    _subscriptionController.LayerVisible = true;
                }
            }
            else
            {
                IFanSubscriber subscriber = this._controller.Unsubscribe(String.Empty, _pingId);
                _controller.PingStartEvent -= ControllerPingStartEvent;
                if (sonarEchogram)
                {
                    _controller.PingFinished -= ControllerPingFinished;

                    if (subscriber != null)
                    {
                        subscriber.FanParcel -= ControllerFanParcel;
                    }
                }
                else
                {
                    _subscriptionController.LayerVisible = false;
                }
            }
        }

        /// <summary>
        /// Forwards each fan parcel to the progress subscriber tagged with EchoCookie. It is
        /// attached only on the sonar path.
        /// </summary>
        private void ControllerFanParcel(object sender, FanParcelEventArgs e)
        {
            if (ProgressSubscriber != null)
            {
                ProgressSubscriber.NotifyPingData(EchoCookie, e);
            }
        }

        /// <summary>
        /// Signals the end of a ping to the progress subscriber with no payload.
        /// </summary>
        private void ControllerPingFinished(object sender, EventArgs e)
        {
            if (ProgressSubscriber != null)
            {
                ProgressSubscriber.NotifyPingFinished(EchoCookie, null);
            }
        }

        /// <summary>
        /// With a subscription controller, only that controller is told about the ping start.
        /// Otherwise the start goes to the progress subscriber, and a changed range is pushed to
        /// the control. Differences of 0.0001 or less are ignored, so 100.00005 after 100 is not
        /// sent.
        /// </summary>
        private void ControllerPingStartEvent(object sender, PingStartEventArgs e)
        {
            if (_subscriptionController != null)
            {
                _subscriptionController.PingStarted();
            }
            else
            {
                if (ProgressSubscriber != null)
                {
                    ProgressSubscriber.NotifyPingStarted(EchoCookie, e.PingInfo, e.DatasetGroup, String.Empty);
                    // Range is updated before subscribers are notified in nav-to-first-ping case only.
                    if (e.PingRange != null && Math.Abs(_lastRange - (double) e.PingRange) > 0.0001)
                    {
                        int tmpErr;
                        IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
                        if (par != null)
                        {
							par.SetParameter_r(EKText.RangeString, (double)e.PingRange, out tmpErr);
                        }

                        _lastRange = (double)e.PingRange;
                    }

                    // From here on, NotifyNewConfiguration no longer applies ranges from the
                    // configuration.
                    _dataRecieved = true;
                }
            }
        }

        /// <summary>
        /// Recomputes the color scale from the new display gain and the last amplifier gain.
        /// </summary>
        private void DisplayGainValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            SetNewGain(_lastAmpGain);
        }

        /// <summary>
        /// Opens a pane only for the selected, visible view, and only when the parameter changed to
        /// 1.
        /// </summary>
        private void PaneViewValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (_paneViewHost != null && _selectedView && IsVisible && ((int) args.parameterValue) == 1)
            {
                _paneViewHost.ClickPanes((string)args.Attributes["Name"].Value);
            }
        }

        /// <summary>
        /// Parses the menu value as a base-10 integer, where a null string gives 0. A value from 1
        /// to 8 switches the horizontal axis to history time and sends the advance speed looked up
        /// in the scroll table, so for example 8 sends 3. Other values are stored but not applied.
        /// The value is returned unchanged.
        /// </summary>
        private object OnHorizontalScrollChanged(object value)
        {
            _horizontalScroll = Convert.ToInt32((string)value, 10);
            if (_horizontalScroll <= 8 && _horizontalScroll > 0)
            {
                int tmpErr;
                IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
                if (par != null)
                {
                    par.SetParameter_r(EKText.HorizontalAxisString, (int)HorizontalAxisType.HistoryTime, out tmpErr);
                    par.SetParameter_r(EKText.AdvanceSpeedString, _scrollDictionary[_horizontalScroll], out tmpErr);
                }
            }

            return value;
        }

        /// <summary>
        /// Sets the color span to the range and the minimum to the maximum minus the range. A
        /// maximum of -10 and a range of 40 give a span of 40 and a minimum of -50.
        /// </summary>
        private object DynamicRangeValueChangeEvent(object value)
        {
            DynamicRange = (int)value;
            
            int tmpErr;
            IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
            if (par != null)
            {
                par.SetParameter_r(EKText.ColorSpanString, DynamicRange, out tmpErr);
                par.SetParameter_r(EKText.ColorScaleMinString, (double)MaximumValue - DynamicRange, out tmpErr);
            }
            return value;
        }

        /// <summary>
        /// Changes only the color scale minimum and keeps the current span; for example, a new
        /// maximum of 0 with a range of 40 gives -40.
        /// </summary>
        private object MaximumValueValueChangeEvent(object value)
        {
            MaximumValue = (int)value;
            int tmpErr;
            IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
            if (par != null)
            {
                par.SetParameter_r(EKText.ColorScaleMinString, (double)MaximumValue - DynamicRange, out tmpErr);
            }
            return value;
        }

        /// <summary>
        /// Stores the threshold and sends it to the control as the threshold index.
        /// </summary>
        private object ColorThresholdValueChangeEvent(object value)
        {
            ColorThreshold = (int)value;
            int tmpErr;
            IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
            if (par != null)
            {
                par.SetParameter_r(EKText.ThresholdIndexString, ColorThreshold, out tmpErr);
            }

            return value;
        }

        /// <summary>
        /// Passes the ping filter state through to the control unchanged.
        /// </summary>
        private object OnPingPingFilterChanged(object value)
        {
            int tmpErr;
            IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
            if (par != null)
            {
                par.SetParameter_r(EKText.EchogramPingFilterStateString, value, out tmpErr);
            }

            return value;
        }

        /// <summary>
        /// Unlike SelectedName_ValueChangeEvent, sets the ViewControl attribute on the control
        /// itself cast to IParameterDN. It skips that step if the control does not implement the
        /// interface, but still marks the view as selected.
        /// </summary>
        private object OnSelectedName_ValueChange(object value)
        {
            if (IsVisible == false)
                return value;

            _selectedView = false;
            if (_pingName == (string)value)
            {
                int err;
                string reason;
                IParameterDN parDN = this.EchogramControl as IParameterDN;
                if (parDN != null)
                {
                    parDN.SetAttribute_r("ViewControl", EchogramControl, out err, out reason);
                }
                _selectedView = true;
            }
            return value;
        }

        /// <summary>
        /// Restores the horizontal scroll, defaulting to "1", and keeps the PaneViews key for
        /// Start. When the menu item exists, the value is applied to the control at once; otherwise
        /// only the parsed number is kept. A non-numeric stored string makes the parse throw.
        /// </summary>
        public override bool LoadState(IParamStg paramStg, bool isFactoryDefault)
        {
            if (paramStg != null)
            {
                if (_activeMenuItemList.ContainsKey("HorizontalScroll"))
                {
                    _activeMenuItemList["HorizontalScroll"].CurrentValue = paramStg.GetStrValue("HorizontalScroll", "1");
                    OnHorizontalScrollChanged(_activeMenuItemList["HorizontalScroll"].CurrentValue);
                }
                else
                {
                    _horizontalScroll = Convert.ToInt32(paramStg.GetStrValue("HorizontalScroll", "1"), 10);
                }

                this._paneViewStorage = new ParamStg(paramStg.OpenKey("PaneViews"));
                
            }
            return true;
        }

        /// <summary>
        /// Writes the horizontal scroll and, when a pane host exists, the pane state under
        /// PaneViews. These are the keys LoadState reads back.
        /// </summary>
        public override bool SaveState(IParamStg paramStg)
        {
            if (paramStg != null)
            {
                paramStg.SetStrValue("HorizontalScroll", _horizontalScroll.ToString());
                if (_paneViewHost != null)
                {
                    _paneViewHost.SavePaneState(new ParamStg(paramStg.OpenKey("PaneViews")));
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers affect this view model.
        /// </summary>
        public Dictionary<string, ActiveViewItem> ViewItems
        {
            get
            {
                return _activeMenuItemList;
            }
        }

        /// <summary>
        /// Builds the menu items once the MEF imports are set. Local items cover scroll, ping
        /// filter and selected view. Three global items are attached through
        /// GlobalViewItemProvider, and their returned values seed MaximumValue, DynamicRange and
        /// ColorThreshold. The threshold reaches the control at once, while the maximum and range
        /// wait for Start. Dictionary.Add throws on a duplicate key, so a second call would fail.
        /// </summary>
        public void OnImportsSatisfied()
        {
            _activeMenuItemList.Add("HorizontalScroll", new ActiveViewItem("HorizontalScroll")
                                                            {
                                                                CurrentValue = _horizontalScroll.ToString(),
                                                                DefaultValue = "1",
                                                                EventHandler = OnHorizontalScrollChanged
                                                            });

            _activeMenuItemList.Add("PingPingFilterEs", new ActiveViewItem("PingPingFilterEs")
                                                            {
                                                                CurrentValue = null,
                                                                DefaultValue = "Off",
                                                                EventHandler = OnPingPingFilterChanged,
                                                            });

            // DefaultValue holds the control object rather than a string. LoadConfiguration later
            // refreshes both the name and the control.
            _activeMenuItemList.Add("SelectedViewName",
                                    new ActiveViewItem("SelectedViewName") {CurrentValue = _pingName, DefaultValue = EchogramControl});

            // The result of Attach is cast directly to int, so it must return a boxed int for each
            // of these three items.
            MaximumValue = (int)GlobalViewItemProvider.Attach(new ActiveViewItem("MaximumValue")
            {
                EventHandler = MaximumValueValueChangeEvent,
                DefaultValue = -10,  
                CurrentValue = 0
            });

            DynamicRange = (int) GlobalViewItemProvider.Attach(new ActiveViewItem("DynamicRange")
            {
                EventHandler = DynamicRangeValueChangeEvent,
                DefaultValue = 40,   
                CurrentValue = 0
            });

            ColorThreshold = (int) GlobalViewItemProvider.Attach(new ActiveViewItem("ColorThreshold")
            {
                EventHandler = ColorThresholdValueChangeEvent,  
                DefaultValue = 0,   
                CurrentValue = 0
            });

            ColorThresholdValueChangeEvent(ColorThreshold);

            // These local entries carry only names; the values and handlers live in the global
            // items attached above.
            _activeMenuItemList.Add("MaximumValue", new ActiveViewItem("MaximumValue"));
            _activeMenuItemList.Add("DynamicRange", new ActiveViewItem("DynamicRange"));
            _activeMenuItemList.Add("ColorThreshold", new ActiveViewItem("ColorThreshold"));


        }

        #region IChannelWindowInfo

        /// <summary>
        /// Set from the receive beam name in NotifyNewConfiguration, and passed on to the pane host
        /// once one exists.
        /// </summary>
        public string ChannelId
        {
            get { return _channelId; }
            set
            {
                _channelId = value;
                if (_paneViewHost != null)
                {
                    _paneViewHost.ChannelId = _channelId;
                }
            }
        }

        /// <summary>
        /// Provides no overlays; RegisterOverlay below ignores whatever it is given.
        /// </summary>
        public void GetOverlays(int lOverlayType, out object ppunkOverlay)
        {
            ppunkOverlay = null;
        }

        public void RegisterOverlay(object punkOverlay, int lOverlayType)
        {
        }

        #endregion

        #region IPingConfigurationSubscriber

        /// <summary>
        /// New ping configuration notification.
        /// Parse the configuration provided by Echogram process (PingManager).
        /// Update visible display parameters if necessary.
        /// </summary>
        /// <param name="configuration">Object supporting IPingConfigurationDataset interface</param>
        /// <param name="changeHint">Hint string from source</param>
        public void NotifyNewConfiguration(object configuration, string changeHint)
        {
            // A direct cast throws for an object of another type, while null passes the cast and
            // is skipped.
            IPingConfigurationDataset ppd = (IPingConfigurationDataset)configuration;
            if (ppd != null)
            {
                // The range is taken from the configuration only for Any or Range hints, or while
                // no range is set yet, and only until a ping start has supplied one.
                if (changeHint.Contains(ConfigurationDatasetHint.AnyString) ||
                    changeHint.Contains(ConfigurationDatasetHint.RangeString) || _lastRange < 0.01)
                {
                    if (!_dataRecieved)
                    {
                        IPingConfigurationDatasetU ppdu = ppd as IPingConfigurationDatasetU;
                        if (ppdu != null)
                        {
                            double range;
                            // Receive fans are named after the ping with an "-H" suffix, so ping P
                            // is looked up as fan P-H.
                            ppdu.GetRangeForFanName(_pingName + "-H", out range);
                            if (Math.Abs(_lastRange - range) > 0.0001)
                            {
                                int tmpErr;
                                IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
                                if (par != null)
                                {
                                    par.SetParameter_r(EKText.RangeString, range, out tmpErr);
                                }

                                _lastRange = range;
                            }
                        }
                    }
                }

                // Only the first transceiver is read. Without one, or with no pings, nothing
                // further changes, including ChannelId.
                TransceiverConfig? transceiver = ppd.GetTransceiverByIndex(0);
                if (transceiver != null)
                {
                    TxConfiguration txConfiguration = transceiver.Value.TxConfig;
                    if (txConfiguration.NoOfPings > 0)
                    {
                        RxBeamConfig? rxBeamConfig;
                        if (_sonarEchogram)
                        {
                            // The sonar path takes its beam from the transceiver's audio beam
                            // index instead of from a named fan.
                            int beamIndex = transceiver.Value.RxConfig.AudioBeamIndex;
                            rxBeamConfig = transceiver.Value.GetRxBeamConfigByIndex(beamIndex);
                        }
                        else
                        {
                            FanConfig? fanConfig = ppd.GetRxFanByName(_pingName + "-H");

                            if (_subscriptionController != null)
                            {
                                // Reports fan presence before the early return, so the
                                // subscription controller also learns when the fan is missing.
                                _subscriptionController.FanPresent(fanConfig != null);
                            }

                            if (fanConfig == null)
                            {
                                return;
                            }

                            // Always adjust after any configuration change in case tx pulse duration has changed.
                            if (changeHint.Contains(ConfigurationDatasetHint.AnyString)
                                || changeHint.Contains(ConfigurationDatasetHint.PulseParameterString))
                            {
                                // Need to set it here since the range can be updated before the pulse duration. 
                                float beamDelay = 0;
                                float pulseLength = 0;
                                // After this ping's entry, later pings whose delay is not below
                                // its delay add their pulse durations. For example, A (delay 0,
                                // 0.001 s), this ping (delay 0, 0.002 s) and C (delay 0.5, 0.001
                                // s) give 0.003 s, that is 2.25 m, and a dead zone of 4.25.
                                foreach (TxPingConfig config in txConfiguration.TxPings)
                                {
                                    // This ping's entry resets the total to its own pulse,
                                    // discarding whatever earlier entries added.
                                    if (config.PingName == _pingName)
                                    {
                                        beamDelay = config.BeamDelay;
                                        pulseLength = config.PulseDuration;
                                    }
                                    else if (config.BeamDelay >= beamDelay)
                                    {
                                        pulseLength += config.PulseDuration;
                                    }
                                    else
                                    {
                                        MsgLog.LogDebugMessage("Wrong order of pings");
                                    }
                                }

                                // WaitForPing returns at the end of TxPulseEvent, hence subtract the total pulse time from the range.
                                float usableDeadZoneF = pulseLength * 750 /* 1500.0/2.0 */;    // [m] = 0.5 [s] * 1500 [m/s]
                               
                                // EK60 uses the ST as an offset, not the recommended nominal depth that we use, so just set the offset to 2.0.
                                (this.EchogramControl as EchogramView).DeadZone = 2 + usableDeadZoneF;
                            }

                            // The first receive beam of the fan supplies the name used for
                            // ChannelId below.
                            rxBeamConfig = fanConfig.Value.RxBeams[0];

                            if (changeHint.Contains(ConfigurationDatasetHint.AnyString)
                                || changeHint.Contains(ConfigurationDatasetHint.TvgString)
                                || changeHint.Contains(ConfigurationDatasetHint.NoPingsString))
                            {
                                // The TVG is resent only when it moves by more than 0.1 from the
                                // last value sent.
                                double tvg = fanConfig.Value.Processing.TvgA;
                                if (Math.Abs(_lastTvg - tvg) > 0.1)
                                {
                                    IParameterProviderDN par =
                                        this.EchogramControl as IParameterProviderDN;
                                    if (par != null)
                                    {
                                        int tmpErr;
                                        par.SetParameter_r(EKText.TVGFunctionString, tvg, out tmpErr);
                                    }
                                    _lastTvg = tvg;
                                }
                            }

                            if (changeHint.Contains(ConfigurationDatasetHint.AnyString) ||
                                changeHint.Contains(ConfigurationDatasetHint.GainString) || _lastAmpGain < 0)
                            {
                                // Gains within 0.1 of the cached value are not reapplied; the
                                // cache is updated only when the gain is sent.
                                double ampGain = fanConfig.Value.Processing.AmpGain;
                                if (Math.Abs(_lastAmpGain - ampGain) > 0.1)
                                {
                                    SetNewGain(ampGain);
                                    _lastAmpGain = ampGain;
                                }
                            }
                        }

                        // Assigned through the property, so the pane host also receives the new
                        // channel.
                        ChannelId = rxBeamConfig.Value.BeamName;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Applies only to non-sonar controls. The color scale minimum is -ampGain - 25 - 1.5 times
        /// the display gain, so an amplifier gain of 10 and a display gain of 2 give -10 - 25 - 3 =
        /// -38.
        /// </summary>
        private void SetNewGain(double ampGain)
        {
            if (_sonarEchogram) return;
            IParameterProviderDN par = this.EchogramControl as IParameterProviderDN;
            if (par != null)
            {
                int tmpErr;
                var gain = -ampGain - _gainOffset - 1.5 * _displayGain.GetValue();
                par.SetParameter_r(EKText.ColorScaleMinString, gain, out tmpErr);
            }
        }

        #region imports
        /// <summary>
        /// AllowDefault leaves this null when nothing exports it, and Start then skips its whole
        /// workspace block.
        /// </summary>
        [Import(typeof(IWorkspaceDataModel), AllowDefault=true)]
        public IWorkspaceDataModel WorkspaceDataModel { get; set; }

        [Import(typeof(IServiceProvider))]
        public IServiceProvider ServiceProvider { get; set; }

        [Import(typeof(IGlobalViewItemProvider))]
        public IGlobalViewItemProvider GlobalViewItemProvider { get; set; }

        [Import(typeof(IFishSpecies))]
        public IFishSpecies FishSpecies { get; set; }

        #endregion

        /// <summary>
        /// Set from outside the class; every use casts or null-checks it, except for the dead-zone
        /// assignment, which requires an EchogramView.
        /// </summary>
        public IComponentRunControl EchogramControl { get; set; }

        public IParameterProviderDN IntegrationControl { get; set; }

        /// <summary>
        /// Receives ping events on the sonar path, and ping starts whenever no subscription
        /// controller exists.
        /// </summary>
        public IPingProgressSubscriber ProgressSubscriber { get; set; }
        public int EchoCookie { get; set; }

        /// <summary>
        /// Held privately and seeded from the global view items. The value-change handlers update
        /// them before sending them to the control.
        /// </summary>
        private int MaximumValue { get; set; }
        private int DynamicRange { get; set; }
        private int ColorThreshold { get; set; }
        /// <summary>
        /// Raises PropertyChanged so that bound pane visuals follow transparency changes.
        /// </summary>
        public double PaneOpacity 
        {
            get { return _paneOpacity; }
            set
            {
                _paneOpacity = value;
                OnPropertyChanged("PaneOpacity");
            }
        }
    }
}
