/*
 * Builds the echogram view and runs its service side in order: constructor, then AcquireServices,
 * then Stop. The constructor creates the bitmap, the data model and the subscriber that feeds that
 * model, then the view's parameters. It publishes them through one ParameterProvider, together
 * with the parameters of the model, the subscriber and the zoom handler, and hooks the change and
 * mouse handlers. AcquireServices stores the integrator, looks up its services, hands the market
 * segment to the subscriber, builds the trawl info when the fishing gear option is set, and
 * creates the background layer. Stop closes the subscriptions, the parameter set, the background
 * layer and the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.EchoSounderViews.WpfEchogram.Echogram;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
   /// <summary>
   /// Construction and the service half of the echogram's run control: the view's own parameters,
   /// the models behind it, and the services it takes from the integrator.
   /// </summary>
   public partial class EchogramView
   {
      public EchogramView()
      {
         InitializeComponent();

         _writableBitmap = new MyWriteableBitmap();
         // The model receives the view itself, and the subscriber below receives this same model
         // instance, so incoming data reaches the model whose parameters are published further
         // down.
         _echogramDataModel = new EchogramDataModel(this);
         _dataSubscriber = new DataSubscriber { EchogramDataModel = _echogramDataModel };
         _minuteMarkers = new List<TickMark>();
         _markersList = new List<Markers.Markers>();
         AnnotationList = new SortedDictionary<ulong, AnnotationInfo>();
         enumObjects = new ArrayList();
         _tooltipTrf = new TranslateTransform();

         // These proxies are not added to the provider. Only four of them get change handlers
         // here: useUTC, the distance source, the short channel name and the annotation text.
         _beamWidthAlong = new DoubleParameterProxy();
         _beamWidthAthwart = new DoubleParameterProxy();
         _channelShort = new StringParameterProxy();
         _directionX = new DoubleParameterProxy();
         _distanceSource = new StringParameterProxy();
         bdUpper = new DoubleParameterProxy();
         bdLower = new DoubleParameterProxy();
         bdBackstep = new DoubleParameterProxy();
         annotationText = new StringParameterProxy();
         tooltipFlag = new IntParameterProxy();
         useUTC = new BoolParameterProxy();
         // The handlers are attached right after the proxies are created, before any value can
         // arrive through them.
         useUTC.ValueChangeEvent += UseUtcValueChangeEvent;
         _distanceSource.ValueChangeEvent += DistanceSourceValueChangeEvent;
         _channelShort.ValueChangeEvent += channelShort_ValueChangeEvent;
         annotationText.ValueChangeEvent += annotationText_ValueChangeEvent;

         // Unlike the proxies above, these parameters are owned by the view. Each one is published
         // below through paramProv.
         debugFlag = new IntParameter();
         showBiomass = new BoolParameter();
         biomassScaleFactor = new DoubleParameter();
         showTrawl = new BoolParameter();
         showAnnotation = new IntParameter();
         thresholdIndex = new IntParameter();
         colorScaleDialog = new IntParameter();
         horizontalAxis = new IntParameter();
         distanceSpan = new DoubleParameter();
         pingSpan = new IntParameter();
         timeSpan = new IntParameter();
         advanceSpeed = new IntParameter();
         axisLabel = new IntParameter();
         axisLabelRelative = new BoolParameter();
         bottomLine = new IntParameter();
         currentPing = new IntParameter();
         upwardLooking = new BoolParameter();
         depthMarkerEnabled = new BoolParameter();
         _rangeScaleActive = new BoolParameter();
         _rangeScaleNumber = new IntParameter();
         tickEnabled = new IntParameter();
         otherViewDisplay = new BoolParameter();

         // The view's own parameters, then those of the models, published through one provider.
         paramProv = new ParameterProvider();
         // Every parameter passes through this one delegate. Initialize takes a name, a
         // description and a default value, and its result goes to the provider. Passing the
         // delegate on lets the model, the subscriber and the zoom handler add their parameters to
         // the same provider.
         Action<ParameterBase> adder = paramProv.Add;
         adder(debugFlag.Initialize(ParameterText.General.DebugFlagString, "Debug output level", 0));
         adder(showBiomass.Initialize(ParameterText.Echogram.BiomassDisplayString, "Show the biomass line", false));
         adder(biomassScaleFactor.Initialize(EKText.BiomassScaleFactorString, "Biomass at the top of the view", 1000.0));
         adder(showTrawl.Initialize(EKText.TrawlDisplayString, "Show the trawl lines", true));
         adder(showAnnotation.Initialize(EKText.AnnotationDisplayString, "Annotation display flags", 0));
         adder(thresholdIndex.Initialize(EKText.ThresholdIndexString, "Colour threshold index", 0));
         adder(colorScaleDialog.Initialize(ParameterText.MenuControl.ColorScaleDialogString, "Colour scale dialog open", 0));
         adder(horizontalAxis.Initialize(EKText.HorizontalAxisString, "Horizontal axis: ping, time or distance", 0));
         adder(distanceSpan.Initialize(EKText.DistanceSpanString, "Distance shown across the view", 1.0));
         adder(pingSpan.Initialize(EKText.PingSpanString, "Pings shown across the view", 0));
         adder(timeSpan.Initialize(EKText.TimeSpanString, "Time shown across the view", 0));
         adder(advanceSpeed.Initialize(EKText.AdvanceSpeedString, "Pixels per ping", 0));
         adder(axisLabel.Initialize(EKText.AxisLabelString, "Range axis labels", 0));
         // This name and CurrentPing's are plain string literals, not EKText constants. Changing
         // either literal changes the published parameter name.
         adder(axisLabelRelative.Initialize("AxisLabelRelative", "Range axis labels relative to the reference", false));
         adder(bottomLine.Initialize(EKText.BottomLineString, "Bottom line display", 0));
         adder(currentPing.Initialize("CurrentPing", "Ping number of the newest ping", 0));
         adder(upwardLooking.Initialize(EKText.UpwardLookingString, "Transducer looks upward", false));
         adder(depthMarkerEnabled.Initialize(EKText.DepthMarkerEnabledString, "Show the depth marker", false));
         adder(_rangeScaleActive.Initialize(EKText.RangeScaleActiveString, "Show the range scale lines", false));
         // The view starts with 4 range scale lines, but they stay hidden until RangeScaleActive,
         // which defaults to false, is set.
         adder(_rangeScaleNumber.Initialize(EKText.RangeScaleNumberString, "Number of range scale lines", 4));
         adder(tickEnabled.Initialize(EKText.TickStatusString, "Ticks: off, time or distance", 0));
         adder(otherViewDisplay.Initialize(EKText.OtherViewDisplayString, "Show the other view's range", false));
         // Range (default 50.0) and RangeStart (default 0.0) belong to the model but are
         // initialized and published here, before the model adds its own parameters.
         adder(_echogramDataModel.Range.Initialize(EKText.RangeString, "Range of the view", 50.0));
         adder(_echogramDataModel.RangeStart.Initialize(EKText.RangeStartString, "Start range of the view", 0.0));
         _echogramDataModel.AddParametersToOwner(adder);
         _dataSubscriber.AddParametersToOwner(adder);
         // The zoom handler is created only after the model exists, because it is given that model
         // and the view as its parent. Its parameters join the same provider.
         _zoomHandler = new ZoomHandler(zoomRectangle) { EchogramDataModel = _echogramDataModel, Parent = this };
         _zoomHandler.AddParametersToOwner(adder);

         // The provider reports three stages of a parameter access, each to its own view handler:
         // acquisition, changing and changed.
         paramProv.ParameterAcquisition += paramProv_ParameterAcquisition;
         paramProv.ParameterChanging += paramProv_ParameterChanging;
         paramProv.ParameterChanged += paramProv_ParameterChanged;
         showBiomass.ParameterValueChanged += ShowBiomassParameterValueChanged;
         biomassScaleFactor.ParameterValueChanged += BiomassScaleFactorParameterValueChanged;
         showTrawl.ParameterValueChanged += ShowTrawlParameterValueChanged;
         bottomLine.ParameterValueChanged += BottomLineParameterValueChanged;
         thresholdIndex.ParameterValueChanged += ThresholdIndexParameterValueChanged;
         horizontalAxis.ParameterValueChanged += HorizontalAxisParameterValueChanged;
         _echogramDataModel.Range.ParameterValueChanged += RangeParameterValueChanged;
         _echogramDataModel.RangeStart.ParameterValueChanged += RangeStartParameterValueChanged;
         // The colour-scale minimum and span share one handler, so a change to either one takes
         // the same path.
         _echogramDataModel.ColorScaleMin.ParameterValueChanged += ColorScaleParameterValueChanged;
         _echogramDataModel.ColorScaleSpan.ParameterValueChanged += ColorScaleParameterValueChanged;
         _dataSubscriber.SelectedTVGPar.ParameterValueChanged += SelectedTVGParParameterValueChanged;
         _dataSubscriber.EchogramTypePar.ParameterValueChanged += EchogramTypeParParameterValueChanged;

         // MouseDown, MouseMove and MouseLeave each get two handlers: the view's own handler is
         // subscribed first, and the zoom handler's after it.
         MouseLeave += EchogramView_MouseLeave;
         MouseDown += EchogramView_MouseDown;
         MouseMove += EchogramViewMouseMove;
         MouseRightButtonDown += OnMouseRightButtonDown;
         ToolTipOpening += EchogramViewToolTipOpening;
         ToolTipClosing += EchogramViewToolTipClosing;
         MouseDown += _zoomHandler.EchogramViewMouseDown;
         MouseUp += _zoomHandler.EchogramViewMouseUp;
         MouseLeave += _zoomHandler.EchogramViewMouseLeave;
         MouseMove += _zoomHandler.EchogramViewMouseMove;
      }

      /// <summary>
      /// Takes the services from the integrator: parameter server, processing manager (the
      /// processed-data subscriptions), palette, language, window, option, own-ship, markers
      /// output and transceiver managers; checks the options, makes the trawl lines when the
      /// fishing gear option is on, and the background layer.
      /// </summary>
      bool IComponentRunControl.AcquireServices(IServiceProvider integrator)
      {
         DebugEntering(MethodBase.GetCurrentMethod().Name);
         // The integrator is stored before the LocateService calls that follow.
         Integrator = integrator;
         // Setting DataContext to the view itself makes the markup's bindings resolve against the
         // view.
         DataContext = this;
         _parameterServer = LocateService<IParameterServerDN>();
         _processingMgr = LocateService<IProcessedDataPublisher>();
         _languageManager = LocateService<ILanguageManager>();
         _windowManager = LocateService<IWindowManager>();
         _ownShipMngr = LocateService<IOwnShipManager>();
         _sounderOutputManager = LocateService<IMarkersOuput>();
         _transceiverManager = LocateService<ITransceiverManager>();
         serverApplicationPrefix = FormsAndControls.CommonWpfControls.FormBase.FormViewModel.ServerApplicationPrefix;

         // Of the looked-up services, only the palette, option, skin and launcher results are
         // null-checked here. The others are stored as returned.
         _paletteManager = LocateService<IPaletteManager>();
         if (_paletteManager != null)
            _paletteManager.Attach(this);

         _optionManager = LocateService<IOptionsManager>();
         if (_optionManager != null)
         {
            // The segment is handed to the subscriber before the options are verified. Without an
            // option manager, neither step runs.
            _marketSegment = _optionManager.MarketSegment;
            _optionManager.RegisterOptionProvider(this);
            _dataSubscriber.SetMarketSegment(_marketSegment);
            VerifyOptionState();
         }

         var skinManager = LocateService<ISkinManager>();
         if (skinManager != null)
            skinManager.Advice(this);
         LoadCursors();

         DepthUnit = EngineeringUnitHelper.Depth;
         _distanceUnit = EngineeringUnitHelper.Distance;

         // When the launcher is missing, or the component it returns is not an
         // IParameterProviderDN, fishingGearMgr is null and TrawlInfo is built with null. Each new
         // trawl depth goes to both the subscriber and the model.
         if (_fishingGearOption)
         {
            var launcher = LocateService<IComponentLauncher>();
            var fishingGearMgr = launcher != null
                                    ? launcher.GetComponentByName(EKText.FishingGearManagerString, typeof(IParameterProviderDN).GUID) as IParameterProviderDN
                                    : null;
            TrawlInfo = new TrawlInfo(fishingGearMgr, _parameterServer, this);
            TrawlInfo.OnNewTrawlDepth += _dataSubscriber.trawlInfo_OnNewTrawlDepth;
            TrawlInfo.OnNewTrawlDepth += _echogramDataModel.TrawlInfo_OnNewTrawlDepth;
         }

         _screenOpacity = new ScreenOpacity(integrator, this);
         // The visibility and size handlers are attached only here, not in the constructor, so
         // they fire only after the services have been acquired.
         IsVisibleChanged += EchogramView_IsVisibleChanged;
         SizeChanged += EchogramViewSizeChanged;

         // The background layer is created last. Stop shuts it down through
         // _backgroundLayerChannel when that channel is set.
         CreateBackgroundLayer();
         DebugLeaving(MethodBase.GetCurrentMethod().Name);
         // This method returns true on every path.
         return true;
      }

      /// <summary>
      /// Closes what Start opened: the processed-data subscriptions, the parameter set, the
      /// background layer and the model's subscriptions.
      /// </summary>
      bool IComponentRunControl.Stop()
      {
         DebugEntering(MethodBase.GetCurrentMethod().Name);
         // The data subscriptions are closed first, before the parameter set and the background
         // layer are released.
         _dataSubscriber.CloseDataSubscriptions();
         // Nothing in this code assigns _paramSet, so it may still be null here.
         if (_paramSet != null)
            _paramSet.Unsubscribe();
         if (_backgroundLayerChannel != null)
            ((IComponentRunControl)_backgroundLayerChannel).Stop();
         // The model is stopped last, after nothing feeds it any more. Stop, too, returns true on
         // every path.
         _echogramDataModel.Stop();
         DebugLeaving(MethodBase.GetCurrentMethod().Name);
         return true;
      }
   }
}
