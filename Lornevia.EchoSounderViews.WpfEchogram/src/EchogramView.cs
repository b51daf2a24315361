/*
 * Hosts a WPF echogram for one transceiver channel. It subscribes to processed ping data through a
 * DataSubscriber, paints each ping into a palette bitmap through EchogramDataModel, and scrolls
 * the overlays (biomass line, trawl line, depth layers, tick marks, annotations, markers and the
 * other echogram's borders) by the same pixel shift. Parameter callbacks can arrive on any thread
 * and are handed to the dispatcher before they touch the model or the visual tree.
 * LoadConfiguration sets the sonar mode that Start reads, and Start builds parameter paths from
 * the channel id given by SetWindowInfo. ReleaseServices undoes Start and drops service
 * references, while LoadState_r and SaveState_r persist this view's parameters together with the
 * model, the subscriber and the background layer.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.OptionsDefines;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer;
using Lornevia.EchoSounderViews.RegionsManager.DepthLayers;
using Lornevia.EchoSounderViews.WpfEchogram.Echogram;
using Lornevia.EchoSounderViews.WpfEchogram.Helpers;
using Lornevia.EchoSounderViews.WpfEchogram.Markers;
using Lornevia.EchoSounderViews.WpfEchogram.Properties;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.SsdParameters.DefinitionClasses.HardwareManagement;
using MenuManagementNS = Lornevia.MenuManagement;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
   public partial class EchogramView : UserControl, IComponentInfo, IComponentRunControl, IScreenWindow, IParameterProviderDN, IPaletteObserver,
                                       IParameterSubscriber2, IEchogramViewInt, IEchogramView, IParameterProvider, INotifyPropertyChanged,
                                       IPersistStateDN, IEchogramConfiguration, ISkinUser, IScreenOpacity, IOptionProvider, IDataSourceObserver2,
                                       IDataSourceObserver, IPaneViewSource, IWiggleDisplay, IDisposable
   {
      #region Private data

      /// <summary>
      /// Result code for parameter names that this view answers itself instead of passing them to
      /// paramProv. It is non-negative, so GetParameter treats it as success.
      /// </summary>
      private const int ParameterHandled = 3;

      //Storefields

      private Cursor _cursorCross;
      /// <summary>
      /// Set by EchogramTypeChanged. The next size change lays tick marks and annotations out again
      /// for the new type and then clears the flag.
      /// </summary>
      private bool _echogramTypeOrDirectionChanged;
      /// <summary>
      /// Owns the bitmap shown in image1. CreateBitmap replaces it on resize, NotifyPaletteChanged
      /// rebuilds it with a new palette, and each drawn ping is painted into it.
      /// </summary>
      private readonly MyWriteableBitmap _writableBitmap;
      private IProcessedDataPublisher _processingMgr;
      internal IChannelWindowInfo ChannelWindow;
      private ScopeView _scopeView;
      private IPaletteManager _paletteManager;
      private IParameterServerDN _parameterServer;
      private ILanguageManager _languageManager;
      private IWindowManager _windowManager;
      private IOptionsManager _optionManager;
      internal TrawlInfo TrawlInfo;
      private bool _fishingGearOption;
      private bool _sideScanOption;
      private bool _subBottomOption;
      private ScreenOpacity _screenOpacity;
      /// <summary>
      /// Read from the RedrawEchogramOff configuration value. Any non-zero value turns RedrawView
      /// and RedrawEchogram into no-ops.
      /// </summary>
      private int _redrawEchogramOff;
      private readonly EchogramDataModel _echogramDataModel;


      //Parameters:

      private IEngineeringUnit _depthUnit;
      private IEngineeringUnit _distanceUnit;

      private readonly DoubleParameterProxy _beamWidthAlong;
      private readonly DoubleParameterProxy _beamWidthAthwart;

      private readonly StringParameterProxy _channelShort;
      private readonly DoubleParameterProxy _directionX;
      private DoubleParameterProxy bdUpper;
      private DoubleParameterProxy bdLower;
      private DoubleParameterProxy bdBackstep;
      private StringParameterProxy annotationText;
      private IntParameterProxy tooltipFlag;
      private BoolParameterProxy useUTC;
      private readonly StringParameterProxy _distanceSource;
      /// <summary>
      /// Created on the first Start and kept after that. Later starts and source changes
      /// unsubscribe it and subscribe it again under the current server prefix.
      /// </summary>
      private ParameterProxySet _paramSet;
      /// <summary>
      /// True from tooltip opening until it closes or the mouse leaves. While it is set, mouse
      /// moves and newly drawn pings rebuild the tooltip text.
      /// </summary>
      private bool _toolTipOpen;
      private readonly TranslateTransform _tooltipTrf;
      /// <summary>
      /// Pointer position when the tooltip opened. BuildTooltip places the tooltip at the pointer's
      /// offset from this point.
      /// </summary>
      private Point _tooltipPoint;

      /// <summary>
      /// Set when the tooltip opened before any mouse move was recorded. The first move then takes
      /// its position as the anchor point.
      /// </summary>
      private bool _ttJustOpen;

      /// <summary>
      /// Set when the SonarEchogram configuration value is 0. The tooltip then shows forward, side
      /// and depth components instead of slant and true range.
      /// </summary>
      private bool _sonarEchogramType0;
      /// <summary>
      /// Most recent mouse move. It is kept so the tooltip can be rebuilt at the pointer when new
      /// pings arrive without the mouse moving.
      /// </summary>
      private MouseEventArgs _lastEventArgs;
      /// <summary>
      /// State storage from the last LoadState_r. CreateBackgroundLayer reads the BackgroundLayer
      /// key from it, so state loaded before the layer exists still reaches the layer.
      /// </summary>
      private ParamStg _rootState;

      private double _scatteringVolumeUpperLimit;
      private double _scatteringVolumeLowerLimit;
      private bool _scatteringVolumeLimitsGain;
      private double _tsResponseUpperLimit;
      private double _tsResponseLowerLimit;
      private bool _tsResponseLimitsGain;

      private string _timeL;
      private string _timeR;

      /// <summary>
      /// Refraction data for this channel. It is looked up on the first sonar-style tooltip and
      /// then reused.
      /// </summary>
      private IRefractionBeam _refractionBeam;
      /// <summary>
      /// Annotations keyed by the ping number that was current when the text arrived. Because the
      /// dictionary is sorted, its first entry has the lowest ping number, and ViewUpdated removes
      /// that entry once more than 300 are held.
      /// </summary>
      internal SortedDictionary<ulong, AnnotationInfo> AnnotationList;

      /// <summary>
      /// Time tick marks in creation order. ViewUpdated scrolls them and drops the front one once
      /// it is 2000 pings behind, and ReleaseServices destroys them all.
      /// </summary>
      private readonly List<TickMark> _minuteMarkers;

      /// <summary>
      /// The second echogram of the same channel window, whose range limits this view draws as two
      /// border lines. It is set only in the upper echogram while otherViewDisplay is on.
      /// </summary>
      private EchogramView _otherView;
      private ScrollLine _upperBorder;
      private ScrollLine _lowerBorder;
      /// <summary>
      /// Pairing code set by CheckEchogramType. It is zero when both views show the same type or
      /// Surface and Pelagic in either order. ViewUpdated adds border points when it is non-zero
      /// and only stretches the borders when it is zero.
      /// </summary>
      private uint _typeMixFlag;
      /// <summary>
      /// Depths of the other view's upper and lower limits. RedrawOtherViewBorders writes them, and
      /// each new border point converts them to pixels.
      /// </summary>
      private double upBorder;
      /// <summary>
      /// Cookies of the subscriptions on the other view's RangeStart, Range and EchogramType
      /// parameters. NotifyValueChanged compares incoming cookies with them, and 0 means that
      /// subscription is not open.
      /// </summary>
      private int upBorderCookie;
      private double loBorder;
      private int loBorderCookie;
      private int borderEchogramTypeCookie;

      /// <summary>
      /// Prefix of the active server application, used when the proxy set subscribes.
      /// NotifyActiveSourceApplicationChanged replaces it.
      /// </summary>
      private string serverApplicationPrefix;
      private string _marketSegment;
      private string _productGroup;

      /// <summary>
      /// Owns the ping data subscriptions and the current echogram type. Most type tests in this
      /// class read EchogramType from it rather than from the model.
      /// </summary>
      private readonly DataSubscriber _dataSubscriber;

      private ZoomHandler _zoomHandler;

      /// <summary>
      /// Sub-bottom wiggle view, created the first time the type changes while the sub-bottom
      /// option is present. Its data context holds the wiggle view model, which is loaded and saved
      /// along with this view's state.
      /// </summary>
      private UserControl _wiggleDisplay;

      /// <summary>
      /// Holds this view's own parameters. Most IParameterProvider calls are passed straight to it,
      /// and its acquisition, changing and changed events drive the paramProv_ handlers.
      /// </summary>
      private ParameterProvider paramProv;
      private IntParameter debugFlag;
      private BoolParameter showBiomass;
      private DoubleParameter biomassScaleFactor;
      private BoolParameter showTrawl;
      private IntParameter showAnnotation;
      private IntParameter thresholdIndex;
      private IntParameter colorScaleDialog;
      private IntParameter horizontalAxis;
      private DoubleParameter distanceSpan;
      private IntParameter pingSpan;
      private IntParameter timeSpan;
      private IntParameter advanceSpeed;
      private IntParameter axisLabel;
      private BoolParameter axisLabelRelative;
      private IntParameter bottomLine;
      private IntParameter currentPing;
      private BoolParameter upwardLooking;
      private BoolParameter depthMarkerEnabled;
      private readonly BoolParameter _rangeScaleActive;
      private readonly IntParameter _rangeScaleNumber;
      private IntParameter tickEnabled;
      private BoolParameter otherViewDisplay;
      private DepthLayerHost _depthLayerHost;
      private IBackgroundLayerChannel _backgroundLayerChannel;

      /// <summary>
      /// Children reported through IComponentInfo.Children. The background layer is added when it
      /// is created and removed on release.
      /// </summary>
      private ArrayList enumObjects;
      /// <summary>
      /// Set by a mouse press so that the next mouse move opens the tooltip. Leaving the control
      /// clears it.
      /// </summary>
      private bool _mouseDown;
      /// <summary>
      /// Top bar depth item most recently registered for this channel.
      /// </summary>
      private MenuManagementNS.TopValueItem tvi;
      private FileStream _testFile;
      private SubscriptionDataChanged unitChangeSubscription;
      private IOwnShipManager _ownShipMngr;
      private IMarkersOuput _sounderOutputManager;
      private ITransceiverManager _transceiverManager;
      /// <summary>
      /// Markers placed with the right mouse button. The list is also the lock that
      /// OnMouseRightButtonDown and RedrawMarkers share.
      /// </summary>
      private readonly List<Markers.Markers> _markersList;

      public void SetAutoRangeEnable(bool enable)
      {
         // Passes the value to the model. It does nothing when there is no model.
         _echogramDataModel?.AutoRangeEnable(enable);
      }

      #region  Callbacks, coming in at random times
      /// <summary>
      /// Parameter callbacks can run on any thread. This one hands the TVG change to the view's
      /// dispatcher and is skipped when the view has no dispatcher.
      /// </summary>
      private void SelectedTVGParParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.StringParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<string> args)
      {
         if (Dispatcher == null) return;
         this.Dispatcher.InvokeAsynchronouslyIfRequired(SelectedTvgChanged);
      }

      /// <summary>
      /// Called when a change in the selected the Tvg type has been detected
      /// </summary>
      private void SelectedTvgChanged()
      {
         // Clears the stored and painted pings, then rebuilds the biomass line so it matches the
         // emptied echogram.
         ClearEchogram();
         RedrawBiomassLine();
      }

      private void RangeStartParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.DoubleParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<double> args)
      {
         if (Dispatcher == null) return;
         this.Dispatcher.InvokeAsynchronouslyIfRequired(RangeStartChanged);
      }

      /// <summary>
      /// Called when a change in the range start has been detected
      /// </summary>
      private void RangeStartChanged()
      {
         // The background layer gets the visible start. For types other than Bottom and Trawl the
         // start is kept out of the dead zone: RangeStart 0 with DeadZone 2.5 passes 2.5.
         if (BackgroundLayerChannel != null)
            BackgroundLayerChannel.SetRange(_echogramDataModel.Range,
               _dataSubscriber.EchogramType == EKText.BottomString || _dataSubscriber.EchogramType == EKText.TrawlString
                  ? _echogramDataModel.RangeStart
                  : Math.Max(_echogramDataModel.RangeStart, DeadZone));
         RedrawView();
         // Integration restarts after the redraw. LimitEchogramRange may then shrink Range so that
         // start plus range stays within the trace view range.
         _dataSubscriber.RestartIntegration();
         LimitEchogramRange();
      }

      /// <summary>
      /// Called when the DeadZone parameter is set by IDataModel
      /// </summary>
      internal void DeadZoneChanged()
      {
         // Uses the same start rule as RangeStartChanged but only updates the background layer.
         // There is no redraw and no integration restart here.
         if (BackgroundLayerChannel != null)
            BackgroundLayerChannel.SetRange(_echogramDataModel.Range,
               _dataSubscriber.EchogramType == EKText.BottomString || _dataSubscriber.EchogramType == EKText.TrawlString
                  ? _echogramDataModel.RangeStart
                  : Math.Max(_echogramDataModel.RangeStart, DeadZone));
      }

      private void EchogramTypeParParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.StringParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<string> args)
      {
         if (Dispatcher == null) return;
         // The lambda captures args, so the dispatched call sees the new type value.
         Dispatcher.InvokeAsynchronouslyIfRequired(() => EchogramTypeChanged(args));
      }

      /// <summary>
      /// Called when a change in the echogram type has been detected
      /// </summary>
      /// <param name="args">The argument containing the new Echogram type</param>
      private void EchogramTypeChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<string> args)
      {
         // The old type is kept so that loading or switching the wiggle display happens only on a
         // real change of type.
         string oldType = _echogramDataModel.EchogramType;
         _echogramDataModel.EchogramType = args.Value;
         // Default state is bitmap shown and wiggle display hidden. The wiggle branch below may
         // reverse this.
         if (_wiggleDisplay != null)
            _wiggleDisplay.Visibility = Visibility.Hidden;
         image1.Visibility = Visibility.Visible;

         // Wiggle handling runs only when the type actually changed and the sub-bottom option is
         // present.
         if (_echogramDataModel.EchogramType != oldType && _subBottomOption)
         {
            // The wiggle display is created from a separate assembly the first time it is needed.
            // If creation fails, the method returns here and the range defaults and subscription
            // updates below are not applied.
            if (_wiggleDisplay == null)
            {
               string path = ApplicationProperties.ApplicationBinPath + "/SubBottomViews.dll";
               _wiggleDisplay = Instantiator.CreateInstance<UserControl>(path, "Lornevia.EchoSounderViews.SubBottomViews.WiggleDisplay.WiggleDisplay");
               if (_wiggleDisplay == null)
               {
                  Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage("Failed to create wiggle display");
                  return;
               }

               // The display is added to the grid once and kept, so later type changes only toggle
               // its visibility. WiggleViewCreated is raised after it is in the tree.
               EchoGrid.Children.Add(_wiggleDisplay);
               OnWiggleViewCreated();
            }
            var formControlViewModel = _wiggleDisplay.DataContext as FormControlViewModel;
            // Switching to Wiggle hides the bitmap, points the wiggle view model at this channel
            // and view name, and hands it the services. Switching away from Wiggle releases those
            // services.
            if (_dataSubscriber.EchogramType == EKText.WiggleString)
            {
               image1.Visibility = Visibility.Hidden;
               _wiggleDisplay.Visibility = Visibility.Visible;
               var wiggleView = _wiggleDisplay.DataContext as IWiggleView;
               if (wiggleView != null)
               {
                  wiggleView.ChannelID = ChannelWindow.ChannelId;
                  wiggleView.ViewName = ComponentName;
               }
               if (formControlViewModel != null)
                  formControlViewModel.AcquireServices(Integrator, null);
            }
            else
            {
               if (oldType == EKText.WiggleString)
                  if (formControlViewModel != null)
                     formControlViewModel.ReleaseServices();
            }
         }

         // The axis sits on the right by default. The side-scan branch below moves it to the
         // bottom.
         EchogramAxisAlignment = AxisAlignment.Right;

         // Range defaults per type. Bottom clears the echogram, allows starts down to -100 and
         // shows -6 to +4. Surface, Pelagic and Wiggle start at 0 with a minimum of 0 and get 300
         // only if Range is still about zero. Other types except SideScan show -4 to +16. SideScan
         // keeps its current range.
         if (_dataSubscriber.EchogramType == EKText.BottomString)
         {
            ClearEchogram();
            _echogramDataModel.RangeStart.MinValue = -100;
            _echogramDataModel.RangeStart.Set(-6);
            _echogramDataModel.Range.Set(10);
         }
         else if (_dataSubscriber.EchogramType == EKText.SurfaceString || _dataSubscriber.EchogramType == EKText.PelagicString || _dataSubscriber.EchogramType == EKText.WiggleString)
         {
            _echogramDataModel.RangeStart.Set(0);
            _echogramDataModel.RangeStart.MinValue = 0;
            if (_echogramDataModel.Range < 0.001)
               _echogramDataModel.Range.Set(300);
         }
         else if (_dataSubscriber.EchogramType != EKText.SideScanString)
         {
            _echogramDataModel.RangeStart.MinValue = -50;
            _echogramDataModel.RangeStart.Set(-4);
            _echogramDataModel.Range.Set(20);
         }

         // Auto range is on for Surface, except in the scientific market segment or the sonar
         // product group, and for SideScan. Every other type turns it off. SideScan also switches
         // the model and zoom rectangle to side scan and moves the axis to the bottom.
         _echogramDataModel.SideScan = false;
         if (_dataSubscriber.EchogramType == EKText.SurfaceString && _marketSegment != OptionsManagerMarketSegments.MarketSegmentScientificString && _productGroup != OptionsManagerProductGroupIds.ProductGroupSonarString)
         {
            _echogramDataModel.AutoRangeEnable(true);
         }
         else if (_dataSubscriber.EchogramType == EKText.SideScanString)
         {
            _echogramDataModel.AutoRangeEnable(true);
            _echogramDataModel.SideScan = true;
            zoomRectangle.SideScan = true;
            EchogramAxisAlignment = AxisAlignment.Bottom;
            UpdateVerticalLines();
         }
         else
         {
            _echogramDataModel.AutoRangeEnable(false);
            zoomRectangle.SideScan = false;
         }

         // The consumers follow the new type in turn: background layer type, overlay registration,
         // other-view borders, data subscriptions, depth layers and palette.
         if (_backgroundLayerChannel != null)
            _backgroundLayerChannel.LayerType = _dataSubscriber.EchogramType;
         if (ChannelWindow != null)
            ChannelWindow.RegisterOverlay(this, (int)ScreenOverlayDf.ScreenOverlayEchogramView);

         // CheckEchogramType is evaluated first, so the pairing code is refreshed even when
         // borders are off. Borders are redrawn only if the code changed.
         if (CheckEchogramType() && otherViewDisplay.Value)
         {
            _echogramDataModel.RedrawOtherViewBorders(_otherView, _upperBorder, _lowerBorder,
                                                      out upBorder, out loBorder, _typeMixFlag);
         }

         _dataSubscriber.ChangeEchoTypeSubscriptions();
         if (_depthLayerHost != null)
            _depthLayerHost.EchogramTypeChanged();
         // The palette is built differently for SideScan, with a different background and colour
         // offset, so it is refreshed on every type change.
         RefreshPalette();
         // EchogramViewSizeChanged reads this flag to lay tick marks and annotations out again.
         _echogramTypeOrDirectionChanged = true;

         // Replaces this channel's transducer in the own-ship manager with one oriented for the
         // new type.
         CreateSideScanTransducers();
      }

      private void ColorScaleParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.DoubleParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<double> args)
      {
         if (Dispatcher == null) return;
         this.Dispatcher.InvokeAsynchronouslyIfRequired(ColorScaleChanged);
      }
      /// <summary>
      /// Called when a change in the color scale has been detected
      /// </summary>
      private void ColorScaleChanged()
      {
         // Without displayed pings there is nothing to repaint.
         if (_echogramDataModel.DataContainer.DisplayedPingCounts > 0)
            RedrawEchogram();
      }

      /// <summary>
      /// This callback is not handed to the dispatcher. RedrawEchogram marshals itself, and
      /// CreateSideScanTransducers runs on the calling thread.
      /// </summary>
      internal void SideScanParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.IntParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<int> args)
      {
         RedrawEchogram();
         CreateSideScanTransducers();
      }

      private void RangeParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.DoubleParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<double> args)
      {
         if (Dispatcher == null) return;
         Dispatcher.InvokeAsynchronouslyIfRequired(() => RangeChanged(args));
      }

      /// <summary>
      /// Called when a change in the Range has been detected
      /// </summary>
      /// <param name="args">The argument containing the new range</param>
      private void RangeChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<double> args)
      {
         if (Math.Abs(RangeLower - _echogramDataModel.RangeStart + _echogramDataModel.Range) < 0.1)
            return;

         // With an open echo subscription on a non-sonar echogram, the subscription is changed to
         // the limited range, written with two decimals in invariant culture. A range of 150
         // becomes Range=150.00.
         if (_echogramDataModel.EchoCookie != 0 && !SonarEchogram)
         {
            if (_processingMgr != null)
            {
               // LimitEchogramRange may shrink Range to the trace view limit. It returns the value
               // that is actually requested.
               double rangeUsed = LimitEchogramRange();
               var subscriptionString = EKText.RangeString + "=" + rangeUsed.ToString("F2", CultureInfo.InvariantCulture);
               try
               {
                  _processingMgr.ChangeDataSubscription(_echogramDataModel.EchoCookie, subscriptionString);
               }
               catch (Exception e)
               {
                  MsgLog.LogWarningMessage("Echogram failed to change subscription : " + subscriptionString + ", " + e.Message);
               }
            }
            // MyThreadException from the redraw is swallowed so the integration restart below
            // still runs.
            try
            {
               RedrawView();
            }
            catch (MyThreadException)
            {
            }
            // Integration restarts with the value from the change notification, followed by a
            // comma, rather than with the limited range.
            _dataSubscriber.RestartIntegration(EKText.RangeString + "=" + args.Value.ToString("F2", CultureInfo.InvariantCulture) + ",");

         }
         else
         {
            try
            {
               RedrawView();
            }
            catch (MyThreadException)
            {
            }
            // Sonar echograms, and views without an echo subscription, only redraw and refresh the
            // range axis.
            UpdateVerticalLines();
         }

         // The background layer follows the new range with the same dead-zone rule as for a change
         // of range start.
         if (BackgroundLayerChannel != null)
            BackgroundLayerChannel.SetRange(_echogramDataModel.Range,
                                            _dataSubscriber.EchogramType == EKText.BottomString || _dataSubscriber.EchogramType == EKText.TrawlString
                                               ? _echogramDataModel.RangeStart
                                               : Math.Max(_echogramDataModel.RangeStart, DeadZone));
      }

      /// <summary>
      /// This callback and the ones below follow one pattern: hand the value to the dispatcher,
      /// then copy it into the model, which decides how it affects drawing.
      /// </summary>
      private void BiomassScaleFactorParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.DoubleParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<double> args)
      {
         this.Dispatcher.InvokeAsynchronouslyIfRequired(() => BiomassScaleFactorChanged(args));
      }

      /// <summary>
      /// Called when a change in the BiomassScaleFactor has been detected
      /// </summary>
      /// <param name="args">The argument containing the new biomass scale factor</param>
      private void BiomassScaleFactorChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<double> args)
      {
         _echogramDataModel.BiomassScaleFactor = args.Value;
      }

      private void ShowBiomassParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.BoolParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<bool> args)
      {
         this.Dispatcher.InvokeAsynchronouslyIfRequired(() => ShowBiomassChanged(args));
      }

      /// <summary>
      /// Called when a change in the ShowBiomass parameter has been detected
      /// </summary>
      /// <param name="args">The argument containing the new ShowBiomass value</param>
      private void ShowBiomassChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<bool> args)
      {
         _echogramDataModel.ShowBiomass = args.Value;
      }

      private void ShowTrawlParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.BoolParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<bool> args)
      {
         this.Dispatcher.InvokeAsynchronouslyIfRequired(() => ShowTrawlChanged(args));
      }

      /// <summary>
      /// Called when a change in the ShowTrawl parameter has been detected
      /// </summary>
      /// <param name="args">The argument containing the new ShowTrawl value</param>
      private void ShowTrawlChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<bool> args)
      {
         _echogramDataModel.ShowTrawl = args.Value;
      }

      private void BottomLineParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.IntParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<int> args)
      {
         this.Dispatcher.InvokeAsynchronouslyIfRequired(() => BottomLineChanged(args));
      }

      /// <summary>
      /// Called when a change in the BottomLine parameter has been detected
      /// </summary>
      /// <param name="args">The argument containing the new BottomLine value</param>
      private void BottomLineChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<int> args)
      {
         _echogramDataModel.BottomLine = args.Value;
      }

      private void ThresholdIndexParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.IntParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<int> args)
      {
         this.Dispatcher.InvokeAsynchronouslyIfRequired(() => ThresholdIndexChanged(args));
      }

      /// <summary>
      /// Called when a change in the ThresholdIndex parameter has been detected
      /// </summary>
      /// <param name="args">The argument containing the new ThresholdIndex value</param>
      private void ThresholdIndexChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<int> args)
      {
         _echogramDataModel.ThresholdIndex = args.Value;
      }

      private void HorizontalAxisParameterValueChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.IntParameter sender, Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<int> args)
      {
         this.Dispatcher.InvokeAsynchronouslyIfRequired(() => HorizontalAxisChanged(args));
      }

      /// <summary>
      /// Called when a change in the HorizontalAxis parameter has been detected
      /// </summary>
      /// <param name="args">The argument containing the new HorizontalAxis value</param>
      private void HorizontalAxisChanged(Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.ParameterValueChangedEventArgs<int> args)
      {
         _echogramDataModel.HorizontalAxis = args.Value;
      }

      private void EchogramView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
      }

      #endregion  Callbacks, coming in with random timing

      /// <summary>
      /// Failures are logged, and image1 is left without a new source. Nothing is rethrown to the
      /// size handler.
      /// </summary>
      private void CreateBitmap(int width, int height)
      {
         try
         {
            image1.Source = _writableBitmap.CreateBitmap(width, height);
            if (image1.Source == null)
            {
               MsgLog.LogMaintenanceMessage("EchogramView: CreateBitmap failed.");
            }
         }
         catch (Exception e)
         {
            MsgLog.LogMaintenanceMessage("EchogramView: exception in CreateBitmap. " + e.Message);
         }
      }

      private void EchogramViewSizeChanged(object sender, SizeChangedEventArgs e)
      {

         int res = 0;
         int width = (int)e.NewSize.Width;
         // The bitmap leaves out the top margin: with a margin of 20 px, a 600 px tall control
         // gets 580 rows. Zero or negative sizes skip the bitmap resize, but the overlays below
         // are still updated.
         int height = (int)(e.NewSize.Height - ConstDefines.TOPMARGIN);
         if (width > 0 && height > 0)
            ResizeBitmap(res, width, height);

         // The depth marker strip is horizontal for vertical echograms and vertical for side scan.
         // The strip leaves 60 px of width or 30 px of height, clamped at 0.
         if (_dataSubscriber.EchogramType != EKText.SideScanString)
         {
            dmGrid.Width = Math.Max(0, ActualWidth - 60);
            dmGs.Width = dmGrid.Width;
            if (depthMarkerEnabled)
               DmVisibility = Visibility.Visible;
            else
               DmVisibility = Visibility.Hidden;
            DmVerVisibility = Visibility.Hidden;
         }
         else
         {
            dmGrid4.Height = Math.Max(0, ActualHeight - 30);
            dmGs1.Height = dmGrid4.Height;
            if (depthMarkerEnabled)
               DmVerVisibility = Visibility.Visible;
            else
               DmVerVisibility = Visibility.Hidden;
            DmVisibility = Visibility.Hidden;
         }

         // The channel label shows only while the control is taller than 50 px.
         if (e.HeightChanged)
         {
            channelLabel.Visibility = e.NewSize.Height > 50
                                         ? Visibility.Visible
                                         : Visibility.Collapsed;
         }

         // After a type change, tick marks and annotations are laid out again once the new size is
         // known.
         if (_echogramTypeOrDirectionChanged)
         {
            foreach (TickMark timeMark in _minuteMarkers)
            {
               timeMark.SwapTickMarks(this, _dataSubscriber, _echogramDataModel);
            }
            foreach (var item in AnnotationList)
            {
               item.Value.SwapAnnotations(this, _dataSubscriber, showAnnotation);
            }
            _echogramTypeOrDirectionChanged = false;
         }
      }

      /// <summary>
      /// The bitmap and the model take the new size first, so the redraw uses it. Ping compression
      /// and the time and distance spans are then applied again from the current parameters.
      /// </summary>
      private void ResizeBitmap(int res, int width, int height)
      {
         CreateBitmap(width, height);

         _echogramDataModel.NewSize(width, height);
         RedrawView();
         _echogramDataModel.DataContainer.SetPingCompression((enumViewAxis)(int)horizontalAxis, advanceSpeed, pingSpan);
         _echogramDataModel.DataContainer.SetTimeSpan(timeSpan);
         _echogramDataModel.DataContainer.SetDistanceSpan(distanceSpan);
         GC.Collect();
      }

      /// <summary>
      /// Pushes the model's biomass for the current view to the background layer, if there is one.
      /// </summary>
      public void UpdateBiomass()
      {
         if (BackgroundLayerChannel != null)
            BackgroundLayerChannel.CurrentBiomass = _echogramDataModel.ViewBiomass;
      }


      /// <summary>
      /// Logs method entry when debugFlag is 1 or higher. DebugLeaving below does the same for
      /// method exit.
      /// </summary>
      private void DebugEntering(string method)
      {
         if (debugFlag.Value >= 1)
         {
            MsgLog.LogDebugMessage("ENTERING " + (GetType().Name) + ": " + method);
         }
      }

      private void DebugLeaving(string method)
      {
         if (debugFlag.Value >= 1)
         {
            MsgLog.LogDebugMessage("LEAVING " + (GetType().Name) + ": " + method);
         }
      }


      /// <summary>
      /// Fetches a 256-entry colour table from the palette manager and applies it as a palette
      /// change. It is skipped when no palette manager is attached.
      /// </summary>
      private void RefreshPalette()
      {
         if (_paletteManager != null)
         {
            int[] colorTab = new int[256];
            _paletteManager.GetColorTable(ref colorTab);
            NotifyPaletteChanged(colorTab);
         }
      }

      #endregion        // Private data

      #region EchogramViewInt

      #region IEchogramViewInt

      /// <summary>
      /// A null value in the model means not configured and reads as false here.
      /// </summary>
      public bool SonarEchogram
      {
         get { return _echogramDataModel.SonarEchogram.GetValueOrDefault(false); }
      }

      internal double UserTVG
      {
         get { return _dataSubscriber.UserTVG; }
      }

      /// <summary>
      /// A parameter from the processchain containing the current fishspecies used in averaging for target plots
      /// </summary>
      public IParameterProviderDN FishSpecies { get; internal set; }

      /// <summary>
      /// Active layer, used for loading and saving background and depth layer parameters 
      /// </summary>
      public IParameterProviderDN CurrentLayer
      {
         get
         {
            // A depth layer host takes precedence. CreateBackgroundLayer makes the background
            // layer its current layer.
            if (_depthLayerHost != null)
               return _depthLayerHost.CurrentLayer as IParameterProviderDN;
            return _backgroundLayerChannel as IParameterProviderDN;
         }
      }

      public IBackgroundLayerChannel BackgroundLayerChannel
      {
         get { return _backgroundLayerChannel; }
      }

      /// <summary>
      /// Notifies about when the selected layer in a DepthLayerHost changes
      /// </summary>
      public event EventHandler<SelectedLayerChangedEventArgs> LayerSelectionChanged
      {
         // Handlers are passed on to the depth layer host. Without a host, add and remove do
         // nothing, so subscribers added before the host exists are not kept.
         add
         {
            if (_depthLayerHost != null)
               _depthLayerHost.LayerSelectionChanged += value;
         }
         remove
         {
            if (_depthLayerHost != null)
               _depthLayerHost.LayerSelectionChanged -= value;
         }
      }

      /// <summary>
      /// A class holding active data for the echogram, such as range and rangestart
      /// </summary>
      public IEchogramWorld2View World2View
      {
         get { return _echogramDataModel; }
      }

      /// <summary>
      /// Stored in the model. The background layer's start is refreshed separately through
      /// DeadZoneChanged.
      /// </summary>
      public double DeadZone
      {
         get { return _echogramDataModel.DeadZone; }
         set { _echogramDataModel.DeadZone = value; }
      }

      #endregion

      #region INotifyPropertyChanged

      /// <summary>
      /// Each setter below stores its value and raises PropertyChanged for bindings. None of them
      /// compares with the old value, so setting an equal value still notifies.
      /// </summary>
      private string _dmTextSS;

      public string DmTextSS
      {
         get { return _dmTextSS; }
         set
         {
            _dmTextSS = value;
            Notify("DmTextSS");
         }
      }

      private string _dmText;

      public string DmText
      {
         get { return _dmText; }
         set
         {
            _dmText = value;
            Notify("DmText");
         }
      }

      private Visibility _dmVisibility;

      public Visibility DmVisibility
      {
         get { return _dmVisibility; }
         set
         {
            _dmVisibility = value;
            Notify("DmVisibility");
         }
      }

      private Visibility _dmVerVisibility;

      public Visibility DmVerVisibility
      {
         get { return _dmVerVisibility; }
         set
         {
            _dmVerVisibility = value;
            Notify("DmVerVisibility");
         }
      }

      private object _parentViewModel;

      public object ParentViewModel
      {
         get { return _parentViewModel; }
         set
         {
            _parentViewModel = value;
            Notify("ParentViewModel");
         }
      }

      public string TimeL
      {
         get { return _timeL; }
         set { _timeL = value; Notify("TimeL"); }
      }

      public string TimeR
      {
         get { return _timeR; }
         set
         {
            _timeR = value;
            Notify("TimeR");

         }
      }

      /// <summary>
      /// Axis limits set by UpdateVerticalLines. RangeUpper is RangeStart and RangeLower is
      /// RangeStart plus Range, for example -4 and 16.
      /// </summary>
      private double _rangeUpper;
      public double RangeUpper
      {
         get { return _rangeUpper; }
         set
         {
            _rangeUpper = value;
            Notify("RangeUpper");
         }
      }

      private double _rangeLower;
      public double RangeLower
      {
         get { return _rangeLower; }
         set
         {
            _rangeLower = value;
            Notify("RangeLower");
         }
      }

      public IEngineeringUnit DepthUnit
      {
         get { return _depthUnit; }
         set
         {
            _depthUnit = value;
            Notify("DepthUnit");
         }
      }


      private AxisOrientation _orientation;
      private int _minPixelSpacingBetweenAxisLabels;
      private int _maxPixelSpacingBetweenAxisLabels;
      private int _firstBlankingWidthAxis;
      private int _secondBlankingWidthAxis;
      private double screenCurtainOpacity;

      public AxisOrientation Orientation
      {
         get { return _orientation; }
         set
         {
            _orientation = value;
            Notify("Orientation");
         }
      }

      public int MinPixelSpacingBetweenAxisLabels
      {
         get { return _minPixelSpacingBetweenAxisLabels; }
         set
         {
            _minPixelSpacingBetweenAxisLabels = value;
            Notify("MinPixelSpacingBetweenAxisLabels");
         }
      }

      public int MaxPixelSpacingBetweenAxisLabels
      {
         get { return _maxPixelSpacingBetweenAxisLabels; }
         set
         {
            _maxPixelSpacingBetweenAxisLabels = value;
            Notify("MaxPixelSpacingBetweenAxisLabels");
         }
      }

      public int FirstBlankingWidthAxis
      {
         get { return _firstBlankingWidthAxis; }
         set
         {
            _firstBlankingWidthAxis = value;
            Notify("FirstBlankingWidthAxis");
         }
      }

      public int SecondBlankingWidthAxis
      {
         get { return _secondBlankingWidthAxis; }
         set
         {
            _secondBlankingWidthAxis = value;
            Notify("SecondBlankingWidthAxis");
         }
      }

      public double ScreenCurtainOpacity
      {
         get { return screenCurtainOpacity; }
         set { screenCurtainOpacity = value; Notify("ScreenCurtainOpacity"); }
      }

      private string channelTooltip;
      public string ChannelTooltip
      {
         get { return channelTooltip; }
         set { channelTooltip = value; Notify("ChannelTooltip"); }
      }

      private string channelLabel2;
      public string ChannelLabel
      {
         get { return channelLabel2; }
         set
         {
            channelLabel2 = value;
            if (_backgroundLayerChannel != null)
               _backgroundLayerChannel.ShortChannelId = value;
            Notify("ChannelLabel");
            // PingName is the text before the first dash: "ABC-1" gives "ABC", and a label without
            // a dash is taken whole. The background layer also gets the label as its short channel
            // id.
            PingName = ChannelLabel.Split('-')[0];
         }
      }

      private string _transceiverType;
      public string TransceiverType
      {
         get
         {
            return _transceiverType;
         }
         set
         {
            _transceiverType = value;
            Notify("TransceiverType");
         }
      }

      private Visibility _transceiverTypeVisibility;
      public Visibility TransceiverTypeVisibility
      {
         get
         {
            return _transceiverTypeVisibility;
         }
         set
         {
            _transceiverTypeVisibility = value;
            Notify("TransceiverTypeVisibility");
         }
      }

      private AxisAlignment _echogramAxisAlignment;
      public AxisAlignment EchogramAxisAlignment
      {
         get
         {
            return _echogramAxisAlignment;
         }
         set
         {
            _echogramAxisAlignment = value;
            Notify("EchogramAxisAlignment");
         }
      }


      private string _echogramTypeLabelLabel;
      public string EchogramTypeLabelLabel
      {
         // Stores a resource key. The getter translates it when a language manager exists and
         // otherwise returns the key itself.
         get
         {
            return _languageManager == null ? _echogramTypeLabelLabel : _languageManager.GetString(_echogramTypeLabelLabel);
         }

         set
         {
            _echogramTypeLabelLabel = value;
            Notify("EchogramTypeLabelLabel");
         }
      }

      private int _nOfMarks;
      public int NOfMarks
      {
         get
         {
            return _nOfMarks;
         }
         set
         {
            _nOfMarks = value;
            Notify("NOfMarks");
         }
      }

      /// <summary>
      /// Visible only while _rangeScaleActive is true. InternalParameterChanged raises this
      /// property name when the active flag or the mark count changes.
      /// </summary>
      public Visibility ShowRangeScale
      {
         get
         {
            return !_rangeScaleActive ? Visibility.Collapsed : Visibility.Visible;
         }
      }

      /// <summary>
      /// Raises PropertyChanged only when there is a subscriber.
      /// </summary>
      protected void Notify(string propName)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(propName));
         }
      }

      /// <summary>
      /// Last ping time used when cleaning annotations
      /// </summary>
      internal ulong LastPingTime
      {
         // Zero when there is no model. Otherwise it is the last ping time held by the data
         // container.
         get { return _echogramDataModel != null ? _echogramDataModel.DataContainer.LastPingTime : 0; }
      }

      /// <summary>
      /// Offsets of the two time labels. UpdateTimeInEchogram fills them and uses NaN for the side
      /// that is not used.
      /// </summary>
      private double _timeLLeftPos;
      private double _timeLRightPos;
      private double _timeLBottomPos;
      private double _timeLTopPos;
      private double _timeRLeftPos;
      private double _timeRRightPos;
      private double _timeRBottomPos;
      private double _timeRTopPos;

      public double TimeLLeftPos
      {
         get { return _timeLLeftPos; }
         set { _timeLLeftPos = value; Notify("TimeLLeftPos"); }
      }
      public double TimeLRightPos
      {
         get { return _timeLRightPos; }
         set { _timeLRightPos = value; Notify("TimeLRightPos"); }
      }
      public double TimeLBottomPos
      {
         get { return _timeLBottomPos; }
         set { _timeLBottomPos = value; Notify("TimeLBottomPos"); }
      }
      public double TimeLTopPos
      {
         get { return _timeLTopPos; }
         set { _timeLTopPos = value; Notify("TimeLTopPos"); }
      }
      public double TimeRLeftPos
      {
         get { return _timeRLeftPos; }
         set { _timeRLeftPos = value; Notify("TimeRLeftPos"); }
      }
      public double TimeRRightPos
      {
         get { return _timeRRightPos; }
         set { _timeRRightPos = value; Notify("TimeRRightPos"); }
      }
      public double TimeRBottomPos
      {
         get { return _timeRBottomPos; }
         set { _timeRBottomPos = value; Notify("TimeRBottomPos"); }
      }
      public double TimeRTopPos
      {
         get { return _timeRTopPos; }
         set { _timeRTopPos = value; Notify("TimeRTopPos"); }
      }


      public event PropertyChangedEventHandler PropertyChanged;

      #endregion
      #endregion

      #region IComponentInfo

      /// <summary>
      /// Set by the host. InternalParameterChanged compares it with the upper echogram name to
      /// decide whether other-view borders are allowed.
      /// </summary>
      internal string ComponentName { get; set; }
      protected string ComponentDescription { get; set; }
      protected int ComponentId { get; set; }
      protected IServiceProvider Integrator { get; set; }
      protected IHierarchicalParameterStg ConfigStg { get; set; }

      /// <summary>
      /// Returns the default of T, which is null for interfaces, when no integrator is set. A
      /// returned service that is not a T makes the cast throw.
      /// </summary>
      public T LocateService<T>()
      {
         if (Integrator != null)
         {
            return (T)Integrator.GetService(typeof(T));
         }
         return default(T);
      }

      string IComponentInfo.Name
      {
         get { return ComponentName; }
         set { ComponentName = value; }
      }

      int IComponentInfo.Id
      {
         get { return ComponentId; }
         set { ComponentId = value; }
      }

      string IComponentInfo.Description
      {
         get { return ComponentDescription; }
         set { ComponentDescription = value; }
      }

      IEnumerable IComponentInfo.Children
      {
         get { return enumObjects; }
      }

      object IComponentInfo.GetChildByName(string child)
      {
         // Returns the first child that implements IComponentInfo with an exactly matching Name,
         // or null when none matches.
         return ((IComponentInfo)this).Children.Cast<object>().Where(child1 => child1 is IComponentInfo).FirstOrDefault(child2 => ((IComponentInfo)child2).Name == child);
      }


      #endregion

      #region IComponentRunControl

      public bool LoadConfiguration(IHierarchicalParameterStg stg)
      {
         DebugEntering(MethodBase.GetCurrentMethod().Name);
         ConfigStg = stg;

         int sonarEchogramType = ConfigStg.GetValue("SonarEchogram", -1);

         // Value 1 makes the model a sonar echogram. Value 0 sets it to non-sonar but still
         // selects the sonar-style tooltip through _sonarEchogramType0 and writes 0 to
         // BottomDetectorActive. Any other value, including the default -1, leaves SonarEchogram
         // null. Both 1 and 0 set the tooltip flag to 557.
         if (sonarEchogramType == 1)
         {
            tooltipFlag.SetValue(557);
            _echogramDataModel.SonarEchogram = true;
         }
         else if (sonarEchogramType == 0)
         {
            _echogramDataModel.SonarEchogram = false;
            tooltipFlag.SetValue(557);
            int retval;
            SetParameter_r("BottomDetectorActive", 0, out retval);
            _sonarEchogramType0 = true;
         }


         // Default colour scale minimums for 20log and 40log TVG. They fall back to -70 and -50
         // when not configured.
         _dataSubscriber.DefaultColorScaleMinTVG20 = ConfigStg.GetValue("Default20LogTVG", -70);
         _dataSubscriber.DefaultColorScaleMinTVG40 = ConfigStg.GetValue("Default40LogTVG", -50);
         int transceiverType = ConfigStg.GetValue("ShowTransceiver", 0);
         if (transceiverType == 1)
         {
            TransceiverTypeVisibility = Visibility.Visible;
         }
         // UseProcessChain=1 fixes the scatter type to the process chain source.
         int useProcessChain = ConfigStg.GetValue("UseProcessChain", 0);
         if (useProcessChain == 1)
         {
            _dataSubscriber.FixedScatterType = EKText.ProcessChainString;
         }

         // Any non-zero value disables RedrawView and RedrawEchogram for the lifetime of the view.
         _redrawEchogramOff = ConfigStg.GetValue("RedrawEchogramOff", 0);

         DebugLeaving(MethodBase.GetCurrentMethod().Name);
         return true;
      }


      #endregion

      #region Menu callback

      /// <summary>
      /// Leaving the control closes the tooltip and cancels an open that a mouse press had set up.
      /// </summary>
      private void EchogramView_MouseLeave(object sender, MouseEventArgs e)
      {
         echoTool.IsOpen = false;
         _toolTipOpen = false;
         _mouseDown = false;
      }

      private void EchogramView_MouseDown(object sender, MouseButtonEventArgs e)
      {
         _mouseDown = true;
      }


      /// <summary>
      /// Opens the data subscriptions, builds or renews the parameter proxies, starts the
      /// background layer and finally starts the model. The proxy paths read ChannelWindow's
      /// channel id, so SetWindowInfo must have supplied a channel window before this runs.
      /// </summary>
      bool IComponentRunControl.Start()
      {
         DebugEntering(MethodBase.GetCurrentMethod().Name);

         // Open the data subscriptions
         if (ChannelWindow != null)
         {
            _dataSubscriber.ViewName = ComponentName;
            _dataSubscriber.OwnShip = _ownShipMngr as IOwnShipTransducerDepth;
            _dataSubscriber.OpenDataSubscriptions(ChannelWindow.ChannelId, _processingMgr, Integrator);
            // The label starts as the full channel id. channelShort_ValueChangeEvent later
            // replaces it with the short name.
            ChannelLabel = ChannelWindow.ChannelId;
         }
         UpdateVerticalLines();


         if (_paramSet == null)
         {
            _paramSet = new ParameterProxySet(_parameterServer);
            _paramSet.Add(useUTC.Initialize("WindowManager/BottomBar/UseUTC"));
            _paramSet.Add(_distanceSource.Initialize(EKText.OwnShipString + "/" + OwnShipParam.VesselDistanceSourceString));
            // SonarEchogram is nullable, so this test passes only for an explicit false. With no
            // SonarEchogram configuration, the transceiver, annotation, bottom detector and
            // tooltip proxies are not added.
            if (_echogramDataModel.SonarEchogram == false)
            {
               _paramSet.Add(_beamWidthAlong.Initialize(EKText.TransceiverMgrString + "/" + ChannelWindow.ChannelId + "/" + EKText.BeamWidthAlongshipString));
               _paramSet.Add(_beamWidthAthwart.Initialize(EKText.TransceiverMgrString + "/" + ChannelWindow.ChannelId + "/" + EKText.BeamWidthAthwartshipString));
               _paramSet.Add(_channelShort.Initialize(EKText.TransceiverMgrString + "/" + ChannelWindow.ChannelId + "/" + EKText.ChannelIdShortString));
               if (LocateService<IAnnotationManager>() != null)
                  _paramSet.Add(annotationText.Initialize(EKText.AnnotationManagerString + "/" + EKText.AnnotationTextString));
               _paramSet.Add(_directionX.Initialize(EKText.TransceiverMgrString + "/" + ChannelWindow.ChannelId + "/" + EKText.DirectionXString));
               // Without a workspace data model, the tooltip flag follows the window manager, and
               // the TVG label follows the selected TVG. The label is seeded once with the current
               // value.
               if (LocateService<IWorkspaceDataModel>() == null)
               {
                  _paramSet.Add(tooltipFlag.Initialize("WindowManager/ModeControl/EchogramTooltipFlag"));

                  _dataSubscriber.SelectedTVGPar.ValueChanged += SelectedTVGPar_ValueChanged;
                  SelectedTVGPar_ValueChanged(_dataSubscriber.SelectedTVG, 0);
               }

               // Bottom detector limits and backstep are read from the channel's common processing
               // parameters.
               string prefix = EKText.ProcessingMgrString + "/" + ChannelWindow.ChannelId + "/" + EKText.ChannelProcessingCommonString + "/";
               _paramSet.Add(bdLower.Initialize(prefix + EKText.LowerDetectorLimitString));
               _paramSet.Add(bdUpper.Initialize(prefix + EKText.UpperDetectorLimitString));
               _paramSet.Add(bdBackstep.Initialize(prefix + EKText.BottomBackstepString));
            }
         }
         else
            _paramSet.Unsubscribe();
         // On a restart the existing proxies were unsubscribed above and are subscribed again here
         // under the current server prefix instead of being rebuilt.
         _paramSet.Subscribe(serverApplicationPrefix);

         // IsStarted keeps the background layer from being started a second time when Start runs
         // again. Sonar echograms do not start it.
         if (!_echogramDataModel.SonarEchogram.GetValueOrDefault(false) && _backgroundLayerChannel != null && !_backgroundLayerChannel.IsStarted())
         {
            _backgroundLayerChannel.ChannelId = ChannelWindow.ChannelId;
            ((IComponentRunControl)_backgroundLayerChannel).Start();
         }

         // Getting parameters for my model, should be moved to the model
         _echogramDataModel.Start(ChannelWindow, _parameterServer);
         DebugLeaving(MethodBase.GetCurrentMethod().Name);
         return true;
      }

      private void SelectedTVGPar_ValueChanged(string parameterValue, ulong time)
      {
         // Unlike the test in Start, an unset (null) sonar flag counts as false here, so the label
         // follows the TVG.
         if (_echogramDataModel.SonarEchogram.GetValueOrDefault() == false)
         {
            EchogramTypeLabelLabel = parameterValue;
         }
      }


      private void UseUtcValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
         // The value is cast to int, and any non-zero value selects UTC.
         _echogramDataModel.UseUtc = (int)args.parameterValue != 0;
      }

      internal string RegionsManagerPath { get; set; }

      /// <summary>
      /// Loads the regions manager assembly from RegionsManagerPath, defaulting to the bin folder,
      /// and creates the background layer by type name. Nothing is created until a channel window
      /// is set.
      /// </summary>
      private void CreateBackgroundLayer()
      {
         DebugEntering(MethodBase.GetCurrentMethod().Name);

         if (ChannelWindow != null)  //No background layer until we have a channel
         {
            if (string.IsNullOrEmpty(RegionsManagerPath))
               RegionsManagerPath = ApplicationProperties.ApplicationBinPath + @"\RegionsManager.dll";
            Assembly assembly = Assembly.LoadFrom(RegionsManagerPath);
            if (assembly != null)
               _backgroundLayerChannel = (IBackgroundLayerChannel)assembly.CreateInstance("Lornevia.EchoSounderViews.RegionsManager.BackgroundLayer.BackgroundLayerChannel");

            // Create BackgroundLayerChannel and connect to IntegrationSelector (if it exists)                
            if (_backgroundLayerChannel != null)
            {
               // Setup runs in this order: channel id, integration control, layer type, saved
               // state, services, then the link to this echogram and the initial range. Trawl
               // echograms use the Pelagic layer type.
               _backgroundLayerChannel.ChannelId = ChannelWindow.ChannelId;
               var ewarg = ChannelWindow as EchogramWrapperViewModel;
               if (ewarg != null)
                  _backgroundLayerChannel.IntegrationControl = ewarg.IntegrationControl;
               if (_dataSubscriber.EchogramType == EKText.BottomString)
               {
                  _backgroundLayerChannel.LayerType = EKText.BottomString;
               }
               if (_dataSubscriber.EchogramType == EKText.PelagicString || _dataSubscriber.EchogramType == EKText.TrawlString)
               {
                  _backgroundLayerChannel.LayerType = EKText.PelagicString;
               }
               if (_rootState != null)
               {
                  int result;
                  ((IPersistStateDN)_backgroundLayerChannel).LoadState_r(_rootState.OpenKey("BackgroundLayer"), 0, null, out result);
               }

               ((IComponentRunControl)_backgroundLayerChannel).AcquireServices(Integrator);
               _backgroundLayerChannel.AddEchogram(this);
               _backgroundLayerChannel.SetRange(_echogramDataModel.Range, _echogramDataModel.RangeStart);               
               // Listed as a child so IComponentInfo lookups reach it. It is also handed to the
               // depth layer host and the data subscriber.
               enumObjects.Add(_backgroundLayerChannel);

               if (_depthLayerHost != null)
               {
                  _depthLayerHost.CurrentLayer = _backgroundLayerChannel;
                  _depthLayerHost.AddBackgroundLayer(_backgroundLayerChannel);

               }
               _dataSubscriber.BackgroundLayerChannel = _backgroundLayerChannel;
            }
            else
            {
               MsgLog.LogDebugMessage("Failed to create Background layer");
            }
         }


         DebugLeaving(MethodBase.GetCurrentMethod().Name);
      }

      private void DistanceSourceValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
         // Distance integration is on unless the source is the literal "None". Integration
         // restarts only when this differs from the model's flag. Turning it off also clears the
         // model flag and recalculates biomass.
         bool distint = args.parameterValue.ToString() != "None";
         if (_echogramDataModel.DistanceIntegration != distint)
         {
            if (!distint)
            {
               _echogramDataModel.DistanceIntegration = false;
               _echogramDataModel.RecalculateBiomass();
            }
            _dataSubscriber.RestartIntegration();
         }
      }


      /// <summary>
      /// Rebuilds the channel label when the short channel name changes. NameChanged listeners may
      /// substitute a name, a top bar depth item may be registered, and the transceiver type is
      /// derived from the channel id.
      /// </summary>
      private void channelShort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
         string channelName = _channelShort.GetValue();
         if (_windowManager != null)
         {
            // Listeners receive the short name without any Replay prefix. The label keeps the name
            // as received unless a listener sets ModifiedName.
            string originalChannelName = ChannelNameRemoveReplayString();

            if (NameChanged != null)
            {
               NameChangeArgs nameChangeArgs = new NameChangeArgs();
               nameChangeArgs.ShortName = originalChannelName;
               NameChanged(this, nameChangeArgs);
               if (nameChangeArgs.ModifiedName != null)
                  channelName = nameChangeArgs.ModifiedName;
            }


            // The depth item is registered only when the window manager has a mode control child.
            // Each name change registers a new item.
            if (IsTopBarDepthItemEnabled)
            {
               string itemPath = "WindowManager/" + ScreenManagement2.ModeControlString + "/" + ChannelWindow.ChannelId + "/" + ScreenManagement2.UpperEchogramString + "/DisplayDepth";
               string txt = _languageManager != null ? _languageManager.GetString("Depth_Generic") + " " + channelName : "Depth " + channelName;
               tvi = new MenuManagementNS.TopValueItem(txt, itemPath,
                  MenuManagementNS.TopValueItem.ValueType.AsciiStringDynamicSet, MenuManagementNS.TopValueItem.UnitType.Depth, false);
               _windowManager.TopBar.TopBarValues.RegisterItem(tvi);
            }
         }

         ChannelLabel = channelName;
         ChannelTooltip = ChannelWindow.ChannelId;
         // The transceiver type is matched by substring in a fixed order, so an id containing two
         // known names gets the first match. Otherwise the first space-separated word is used:
         // "ABC 123" gives "ABC". An id without spaces leaves the type unchanged.
         if (TransceiverTypeVisibility == Visibility.Visible)
         {
            if (!string.IsNullOrEmpty(ChannelWindow.ChannelId))
            {
               if (ChannelWindow.ChannelId.Contains(EKText.WBTMiniString))
               {
                  TransceiverType = EKText.WBTMiniString;
               }
               else if (ChannelWindow.ChannelId.Contains(EKText.WBTHighPowerString))
               {
                  TransceiverType = EKText.WBTHighPowerString;
               }
               else if (ChannelWindow.ChannelId.Contains(EKText.WBTWbatString))
               {
                  TransceiverType = EKText.WBTWbatString;
               }
               else if (ChannelWindow.ChannelId.Contains(EKText.WBTTubeString))
               {
                  TransceiverType = EKText.WBTTubeString;
               }
               else if (ChannelWindow.ChannelId.Contains(EKText.WBTLowFrequencyString))
               {
                  TransceiverType = EKText.WBTLowFrequencyString;
               }
               else
               {
                  //default to channel part of channelId though this is unreliable
                  var split = ChannelWindow.ChannelId.Split(' ');
                  if (split.Length > 1)
                  {
                     TransceiverType = split[0];
                  }
               }
            }
         }
      }


      /// <summary>
      /// This callback covers changes made through SetValue or bindings, which bypass the CLR
      /// setter.
      /// </summary>
      private static void OnBearingLineLegendVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (d is EchogramView)
            (d as EchogramView).Notify("BearingLineLegendVisibility");
      }

      public static readonly DependencyProperty BearingLineLegendVisibilityProperty =
         DependencyProperty.Register("BearingLineLegendVisibility", typeof(Visibility), typeof(EchogramView),
         new PropertyMetadata(Visibility.Hidden, OnBearingLineLegendVisibilityChanged));

      public Visibility BearingLineLegendVisibility
      {
         get { return (Visibility)GetValue(BearingLineLegendVisibilityProperty); }
         set
         {
            SetValue(BearingLineLegendVisibilityProperty, value);
            Notify("BearingLineLegendVisibility");
         }
      }

      private string _pingName;
      public string PingName
      {
         get { return _pingName; }
         set
         {
            _pingName = value;
            Notify("PingName");
         }
      }
      /// <summary>
      /// True when the window manager has a mode control child. False when there is no window
      /// manager or it does not implement IComponentInfo.
      /// </summary>
      private bool IsTopBarDepthItemEnabled
      {
         get
         {
            IComponentInfo compInfo = LocateService<IWindowManager>() as IComponentInfo;
            if (compInfo == null)
            {
               return false;
            }
            return compInfo.GetChildByName(ScreenManagement2.ModeControlString) != null;
         }
      }

      /// <summary>
      /// "Replay X" becomes "X". Names without the prefix, and empty or null names, are returned
      /// unchanged.
      /// </summary>
      private string ChannelNameRemoveReplayString()
      {
         const string replayPrefix = "Replay ";
         string originalChannelName = _channelShort.GetValue();
         if (!String.IsNullOrEmpty(originalChannelName) && originalChannelName.StartsWith(replayPrefix))
         {
            //remove "Replay" from channel name. Used to update the speed in the ship speed hexagon.
            originalChannelName = originalChannelName.Substring(replayPrefix.Length);
         }
         return originalChannelName;
      }

      private long _lastTtUpdate;



      /// <summary>
      /// Text is stored only for string values with a positive time once a ping has been drawn. A
      /// second text on the same ping replaces the first.
      /// </summary>
      private void annotationText_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
         try
         {
            if (args.parameterValue == null)
               return;

            if (args.parameterValue is string && args.parameterTime > 0 && _echogramDataModel.CurrentPingNumber > 0)
            {
               AnnotationList[(ulong)_echogramDataModel.CurrentPingNumber] = new AnnotationInfo(_echogramDataModel.DataContainer.LastPingTime, _echogramDataModel.CurrentPingNumber, (string)args.parameterValue);
            }
         }
         catch (Exception exception)
         {
            MsgLog.LogExMessage("EchogramView:Exception adding annotation string. " + exception.Message, exception, MessageType.Warning, false);
         }
      }

      /// <summary>
      /// Parent called when stopping us
      /// Ignore return code
      /// </summary>
      /// <returns></returns>
      bool IComponentRunControl.ReleaseServices()
      {
         // Removes handlers and registrations, releases zoom, tick marks, trawl info, parameters,
         // layers, model and bitmap, then drops the service references so the view holds nothing
         // from the host.
         DebugEntering(MethodBase.GetCurrentMethod().Name);


         // The distance and depth units share one subscription handle. The handle is cleared only
         // after the depth unit has closed it.
         if (unitChangeSubscription != null && _distanceUnit != null)
         {
            _distanceUnit.CloseSubscription(unitChangeSubscription);
            _distanceUnit = null;
         }

         if (unitChangeSubscription != null && DepthUnit != null)
         {
            DepthUnit.CloseSubscription(unitChangeSubscription);
            unitChangeSubscription = null;
         }
         DepthUnit = null;

         zoomRectangle.Terminate();
         if (_paletteManager != null)
         {
            _paletteManager.Detach(this);
            _paletteManager = null;
         }
         if (_optionManager != null)
         {
            _optionManager.UnRegisterOptionProvider(this);
            _optionManager = null;
         }

         var skinManager = LocateService<ISkinManager>();

         if (skinManager != null)
         {
            skinManager.UnAdvice(this);
         }


         // Discard complicated objects
         foreach (var timeMark in _minuteMarkers)
         {
            timeMark.Destroy(this);
         }
         _minuteMarkers.Clear();


         // Both trawl depth handlers are removed before closing so the trawl info no longer calls
         // into the subscriber or the model.
         if (TrawlInfo != null)
         {
            TrawlInfo.OnNewTrawlDepth -= _dataSubscriber.trawlInfo_OnNewTrawlDepth;
            TrawlInfo.OnNewTrawlDepth -= _echogramDataModel.TrawlInfo_OnNewTrawlDepth;
            TrawlInfo.Close();
            TrawlInfo = null;
         }

         // The zoom handler's mouse and resize handlers are detached before it is released.
         // zoomRectangle is dropped along with it.
         if (_zoomHandler != null)
         {
            MouseDown -= _zoomHandler.EchogramViewMouseDown;
            MouseUp -= _zoomHandler.EchogramViewMouseUp;
            MouseLeave -= _zoomHandler.EchogramViewMouseLeave;
            MouseMove -= _zoomHandler.EchogramViewMouseMove;
            if (zoomRectangle != null)
               zoomRectangle.OnZoomResized -= _zoomHandler.zoomRectangle_OnZoomResized;

            _zoomHandler.Release();

            _zoomHandler = null;
            zoomRectangle = null;
         }

         // Unsubscribe from other events and release (delegates)
         IsVisibleChanged -= EchogramView_IsVisibleChanged;
         SizeChanged -= EchogramViewSizeChanged;

         paramProv.CleanupParameters();

         if (_depthLayerHost != null)
            _depthLayerHost.ReleaseServices();
         if (_backgroundLayerChannel != null)
            ((IComponentRunControl)_backgroundLayerChannel).ReleaseServices();

         _echogramDataModel.ReleaseServices();

         if (_backgroundLayerChannel != null && enumObjects.Contains(_backgroundLayerChannel))
            enumObjects.Remove(_backgroundLayerChannel);

         if (_screenOpacity != null)
            _screenOpacity.Close();
         _screenOpacity = null;
         _rootState = null;
         _backgroundLayerChannel = null;
         _writableBitmap.Release();
         image1.Source = null;
         _languageManager = null;

         // Release references to services
         _sounderOutputManager = null;
         _ownShipMngr = null;
         _transceiverManager = null;
         _windowManager = null;
         _scopeView = null;
         ChannelWindow = null;
         _processingMgr = null;
         Integrator = null;
         _rootState = null;
         ConfigStg = null;


         _parameterServer = null;
         DataContext = null;

         DebugLeaving(MethodBase.GetCurrentMethod().Name);
         return true;
      }

      public event NameChangeEventHandler NameChanged;

      #region Nested type: NameChangeEventHandler

      public delegate void NameChangeEventHandler(object sender, NameChangeArgs args);

      #region Nested type: NameChangeArgs

      /// <summary>
      /// ShortName carries the name without the Replay prefix. A handler sets ModifiedName to
      /// replace the label text.
      /// </summary>
      public class NameChangeArgs : EventArgs
      {
         public string ShortName { get; set; }
         public string ModifiedName { get; set; }
      }

      #endregion

      #endregion

      #endregion

      #region IScreenWindow
      public void GetWindowInfo(out object ppUnkWi)
      {
         ppUnkWi = ChannelWindow;
      }

      /// <summary>
      /// Stores the channel window and passes its id to the data subscriber. An existing wiggle
      /// view is pointed at the new channel.
      /// </summary>
      public void SetWindowInfo(object pUnkWI)
      {
         ChannelWindow = pUnkWI as IChannelWindowInfo;
         if (ChannelWindow != null)
            _dataSubscriber.SetChannelId(ChannelWindow.ChannelId);

         var wiggleView = _wiggleDisplay?.DataContext as IWiggleView;
         if (wiggleView == null)
            return;

         wiggleView.ChannelID = ChannelWindow.ChannelId;
         wiggleView.ViewName = ComponentName;
      }

      #endregion

      #region Info & Tooltip

      /// <summary>
      /// While the tooltip is open, each move rebuilds it at the pointer. A move after a mouse
      /// press opens it. The move is remembered for rebuilds when new pings arrive.
      /// </summary>
      private void EchogramViewMouseMove(object sender, MouseEventArgs e)
      {
         try
         {
            if (_toolTipOpen)
            {
               Point p = e.GetPosition(this);
               if (_ttJustOpen)
               {
                  _tooltipPoint = p;
                  _ttJustOpen = false;
               }
               BuildTooltip(p);
            }

            _lastEventArgs = e;
            //if tooltip is supposed to be open (because of prior mouseDown event) and it is not open already
            if (!_toolTipOpen && _mouseDown)
            {
               echoTool.IsOpen = true;
               _mouseDown = false;
               EchogramViewToolTipOpening(this, null);
            }
         }
         catch (Exception exc)
         {
            MsgLog.LogDebugMessage("Echogram exception constructing tooltip. " + exc.Message);
         }
      }


      /// <summary>
      /// Builds the tooltip text for the ping and depth under the pointer. Range lines depend on
      /// the echogram type, sonar views add beam-geometry lines, and per-ping lines follow.
      /// AddTooltipLine gates each line by a bit in tooltipFlag.
      /// </summary>
      private void BuildTooltip(Point p)
      {
         try
         {
            long curtime;
            // File times count 100 ns ticks, so the 5,000,000-tick gap below is 0.5 s.
            DateTime curDateTime = DateTime.Now;
            curtime = curDateTime.ToFileTime();

            // Update tooltip at most twice per second
            if ((curtime - _lastTtUpdate) < 5000000)
               return;
            _lastTtUpdate = curtime;

            // A flag of 0 shows nothing. The content is reset before any line is added.
            if (tooltipFlag.GetValue() == 0)
               return;
            echoTool.Content = null;
            // The tooltip follows the pointer by its offset from where it opened.
            echoTool.HorizontalOffset = p.X - _tooltipPoint.X;
            echoTool.VerticalOffset = p.Y - _tooltipPoint.Y;

            // For all types
            if (_sonarEchogramType0 || _echogramDataModel.SonarEchogram == true)         // First check if refraction and shiphull are OK
            {
               // The refraction beam is looked up once for the view and then reused.
               if (_refractionBeam == null)
               {
                  var refrMgr = LocateService<IRefractionManager>();
                  _refractionBeam = ((IRefractionManagerForCOM)refrMgr).FindChannelData(ChannelWindow.ChannelId) as IRefractionBeam;
               }
            }

            int errCode;
            // The Bottom case shows -range, so a value of -3 displays as 3. The Trawl case (the
            // final else) shows range as it is.
            double range = _echogramDataModel.Pixel2Depth(p.X, p.Y, 0, out errCode);
            if (_echogramDataModel.SonarEchogram == true || _dataSubscriber.EchogramType == EKText.SideScanString)
            {
               AddTooltipLine(1, // range
                              () => "Range: " + DepthUnit.DisplayValueWithUnit(range));

            }
            else if (_dataSubscriber.EchogramType == EKText.SurfaceString || _dataSubscriber.EchogramType == EKText.PelagicString)
            {
               AddTooltipLine(1, // range
                              () => Properties.Resources.RangeRelativeSurface + ": " + DepthUnit.DisplayValueWithUnit(range));
            }
            else if (_dataSubscriber.EchogramType == EKText.BottomString)
            {
               AddTooltipLine(2, // range
                              () => Properties.Resources.RangeRelativeBottom + ": " + DepthUnit.DisplayValueWithUnit(-range));
            }
            else
            {
               AddTooltipLine(2, // range
                              () => Properties.Resources.DepthRelativeTrawl + ": " + DepthUnit.DisplayValueWithUnit(range));
            }

            // The beam direction vector splits the range into components. With range 100 and
            // direction (0.6, 0, 0.8), type-0 views show forward 60 and depth 80, and other sonar
            // views show true range 60 and depth 80. A negative Y is shown as port with its sign
            // flipped. Content is cleared first, so the earlier range line is replaced.
            if (_sonarEchogramType0 || _echogramDataModel.SonarEchogram == true) //Calculate x-y-z coordinates if we have ShipHull Refraction available
            {
               echoTool.Content = null;
               if (_refractionBeam != null)
               {
                  VectorI vect = _refractionBeam.BeamDirection(0, out errCode);
                  if (errCode >= 0)
                  {
                     if (_sonarEchogramType0)
                     {
                        AddTooltipLine(131072, () => "Range: " + DepthUnit.DisplayValueWithUnit(range));
                        AddTooltipLine(32768, () => Translate("Forward_Generic") + ": " + DepthUnit.DisplayValueWithUnit(vect.X * range));
                        if (vect.Y > 0)
                           AddTooltipLine(65536, () => Translate("StarboardSide_Generic") + ": " + DepthUnit.DisplayValueWithUnit(vect.Y * range));
                        else
                           AddTooltipLine(65536, () => Translate("PortSide_Generic") + ": " + DepthUnit.DisplayValueWithUnit(-vect.Y * range));
                        AddTooltipLine(1, () => Translate("Depth_Generic") + ": " + DepthUnit.DisplayValueWithUnit(vect.Z * range));
                     }
                     else
                     {
                        AddTooltipLine(131072, () => Translate("SlantRange") + ": " + DepthUnit.DisplayValueWithUnit(range));
                        AddTooltipLine(32768, () => Translate("TrueRange") + ": " + DepthUnit.DisplayValueWithUnit(range * Math.Sqrt(vect.X * vect.X + vect.Y * vect.Y)));
                        AddTooltipLine(1, () => Translate("Depth_Generic") + ": " + DepthUnit.DisplayValueWithUnit(vect.Z * range));
                     }
                  }
               }
            }

            int pingErr;
            // Per-ping lines are added only when the pixel maps to a ping that is still held.
            // Otherwise only the range lines above remain.
            long pingNo = _echogramDataModel.Pixel2Ping(p.X, p.Y, 0, out pingErr);
            if (pingErr == 0)
            {
               PingInfo pi = _echogramDataModel.DataContainer.GetPingData(pingNo);
               if (pi == null)
                  return;
               // Surface, Pelagic and SideScan add a line relative to the bottom: range 40 over
               // depth 100 shows 60. Trawl and the other types clear the content and show a
               // surface-relative line, TrawlDepth + range or Depth + range, plus a trawl- or
               // bottom-relative line.
               if (_dataSubscriber.EchogramType == EKText.SurfaceString || _dataSubscriber.EchogramType == EKText.PelagicString || _dataSubscriber.EchogramType == EKText.SideScanString)
               {
                  AddTooltipLine(2, // relative bottom
                                 () => Properties.Resources.RangeRelativeBottom + ": " + DepthUnit.DisplayValueWithUnit(-(range - pi.Depth)));
               }
               else if (_dataSubscriber.EchogramType == EKText.TrawlString)
               {
                  echoTool.Content = null;
                  AddTooltipLine(1, // relative surface
                                 () => Properties.Resources.RangeRelativeSurface + ": " + DepthUnit.DisplayValueWithUnit(pi.TrawlDepth + range));
                  AddTooltipLine(2, // relative trawl
                                 () => Properties.Resources.DepthRelativeTrawl + ": " + DepthUnit.DisplayValueWithUnit(range));
               }
               else
               {
                  echoTool.Content = null;
                  AddTooltipLine(1, // relative surface
                                 () => Properties.Resources.RangeRelativeSurface + ": " + DepthUnit.DisplayValueWithUnit(pi.Depth + range));
                  AddTooltipLine(2, // relative bottom
                                 () => Properties.Resources.RangeRelativeBottom + ": " + DepthUnit.DisplayValueWithUnit(-range));
               }

               AddTooltipLine(262144, // bottom depth
                              () => Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.BottomDepth_Generic + ": " + DepthUnit.DisplayValueWithUnit(pi.Depth));

               DateTime pingTime;
               // UseUTC selects UTC or local conversion of the file-time ping time.
               if (useUTC.GetValue())
                  pingTime = DateTime.FromFileTimeUtc((long)pi.PingTime);
               else
                  pingTime = DateTime.FromFileTime((long)pi.PingTime);
               AddTooltipLine(4, // time
                              () => Translate("Time_Generic") + ": " + pingTime.ToLongTimeString());
               AddTooltipLine(8, // ping number
                              () => Translate("PingNumber_Generic") + ": " + pingNo.ToString(CultureInfo.InvariantCulture));
               if (_distanceUnit != null)
               {
                  AddTooltipLine(16, // log distance
                    () => Translate("Distance_Generic") + ": " + _distanceUnit.DisplayValueWithUnit(pi.LogDistance));
               }

               // Distance behind the vessel is the log distance of the last held ping minus this
               // ping's.
               if (_distanceUnit != null)
               {
                  PingInfo pi2 = _echogramDataModel.DataContainer.LastPingInfo();
                  if (pi2 != null)
                  {
                     AddTooltipLine(256, // log distance difference to last ping
                        () => Translate("DistanceBehindVessel") + ": " + _distanceUnit.DisplayValueWithUnit(pi2.LogDistance - pi.LogDistance));
                  }
               }
               AddTooltipLine(32, () => Properties.Resources.ScatterValue + ": " + pi.GetValue(range).ToString("F1", CultureInfo.InvariantCulture) + " dB");// Sv
               AddTooltipLine(64, () => Translate("Position_Generic") + ": " + pi.GetPositionAsString());// position

               if ((tooltipFlag.GetValue() & 128) == 128)
               {
                  if (_echogramDataModel.SonarEchogram != true)
                  {
                     // Beam diameter at the sample is 2·distance·tan(half beam width), where
                     // distance is the range past MinIntegrationStart plus 3, shifted by the
                     // bottom or trawl depth for those types. Distance 100 and 7° give
                     // 2·100·tan(3.5°) ≈ 12.2 m. Widths within 0.2° give one line, otherwise
                     // separate along and athwart lines.
                     var sampleTvgCorrection = range - pi.MinIntegrationStart + 3;
                     if (_dataSubscriber.EchogramType == EKText.BottomString)
                     {
                        sampleTvgCorrection += pi.Depth;
                     }
                     else if (_dataSubscriber.EchogramType == EKText.TrawlString)
                     {
                        sampleTvgCorrection += pi.TrawlDepth;
                     }

                     if (sampleTvgCorrection > 0)
                     {
                        double diameterAlong = 2 * sampleTvgCorrection *
                                               Math.Tan(_beamWidthAlong.GetValue() * Math.PI / 360);
                        if (Math.Abs(_beamWidthAlong.GetValue() - _beamWidthAthwart.GetValue()) < 0.2)
                        {
                           AddTooltipLine(128, // Beam diameter
                              () => Properties.Resources.BeamDiameter + ": " + diameterAlong.ToString("F1") + " m");
                        }
                        else
                        {
                           AddTooltipLine(128, // Beam diameter along
   () => Properties.Resources.BeamDiameterAlong + ": " + diameterAlong.ToString("F1") + " m");
                           AddTooltipLine(128, // Beam diameter athwart
                              () => Properties.Resources.BeamDiameterAthwart + ": " + (2 * sampleTvgCorrection * Math.Tan(_beamWidthAthwart.GetValue() * Math.PI / 360)).ToString("F1") + " m");

                        }
                     }
                  }
               }
               AddTooltipLine(512, () => Translate("PulseDuration_Generic") + ": " + PulseDuration2String(pi.PulseLength));// PD
               // Gain shows the negated colour scale minimum, so -70 shows 70.0.
               AddTooltipLine(1024, () => Translate("Gain_Generic") + ": " + (-_echogramDataModel.ColorScaleMin).ToString("F1", CultureInfo.InvariantCulture));// Gain                        
               if (!SonarEchogram)
               {
                  AddTooltipLine(2048, () => Translate("Noise_Generic") + ": " + pi.NoiseEstimate.ToString("F1", CultureInfo.InvariantCulture) + "dB rel 1W(" + pi.EquivalentNoise.ToString("F1", CultureInfo.InvariantCulture) + "dB rel 1μPa/√Hz)");// Noise                        
               }
               if (_echogramDataModel.SonarEchogram != true)
               {
                  AddTooltipLine(4096, () => Translate("StartFrequency_Generic") + ": " + pi.StartFrequency.ToString("F0", CultureInfo.InvariantCulture) + " Hz");// starf
                  AddTooltipLine(8192, () => Translate("EndFrequency_Generic") + ": " + pi.EndFrequency.ToString("F0", CultureInfo.InvariantCulture) + " Hz");// endf
               }
               else
               {
                  AddTooltipLine(4096, () => Translate("Frequency_Generic") + ": " + pi.StartFrequency.ToString("F0", CultureInfo.InvariantCulture) + " Hz");
               }

               AddTooltipLine(16384, () => Translate("TxPower_Generic") + ": " + pi.TransmitPower.ToString("F0", CultureInfo.InvariantCulture) + " W");// TxPower
            }
         }
         catch (Exception exception)
         {
            MsgLog.LogDebugMessage("Exception in BuildTooltip. " + exception.Message);
         }
      }

      private string Translate(string input)
      {
         if (_languageManager == null)
            return input;
         return _languageManager.GetString(input);
      }


      private string PulseDuration2String(double pd)
      {
         return (pd * 1000).ToString("F3", CultureInfo.InvariantCulture) + " ms";
      }

      /// <summary>
      /// A line appears only when every bit of testFlag is set in tooltipFlag. The text function
      /// runs only in that case. Lines after the first are separated by a newline.
      /// </summary>
      private void AddTooltipLine(int testFlag, Func<string> function)
      {
         if ((tooltipFlag.GetValue() & testFlag) == testFlag)
         {
            if (echoTool.Content != null)
               echoTool.Content += Environment.NewLine;
            echoTool.Content += function();
         }
      }

      private void EchogramViewToolTipClosing(object sender, ToolTipEventArgs e)
      {
         _toolTipOpen = false;
      }

      /// <summary>
      /// Resets the content and transform. Without a recorded mouse move, the first move supplies
      /// the anchor point instead.
      /// </summary>
      private void EchogramViewToolTipOpening(object sender, ToolTipEventArgs e)
      {
         try
         {
            _toolTipOpen = true;
            echoTool.Content = "";
            _tooltipTrf.X = 0;
            _tooltipTrf.Y = 0;
            echoTool.RenderTransform = _tooltipTrf;
            if (_lastEventArgs != null)
            {
               Point p = _lastEventArgs.GetPosition(this);
               _tooltipPoint = p;
               BuildTooltip(p);
            }
            else
               _ttJustOpen = true;
         }
         catch (Exception ex)
         {
            MsgLog.LogDebugMessage("Exception in EchogramViewToolTipOpening, " + ex.Message);
         }
      }

      #endregion

      #region Draw Echogram

      /// <summary>
      /// Clears the line and, when biomass display is on, redraws it for the bitmap height. A call
      /// from another thread queues the same work at Input priority.
      /// </summary>
      public void RedrawBiomassLine()
      {
         if (this.Dispatcher.CheckAccess())
         {
            biomassLine.ClearPoints();
            if (showBiomass)
            {
               _echogramDataModel.RedrawBiomassLine(biomassLine, _writableBitmap.PixelHeight);
            }
         }
         else
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate
            {
               biomassLine.ClearPoints();
               if (showBiomass)
               {
                  _echogramDataModel.RedrawBiomassLine(biomassLine, _writableBitmap.PixelHeight);
               }
               return null;
            }), null);
      }

      /// <summary>
      /// Repositions every annotation. It is skipped when annotation display is 0 or there are no
      /// annotations.
      /// </summary>
      private void RedrawAnnotation()
      {
         if ((int)showAnnotation == 0)
            return;
         if (AnnotationList.Count == 0)
            return;
         foreach (var item in AnnotationList)
         {
            item.Value.Update(this, _dataSubscriber, showAnnotation);
         }
      }

      /// <summary>
      /// Runs after a ping has been stored. Drawing it into the bitmap returns the pixel shift dx,
      /// and each overlay scrolls by dx and takes its newest point. It also trims annotations and
      /// tick marks, updates the axis labels, the current ping parameter, the scope view and
      /// other-view borders, and moves markers. Exceptions are logged, not rethrown.
      /// </summary>
      public void ViewUpdated(long drawPingNumber)
      {
         try
         {
            long currPingNumber = drawPingNumber;

            int dx = 0;

            if (_dataSubscriber.EchogramType == EKText.SideScanString)
               dx = _echogramDataModel.DrawPingDataSideScan(_writableBitmap);
            else
               dx = _echogramDataModel.DrawPingData(_writableBitmap);

            //Update trawl line
            if (TrawlInfo != null && showTrawl)
            {
               TrawlInfo.ScrollTrawl(dx);
            }

            if (_depthLayerHost != null)
            {
               _depthLayerHost.ScrollLayers(dx);
            }

            int cnt = 0;
            int width = _writableBitmap.PixelWidth;
            int line = 0;
            try
            {
               // line records how far the biomass update got, for the log message if a key lookup
               // fails.
               line = 10;

               if (showBiomass)
               {
                  line = 20;
                  biomassLine.Scroll(width, dx);
                  line = 70;
                  // The point is added for the previous ping, and only once the drawn ping number
                  // is above 2.
                  if (drawPingNumber > 2)
                  {
                     _echogramDataModel.AddBiomassLinePoint(biomassLine, _writableBitmap.PixelHeight, drawPingNumber - 1);
                  }
               }
            }
            catch (KeyNotFoundException)
            {
               MsgLog.LogDebugMessage("KeyNotFound in BiomassLine. Count=" + biomassLine.Count + " i=" + cnt +
                                    " CurrentPing= " + _echogramDataModel.CurrentPingNumber + " iTest=" + line);
            }

            if (_toolTipOpen && _lastEventArgs != null)
            {
               Point p = _lastEventArgs.GetPosition(this);
               BuildTooltip(p);
            }

            if ((int)showAnnotation != 0)
            {
               foreach (var item in AnnotationList)
               {
                  item.Value.Update(this, _dataSubscriber, showAnnotation);
               }
            }

            // At most one annotation is removed per call, the one with the lowest ping number.
            if (AnnotationList.Count > 300)
            {
               AnnotationList.Remove(AnnotationList.FirstOrDefault().Key);
            }

            // With no displayed pings, the axis labels, current ping, scope, tick marks, borders
            // and markers are left as they are.
            if (_echogramDataModel.DataContainer.DisplayedPingCounts == 0)
               return;

            PingInfo pi = _echogramDataModel.DataContainer.LastPingInfo();
            if (pi != null)
               UpdateHorizontalAxis(pi, false);

            currentPing.Set((int)drawPingNumber);

            if (_scopeView != null)
            {
               if (pi != null)
               {
                  // Provide 1 cell per pixel
                  double step = 0.0;
                  // Only sonar echograms pass a sample step to the scope, and others pass 0. Range
                  // 100, 1001 samples, 500 px height and a ping range of 200 give
                  // 100·1000/(500·200) = 1.0 sample per pixel.
                  if (_echogramDataModel.SonarEchogram.GetValueOrDefault(false))
                     step = (double)_echogramDataModel.Range * (pi.PingData.Length - 1) / (_writableBitmap.PixelHeight * pi.Range);
                  _scopeView.ViewUpdated(pi.PingData, step);
               }
            }

            // Update tickmarks
            if ((int)tickEnabled > 0)
            {
               // Tick marks scroll with the echogram. Only the oldest is checked against the
               // 2000-ping limit on each call, and the model decides whether this ping gets a new
               // mark.
               foreach (TickMark timeMark in _minuteMarkers)
               {
                  timeMark.Scroll(this, _dataSubscriber);
               }

               if (_minuteMarkers.Count > 0 && _minuteMarkers[0].PingNum < _echogramDataModel.CurrentPingNumber2 - 2000)
               {
                  _minuteMarkers[0].Destroy(this);
                  _minuteMarkers.RemoveAt(0);
               }

               TickMark tm = _echogramDataModel.AddMinuteMarker(tickEnabled, (int)currPingNumber);
               if (tm != null)
               {
                  tm.Create(this, _dataSubscriber, _echogramDataModel);
                  _minuteMarkers.Add(tm);
               }
            }

            // Update borderlines
            if (otherViewDisplay)
            {
               // For differing types, each border gets a point at the rightmost column, converted
               // through the pairing code. For matching types, both lines are only stretched to
               // the first displayed ping.
               if (_typeMixFlag != 0)
               {
                  int errCode;
                  if (_upperBorder != null)
                  {
                     _upperBorder.Scroll(width, dx);
                     Point pt = new Point(width - 1, _echogramDataModel.Depth2Pixel(upBorder, _typeMixFlag,
                                                                                    currentPing, out errCode));
                     if (errCode == 0)
                        _upperBorder.AddPoint(pt);
                  }
                  if (_lowerBorder != null)
                  {
                     _lowerBorder.Scroll(width, dx);
                     Point pt = new Point(width - 1, _echogramDataModel.Depth2Pixel(loBorder, _typeMixFlag,
                                                                                    currentPing, out errCode));
                     if (errCode == 0)
                        _lowerBorder.AddPoint(pt);
                  }
               }
               else
               {
                  // Update borders, back on full path but have no new valid pings (stopdataprocessing does not block ping records)
                  int errCode;
                  double pingPixel = _echogramDataModel.Ping2Pixel(_echogramDataModel.DataContainer.FirstPingNumber(), 0, out errCode);
                  if (errCode == 0)
                  {
                     _upperBorder.Stretch(pingPixel);
                     _lowerBorder.Stretch(pingPixel);
                  }
               }
            }

            // Update the markers
            RedrawMarkers();
         }
         catch (IOException exception)
         {
            MsgLog.LogDebugMessage("EchogramView:IOException in ViewUpdate " + exception.Message);
         }
         catch (Exception exception)
         {
            MsgLog.LogDebugMessage("EchogramView:Exception in ViewUpdate " + exception.Message);
            if (debugFlag.Value > 0)
            {
               MsgLog.LogDebugMessage("ViewUpdate: Displayed=" + _echogramDataModel.DataContainer.DisplayedPingCounts +
                  " data=" + _echogramDataModel.DataContainer.DataCount);
               if (_echogramDataModel.DataContainer.DisplayedPingCounts > 0 && _echogramDataModel.DataContainer.DataCount > 0)
                  MsgLog.LogDebugMessage("ViewUpdate: Display=" + _echogramDataModel.DataContainer.FirstPingNumber() +
                     " data=" + _echogramDataModel.DataContainer.FirstData);
            }
         }
      }

      /// <summary>
      /// Side scan puts both time labels at the right edge, one near the bottom and one near the
      /// top. Other types put them at the bottom left and bottom right, 2 px from the edge and 10
      /// px up.
      /// </summary>
      public void UpdateTimeInEchogram()
      {
         if (_dataSubscriber.EchogramType == EKText.SideScanString)
         {
            TimeLTopPos = Double.NaN;
            TimeLBottomPos = 10;
            TimeLRightPos = 2;
            TimeLLeftPos = Double.NaN;

            TimeRTopPos = 20;
            TimeRBottomPos = Double.NaN;
            TimeRRightPos = 2;
            TimeRLeftPos = Double.NaN;
         }
         else
         {
            TimeLTopPos = Double.NaN;
            TimeLBottomPos = 10;
            TimeLRightPos = Double.NaN;
            TimeLLeftPos = 2;

            TimeRTopPos = Double.NaN;
            TimeRBottomPos = 10;
            TimeRRightPos = 2;
            TimeRLeftPos = Double.NaN;
         }
      }

      /// <summary>
      /// Update the upper axis labels according to the axis settings
      /// </summary>
      /// <param name="pi">PingInfo for latest ping</param>
      private void UpdateHorizontalAxis(PingInfo pi, bool forceRedraw)
      {
         try
         {
            string leftLabel = "";
            string rightLabel = "";

            PingInfo piFirst = _echogramDataModel.DataContainer.FirstPingInView();

            if (piFirst != null)
            {
               // axisLabel 3, or 1 on a distance axis, shows distance, and 4, or 1 otherwise,
               // shows time. Relative mode shows the span from the first ping in view, using UTC
               // for both ends. Absolute mode shows log distances with three decimals or clock
               // times.
               if (axisLabelRelative)
               {
                  if (3 == (int)axisLabel || 1 == (int)axisLabel && enumViewAxis.ViewAxisDistance == (enumViewAxis)(int)horizontalAxis)
                  {
                     rightLabel = _distanceUnit.DisplayValueWithUnit(0);
                     if (_distanceUnit != null)
                        leftLabel = _distanceUnit.DisplayValueWithUnit(pi.LogDistance - piFirst.LogDistance);
                  }
                  else if (4 == (int)axisLabel || 1 == (int)axisLabel)
                  {
                     DateTime pingTimeF = DateTime.FromFileTimeUtc((long)piFirst.PingTime);
                     DateTime pingTime = DateTime.FromFileTimeUtc((long)pi.PingTime);
                     TimeSpan ts = pingTime.Subtract(pingTimeF);
                     // Example: 2 min 7 s between the first ping in view and the latest ping gives
                     // "2:07min". In relative time mode rightLabel stays empty.
                     leftLabel = ts.Minutes + ":" + Math.Abs(ts.Seconds).ToString("D2") + "min";
                  }
               }
               else
               {
                  if (3 == (int)axisLabel || 1 == (int)axisLabel && enumViewAxis.ViewAxisDistance == (enumViewAxis)(int)horizontalAxis)
                  {
                     rightLabel = pi.LogDistance.ToString("F3") + "nmi";
                     leftLabel = piFirst.LogDistance.ToString("F3") + "nmi";
                  }
                  else if (4 == (int)axisLabel || 1 == (int)axisLabel)
                  {
                     DateTime pingTimeL;
                     if (useUTC.GetValue())
                        pingTimeL = DateTime.FromFileTimeUtc((long)piFirst.PingTime);
                     else
                        pingTimeL = DateTime.FromFileTime((long)piFirst.PingTime);
                     leftLabel = pingTimeL.ToLongTimeString();
                     DateTime pingTimeR;
                     if (useUTC.GetValue())
                        pingTimeR = DateTime.FromFileTimeUtc((long)pi.PingTime);
                     else
                        pingTimeR = DateTime.FromFileTime((long)pi.PingTime);
                     rightLabel = pingTimeR.ToLongTimeString();
                  }
               }
            }
            TimeL = leftLabel;
            TimeR = rightLabel;
         }
         catch (Exception e)
         {
            MsgLog.LogDebugMessage("EchogramView:Exception in UpdateHorizontalAxis " + e.Message);
         }
      }

      /// <summary>
      /// RedrawView is called when we have pings and first call of the day when the echogram might be empty
      /// </summary>
      private void RedrawView()
      {
         // Full redraw of the bitmap and all overlays. It is disabled by RedrawEchogramOff. On the
         // UI thread it runs directly, otherwise it is queued at Input priority.
         if (_redrawEchogramOff == 0)
         {
            if (this.Dispatcher.CheckAccess())
            {
               RedrawViewInternal();
            }
            else
               this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate
               {
                  RedrawViewInternal();
                  return null;
               }), null);
         }
      }

      /// <summary>
      /// Repaints the echogram, then biomass, axis, annotations, markers, borders, trawl, depth
      /// layers, scope view, depth marker text and time label positions.
      /// </summary>
      private void RedrawViewInternal()
      {
         RedrawEchogram();
         RedrawBiomassLine();
         UpdateVerticalLines();
         RedrawAnnotation();
         RedrawMarkers();

         if (otherViewDisplay)
         {
            _echogramDataModel.RedrawOtherViewBorders(_otherView, _upperBorder, _lowerBorder,
                  out upBorder, out loBorder, _typeMixFlag);
         }
         if (TrawlInfo != null && showTrawl)
         {
            TrawlInfo.RedrawTrawl(this);
         }
         if (_depthLayerHost != null)
            _depthLayerHost.RedrawLayers();
         if (_scopeView != null)
         {
            // Here the scope step is computed for every echogram type, not only for sonar as in
            // ViewUpdated.
            PingInfo pi = _echogramDataModel.DataContainer.LastPingInfo();
            if (pi != null)
            {
               // Provide 1 cell per pixel
               double step = (double)_echogramDataModel.Range * (pi.PingData.Length - 1) / (_writableBitmap.PixelHeight * pi.Range);
               _scopeView.ViewUpdated(pi.PingData, step);
            }
         }
         if (_dataSubscriber.EchogramType != EKText.SideScanString)
         {
            SetDepthMarker(dmGrid2.ActualHeight);
         }
         else
         {
            SetDepthMarkerSideScan(dmGrid5.ActualWidth);
         }

         UpdateTimeInEchogram();
      }

      private void RedrawEchogram()
      {
         if (_redrawEchogramOff == 0)
         {
            if (this.Dispatcher.CheckAccess())
            {
               RedrawEchogramInternal();
            }
            else
               this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate
               {
                  RedrawEchogramInternal();
                  return null;
               }), null);
         }
      }

      /// <summary>
      /// Repaints from stored data only when the container holds data. The zoom rectangle and
      /// vertical axis are refreshed even when it is empty.
      /// </summary>
      private void RedrawEchogramInternal()
      {
         try
         {
            if (_echogramDataModel.DataContainer.DataCount > 0)
            {
               // Redraw
               if (_dataSubscriber.EchogramType == EKText.SideScanString)
                  _echogramDataModel.RedrawSidescanEchogram(_writableBitmap);
               else
                  _echogramDataModel.RedrawEchogram(_writableBitmap);
               if (_backgroundLayerChannel != null)
                  _backgroundLayerChannel.DisplayedPingCounts = _echogramDataModel.DataContainer.DisplayedPingCounts;
            }
            if (_zoomHandler != null)
               _zoomHandler.RedrawZoom();
            UpdateVerticalLines();
         }
         catch (Exception e)
         {
            MsgLog.LogDebugMessage("EchogramView:Exception in RedrawEchogram " + e.Message);
         }
      }

      private void ClearEchogram()
      {
         // Clears the model data, the bitmap and the scope view together on the UI thread.
         if (this.Dispatcher.CheckAccess())
         {
            _echogramDataModel.ClearEchogram();
            _writableBitmap.ClearBitmap();
            if (_scopeView != null)
               _scopeView.ViewUpdated(null, 1.0);
         }
         else
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate
            {
               _echogramDataModel.ClearEchogram();
               _writableBitmap.ClearBitmap();
               if (_scopeView != null)
                  _scopeView.ViewUpdated(null, 1.0);
               return null;
            }), null);
      }


      #endregion

      #region IParameterProvider - proxy to ParameterProvider

      public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
      {
         paramProv.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
      }

      public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
      {
         paramProv.SerializeParameterInfo_r(parameterName, storage, out result);
      }

      /// <summary>
      /// A few names are answered here. ZoomData returns the ping data list, ZoomBiomass the zoom
      /// biomass (null without a zoom handler), ChannelShort the label, and TargetData comes from
      /// the background layer or gives -1 without one. All other names go to paramProv.
      /// </summary>
      public void GetParameter_r(string parameterName, out object parameterValue, out int result)
      {
         if (parameterName == "ZoomData")
         {
            parameterValue = _echogramDataModel.DataContainer.PingDataList;
            result = ParameterHandled;
         }
         else if (parameterName == "ZoomBiomass")
         {
            parameterValue = _zoomHandler?.CalculateZoomBiomass();
            result = ParameterHandled;
         }
         else if (parameterName == "ChannelShort")
         {
            parameterValue = ChannelLabel;
            result = ParameterHandled;
         }
         else if (parameterName == "TargetData")
         {
            if (BackgroundLayerChannel == null)
            {
               parameterValue = null;
               result = -1;
            }
            else
               ((IParameterProviderDN)BackgroundLayerChannel).GetParameter_r(parameterName, out parameterValue, out result);
         }
         else
            paramProv.GetParameter_r(parameterName, out parameterValue, out result);
      }

      public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
      {
         paramProv.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
      }

      /// <summary>
      /// Returns false once a ping has been drawn. Otherwise it subscribes the handler to depth
      /// updates and returns true, and the caller removes it with StopPingCheck.
      /// </summary>
      public bool CheckFirstPingFmCw(EventHandler<DepthUpdateEventArgs> echogramDepthUpdateEvent)
      {
         if (World2View.CurrentPingNumber > 0)
            return false;
         World2View.DepthUpdateEvent += echogramDepthUpdateEvent;
         return true;
      }

      public void StopPingCheck(EventHandler<DepthUpdateEventArgs> echogramDepthUpdateEvent)
      {
         World2View.DepthUpdateEvent -= echogramDepthUpdateEvent;
      }

      public void GetNextParameter_r(out string parameterName, out int result)
      {
         paramProv.GetNextParameter_r(out parameterName, out result);
      }

      public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
      {
         paramProv.SetParameterByTime_r(parameterName, parameterValue, time, out result);
      }

      public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
      {
         paramProv.CloseSubscriptionEx_r(parameterName, cookie, out result);
      }

      public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
      {
         paramProv.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
      }

      public void GetParameterCount_r(out int count, out int result)
      {
         paramProv.GetParameterCount_r(out count, out result);
      }

      public void EnumParameters_r(out object enumerator, out int result)
      {
         paramProv.EnumParameters_r(out enumerator, out result);
      }

      public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
      {
         paramProv.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
      }

      public void FindParameter_r(string parameterName, out object parameter, out int result)
      {
         paramProv.FindParameter_r(parameterName, out parameter, out result);
      }

      /// <summary>
      /// ScopeView and DebugMinWidth are handled here. DebugMinWidth must be a boxed double,
      /// otherwise the cast throws and the result becomes a type mismatch. Other names go to
      /// paramProv.
      /// </summary>
      public void SetParameter_r(string parameterName, object parameterValue, out int result)
      {
         try
         {
            if (parameterName == "ScopeView")
            {
               _scopeView = parameterValue as ScopeView;
               result = (int)FunctionResult.Ok;
            }
            else if (parameterName == "DebugMinWidth")
            {
               _echogramDataModel.MinActualWidth = (double)parameterValue;
               result = (int)FunctionResult.Ok;
            }
            else
               paramProv.SetParameter_r(parameterName, parameterValue, out result);
         }
         catch (Exception e)
         {
            MsgLog.LogExMessage("EchogramView:Exception setting " + parameterName + " parameter", e, MessageType.Warning, false);
            result = (int)FunctionResult.ErrorParameterTypeMismatch;
         }
      }

      public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
      {
         paramProv.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
      }

      public void GetFirstParameter_r(out string parameterName, out int result)
      {
         paramProv.GetFirstParameter_r(out parameterName, out result);
      }

      public void GetErrorInformation(out string info)
      {
         paramProv.GetErrorInformation(out info);
      }

      #region IPaletteObserver

      /// <summary>
      /// Builds a 66-entry bitmap palette: background, 64 echo colours, then the ice colour. Each
      /// table entry packs R in the low byte, G in the next and B in the third, so 0x00FF8040 gives
      /// R 0x40, G 0x80, B 0xFF.
      /// </summary>
      public void NotifyPaletteChanged(int[] saColorTable)
      {
         try
         {
            List<Color> colors = new List<Color>(66);
            //Echogram creates the palette in this order: Background, Users colors(from 1), SeabedLogRange, SeabedDepth, IceLimit

            Color background = new Color();
            background.R = (byte)(saColorTable[202] & 0x000000FF);
            background.G = (byte)((saColorTable[202] & 0x0000FF00) / 0x100);
            background.B = (byte)((saColorTable[202] & 0x00FF0000) / 0x10000);
            background.A = 255;

            Int32 ee = 0;
            _paletteManager.GetRgbValues(ColorValue.ColorWhiteSmooth, out ee);
            // Side scan replaces the table background with the ColorWhiteSmooth value.
            if (_dataSubscriber.EchogramType == EKText.SideScanString)
            {
               background.R = (byte)(ee & 0x000000FF);
               background.G = (byte)((ee & 0x0000FF00) / 0x100);
               background.B = (byte)((ee & 0x00FF0000) / 0x10000);
            }
            colors.Add(background);

            int index = 0;
            // Side scan reads its echo colours 65 entries further on, at table indices 66 to 129
            // instead of 1 to 64.
            if (_dataSubscriber.EchogramType == EKText.SideScanString)
               index = 65;//65 user colors for sidescan
            //Add user colors
            for (int i = 0; i < 64; i++)
            {
               Color color = new Color();
               color.R = (byte)(saColorTable[i + 1+index] & 0x000000FF);
               color.G = (byte)((saColorTable[i + 1+index] & 0x0000FF00) / 0x100);
               color.B = (byte)((saColorTable[i + 1+index] & 0x00FF0000) / 0x10000);
               color.A = 255;
               colors.Add(color);
            }


            Color ice = new Color();
            ice.R = (byte)(saColorTable[203] & 0x000000FF);
            ice.G = (byte)((saColorTable[203] & 0x0000FF00) / 0x100);
            ice.B = (byte)((saColorTable[203] & 0x00FF0000) / 0x10000);
            ice.A = 255;
            colors.Add(ice);

            // The bitmap is rebuilt with the new palette, and the model then takes the palette the
            // bitmap holds.
            image1.Source = (_writableBitmap.BitmapRefresh(new BitmapPalette(colors)));
            _echogramDataModel.NewPalette(_writableBitmap.Palette);
         }
         catch (Exception e)
         {
            MsgLog.LogDebugMessage("EchogramView:Exception in NotifyPaletteChanged " + e.Message);
         }
      }
      #endregion

      #region ParameterCallback
      /// <summary>
      /// Answers reads of values the view computes: the current layer and background layer objects
      /// and, in Surface and Pelagic only, the range and range start truncated to int (152.7 gives
      /// 152). Unmatched names keep the provider's default result.
      /// </summary>
      void paramProv_ParameterAcquisition(object sender, ParameterAcquisitionEventArgs args)
      {
         try
         {
            if (args.Name == "CurrentLayer")                  //Used by load echoconfig so we know where to load the data
            {
               args.Value = CurrentLayer;
               args.Result = ParameterHandled;
            }
            else if (args.Name == "BackgroundLayer")
            {
               args.Value = _backgroundLayerChannel;
               args.Result = ParameterHandled;
            }

            else if (args.Name == EKText.RangeSurfaceString)
            {
               if (_dataSubscriber.EchogramType == EKText.SurfaceString || _dataSubscriber.EchogramType == EKText.PelagicString)
               {
                  args.Value = (int)(double)_echogramDataModel.Range.GetValue();
                  args.Result = ParameterHandled;
               }
            }
               else
               if (args.Name == EKText.RangeSurfaceStartString)
            {
               if (_dataSubscriber.EchogramType == EKText.SurfaceString || _dataSubscriber.EchogramType == EKText.PelagicString)
               {
                  args.Value = (int)(double)_echogramDataModel.RangeStart.GetValue();
                  args.Result = ParameterHandled;
               }
            }
         }
         catch (Exception exception)
         {
            MsgLog.LogDebugMessage("EchogramView:Exception in ParameterAcquisition (" + args.Name + "). " + exception.Message);
         }

      }
      /// <summary>
      /// Can refuse or take over writes. ColorScaleMax is read-only outside the scientific segment,
      /// and auto range is read-only for Bottom and Trawl. The surface range names write Range or
      /// RangeStart only in Surface and Pelagic, and their value must be a boxed int or the cast
      /// fails and is logged.
      /// </summary>
      void paramProv_ParameterChanging(object sender, ParameterChangingEventArgs args)
      {
         try
         {
            if (args.Name == EKText.ColorScaleMaxString && _marketSegment != OptionsManagerMarketSegments.MarketSegmentScientificString)
            {
               args.Result = (int)FunctionResult.ErrorNotWritable;
            }
            else if (args.Name == EKText.AutoRangeString || args.Name == EKText.AutoRangeStartString)
            {
               if (_dataSubscriber.EchogramType == EKText.BottomString || _dataSubscriber.EchogramType == EKText.TrawlString) //not for trawl and bottom
               {
                  args.Result = (int)FunctionResult.ErrorNotWritable;
               }
            }
            else if (args.Name == EKText.RangeSurfaceString)
            {
               if (_dataSubscriber.EchogramType == EKText.SurfaceString || _dataSubscriber.EchogramType == EKText.PelagicString)
               {
                  _echogramDataModel.Range.Set((int)args.Value);
                  args.Result = ParameterHandled;
               }
               else
               {
                  args.Result = (int)FunctionResult.ErrorParameterNotFound;
               }
            }
            else if (args.Name == EKText.RangeSurfaceStartString)
            {
               if (_dataSubscriber.EchogramType == EKText.SurfaceString || _dataSubscriber.EchogramType == EKText.PelagicString)
               {
                  _echogramDataModel.RangeStart.Set((int)args.Value);
                  args.Result = ParameterHandled;
               }
               else
               {
                  args.Result = (int)FunctionResult.ErrorParameterNotFound;
               }
            }
            else if (args.Name == ParameterText.Echogram.ZoomActiveString)
            {
               // Turning zoom on switches to the cross cursor. Turning it off leaves the cursor
               // unchanged here.
               if (args.Value is int && (int)args.Value == 1)
                  Cursor = _cursorCross;
            }

            else if (args.Name == "EchogramTooltipFlag")
            {
               // The tooltip flag is copied to the proxy and reported as handled. HistogramForm is
               // accepted without any action.
               if (args.Value is int)
                  tooltipFlag.SetValue((int)args.Value);
               args.Result = ParameterHandled;
            }
            else if (args.Name == "HistogramForm")
            {
               args.Result = ParameterHandled;
            }
         }
         catch (Exception exception)
         {
            if (args != null)
               MsgLog.LogDebugMessage("EchogramView:Exception in ParameterChanging(" + args.Name + "). " + exception.Message);
            else
               MsgLog.LogDebugMessage("EchogramView:Exception in ParameterChanging(null). " + exception.Message);
         }
      }
      /// <summary>
      /// A debug value of 77 toggles a test data file open or closed. Every change, whatever its
      /// name, then goes to InternalParameterChanged.
      /// </summary>
      void paramProv_ParameterChanged(object sender, ParameterChangedEventArgs args)
      {
         try
         {
            if (args.Name == debugFlag.Name && (int)args.Value == 77)
            {
               if (_testFile == null)
               {
                  _testFile = new FileStream(@"C:\temp\EchogramTestData.txt", FileMode.Create);
               }
               else
               {
                  _testFile.Flush();
                  _testFile.Close();
                  _testFile = null;
               }
            }
            InternalParameterChanged(args.Name);
         }
         catch (Exception exception)
         {
            MsgLog.LogDebugMessage("EchogramView:Exception in ParameterChanged for " + args.Name + ". " + exception.Message);
         }
      }
      #endregion
      #region Hidden parameterchanges

      /// <summary>
      /// Applies the side effects of this view's own parameters. LoadState_r also calls it
      /// directly. The side-scan side test is separate from the else-if chain below.
      /// </summary>
      private void InternalParameterChanged(string parameterName)
      {
         if (parameterName == EKText.SideScanSideString)
         {
            foreach (TickMark timeMark in _minuteMarkers)
            {
               timeMark.SwapTickMarks(this, _dataSubscriber, _echogramDataModel);
            }
         }

         // Changing tick mode drops the existing marks and resets the model's last tick so new
         // marks start over.
         if (parameterName == tickEnabled.Name)
         {
            foreach (TickMark timeMark in _minuteMarkers)
            {
               timeMark.Destroy(this);
            }
            _minuteMarkers.Clear();
            _echogramDataModel.LastTickmark = 0;
         }
         else if (parameterName == otherViewDisplay.Name)
         {
            if (otherViewDisplay)
            {
               // Only the upper echogram shows the other view's borders. It looks up the second
               // echogram overlay in the channel window and subscribes to its RangeStart, Range
               // and EchogramType with itself as callback, so changes arrive in
               // NotifyValueChanged. Any other view sets the option back to false.
               if (_otherView == null)       // upper echogram
               {
                  if (ComponentName == ScreenManagement2.UpperEchogramString)
                  {
                     int errCode;
                     Object retval;
                     ChannelWindow.GetOverlays((int)ScreenOverlayDf.ScreenOverlayEchogramView2, out retval);
                     _otherView = (EchogramView)retval;
                     // Update to borderlines
                     _otherView.SubscribeEx1_r(EKText.RangeStartString, this, out upBorderCookie, out retval, out errCode);
                     _otherView.SubscribeEx1_r(EKText.RangeString, this, out loBorderCookie, out retval, out errCode);
                     _otherView.SubscribeEx1_r(EKText.EchogramTypeString, this, out borderEchogramTypeCookie, out retval, out errCode);
                  }
                  else
                  {
                     otherViewDisplay.Set(false); // Can only show in upper echogram
                     return;
                  }
                  // Both border lines use the TrendColor06 colour and are added to the echogram
                  // canvas.
                  _upperBorder = new ScrollLine();
                  _upperBorder.SetColor("TrendColor06");
                  echogramCanvas.Children.Add(_upperBorder);
                  _lowerBorder = new ScrollLine();
                  _lowerBorder.SetColor("TrendColor06");
                  echogramCanvas.Children.Add(_lowerBorder);

                  CheckEchogramType();
                  // Redraw
                  if (otherViewDisplay)
                  {
                     _echogramDataModel.RedrawOtherViewBorders(_otherView, _upperBorder, _lowerBorder,
                           out upBorder, out loBorder, _typeMixFlag);
                  }
               }
            }
            else    // Remove borderlines
            {
               // Turning the option off removes both lines and closes each open subscription,
               // resetting its cookie to 0.
               if (_lowerBorder != null)
               {
                  _lowerBorder.ClearPoints();
                  echogramCanvas.Children.Remove(_lowerBorder);
                  _lowerBorder = null;
               }
               if (_upperBorder != null)
               {
                  _upperBorder.ClearPoints();
                  echogramCanvas.Children.Remove(_upperBorder);
                  _upperBorder = null;
               }
               int result;
               if (upBorderCookie != 0)
               {
                  _otherView.CloseSubscriptionEx_r(EKText.RangeStartString, upBorderCookie, out result);
                  upBorderCookie = 0;
               }
               if (loBorderCookie != 0)
               {
                  _otherView.CloseSubscriptionEx_r(EKText.RangeString, loBorderCookie, out result);
                  loBorderCookie = 0;
               }
               if (borderEchogramTypeCookie != 0)
               {
                  _otherView.CloseSubscriptionEx_r(EKText.EchogramTypeString, borderEchogramTypeCookie, out result);
                  borderEchogramTypeCookie = 0;
               }
               _otherView = null;
            }
         }
         else if (parameterName == thresholdIndex.Name || parameterName == bottomLine.Name)        // These parameters require a redraw of the echogram
         {
            RedrawEchogram();
         }
         else if (parameterName == showAnnotation.Name)
         {
            foreach (var item in AnnotationList)
            {
               item.Value.ChangeVisibility(this, _dataSubscriber, showAnnotation);
            }
         }
         else if (parameterName == horizontalAxis.Name)
         {
            // A new axis type recomputes ping compression and redraws everything.
            _echogramDataModel.DataContainer.SetPingCompression((enumViewAxis)(int)horizontalAxis, advanceSpeed, pingSpan);
            RedrawView();
         }
         else if (parameterName == biomassScaleFactor.Name || parameterName == showBiomass.Name)
         {
            RedrawBiomassLine();
         }
         else if (parameterName == pingSpan.Name)
         {
            _echogramDataModel.DataContainer.SetPingCompression((enumViewAxis)(int)horizontalAxis, advanceSpeed, pingSpan);

            // Ping span redraws only on the ping-interval axis. Advance speed below acts only when
            // horizontalAxis is 8.
            if ((int)horizontalAxis == (int)enumViewAxis.ViewAxisPingInterval)
               RedrawEchogram();
         }
         else if (parameterName == advanceSpeed.Name)
         {
            if (8 == (int)horizontalAxis)
            {
               _echogramDataModel.DataContainer.SetPingCompression((enumViewAxis)(int)horizontalAxis, advanceSpeed, pingSpan);
               RedrawView();
            }
         }
         else if (parameterName == axisLabel.Name)
         {
            // Relative labels are switched on for distance labels and off otherwise.
            if (3 == (int)axisLabel || 1 == (int)axisLabel && enumViewAxis.ViewAxisDistance == (enumViewAxis)(int)horizontalAxis)
               axisLabelRelative.Set(true);
            else
               axisLabelRelative.Set(false);
         }
         else if (parameterName == distanceSpan.Name)
         {
            // Spans go to the container only once the control has a width. A redraw happens only
            // if that axis is selected.
            if (ActualWidth > 0.5)
               _echogramDataModel.DataContainer.SetDistanceSpan(distanceSpan);
            if ((int)horizontalAxis == (int)enumViewAxis.ViewAxisDistance)
               RedrawView();
         }
         else if (parameterName == timeSpan.Name)
         {
            if (ActualWidth > 0.5)
               _echogramDataModel.DataContainer.SetTimeSpan(timeSpan);
            if ((int)horizontalAxis == (int)enumViewAxis.ViewAxisTime)
               RedrawView();
         }
         else if (parameterName == upwardLooking.Name)
         {
            _echogramDataModel.UpwardLooking = upwardLooking;
            RedrawView();
         }
         else if (parameterName == depthMarkerEnabled.Name)
         {
            // The depth marker uses the horizontal strip for vertical echograms and the vertical
            // strip for side scan. Its text is refreshed when it is shown.
            if (_dataSubscriber.EchogramType != EKText.SideScanString)
            {
               DmVerVisibility = Visibility.Hidden;
               if (depthMarkerEnabled)
               {
                  DmVisibility = Visibility.Visible;
                  SetDepthMarker(dmGrid2.ActualHeight);
               }
               else
               {
                  DmVisibility = Visibility.Hidden;
               }
            }
            else
            {
               DmVisibility = Visibility.Hidden;
               if (depthMarkerEnabled)
               {
                  DmVerVisibility = Visibility.Visible;
                  SetDepthMarkerSideScan(dmGrid5.ActualWidth);
               }
               else
               {
                  DmVerVisibility = Visibility.Hidden;
               }
            }
         }
         else if (parameterName == _rangeScaleActive.Name || parameterName == _rangeScaleNumber.Name)
         {
            Notify("ShowRangeScale");
            UpdateVerticalLines();
         }
         else if (parameterName == showTrawl.Name)
         {
            if (TrawlInfo != null)
            {
               TrawlInfo.ShowTrawl = showTrawl;
            }
         }
         else if (parameterName == debugFlag.Name)
         {
            _echogramDataModel.DebugFlag = debugFlag.Value;
         }
      }
      #endregion
      #region Echogram Type/Range parameters
      /// <summary>
      /// Reads the other view's echogram type and sets _typeMixFlag for each listed pairing with
      /// this view's type. Surface and Pelagic count as equal. Pairings not listed keep the
      /// previous code.
      /// </summary>
      private bool CheckEchogramType()
      {
         if (_otherView == null)
            return false;

         int errCode;
         UInt32 previousTypeMixFlag = _typeMixFlag;
         object retval;
         _otherView.GetParameter_r(EKText.EchogramTypeString, out retval, out errCode);
         if ((string)retval == _dataSubscriber.EchogramType || ((string)retval == EKText.SurfaceString && _dataSubscriber.EchogramType == EKText.PelagicString)
            || ((string)retval == EKText.PelagicString && _dataSubscriber.EchogramType == EKText.SurfaceString))
            _typeMixFlag = 0;
         else if ((string)retval == EKText.BottomString && _dataSubscriber.EchogramType == EKText.SurfaceString || ((string)retval == EKText.BottomString && _dataSubscriber.EchogramType == EKText.PelagicString))
            _typeMixFlag = 8;
         else if ((string)retval == EKText.SurfaceString && _dataSubscriber.EchogramType == EKText.BottomString || ((string)retval == EKText.PelagicString && _dataSubscriber.EchogramType == EKText.BottomString))
            _typeMixFlag = 32;
         else if ((string)retval == EKText.TrawlString && _dataSubscriber.EchogramType == EKText.SurfaceString || ((string)retval == EKText.TrawlString && _dataSubscriber.EchogramType == EKText.PelagicString))
            _typeMixFlag = 72;
         else if ((string)retval == EKText.SurfaceString && _dataSubscriber.EchogramType == EKText.TrawlString || ((string)retval == EKText.PelagicString && _dataSubscriber.EchogramType == EKText.TrawlString))
            _typeMixFlag = 96;
         else if ((string)retval == EKText.TrawlString && _dataSubscriber.EchogramType == EKText.BottomString)
            _typeMixFlag = 128;
         else if ((string)retval == EKText.BottomString && _dataSubscriber.EchogramType == EKText.TrawlString)
            _typeMixFlag = 136;

         // Return true only if _typeMixFlag was changed
         return !(previousTypeMixFlag == _typeMixFlag);
      }

      public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
      {
      }

      /// <summary>
      /// A range or range-start change in the other view redraws the borders. A type change redraws
      /// them only when it changes the pairing code. Exceptions are logged as warnings.
      /// </summary>
      public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
      {
         // Update to borderlines
         try
         {
            if (lCookie == loBorderCookie || lCookie == upBorderCookie)
            {
               // Redraw
               if (otherViewDisplay)
               {
                  _echogramDataModel.RedrawOtherViewBorders(_otherView, _upperBorder, _lowerBorder,
                     out upBorder, out loBorder, _typeMixFlag);
               }
            }
            else if (lCookie == borderEchogramTypeCookie && CheckEchogramType())
            {
               // Redraw
               if (otherViewDisplay)
               {
                  _echogramDataModel.RedrawOtherViewBorders(_otherView, _upperBorder, _lowerBorder,
                        out upBorder, out loBorder, _typeMixFlag);
               }
            }
         }
         catch (Exception exception)
         {
            MsgLog.LogWarningMessage("Echogram caught exception changing subscription : " + exception.Message);
         }
         return;
      }
      #endregion
      #region Other
      /// <summary>
      /// A depth unit change refreshes the axis, adopts the unit if none is set yet and lets the
      /// model convert its ranges. A distance unit change resets the right label to zero distance
      /// when distance labels are shown, and selects 0 decimals for units m and y and 3 otherwise.
      /// </summary>
      public void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
      {
         switch (eventArgs.Name)
         {
            case "UnitChange":
               {
                  var unit = (EngineeringUnit)sender;
                  if (unit.UnitType == General.DepthString)
                  {
                     UpdateVerticalLines();
                     if (sender != null && DepthUnit == null)
                        DepthUnit = (IEngineeringUnit)sender;
                     _echogramDataModel.SetRangeUnitChange();
                  }
                  else if (unit.UnitType == "Distance")
                  {
                     if (3 == (int)axisLabel || 1 == (int)axisLabel && enumViewAxis.ViewAxisDistance == (enumViewAxis)(int)horizontalAxis)
                     {
                        TimeR = _distanceUnit.DisplayValueWithUnit(0);
                     }
                     if (unit.Unit == "m" || unit.Unit == "y")
                     {
                        unit.BaseFormat = "F0";
                     }
                     else
                     {
                        unit.BaseFormat = "F3";
                     }
                  }
                  break;
               }
         }
      }

      /// <summary>
      /// Range marks are the range scale count plus one when active and positive (4 gives 5), 1
      /// when active with 0 or less, and 8 when inactive. Orientation follows the side-scan side,
      /// or upward looking for vertical echograms.
      /// </summary>
      private void UpdateVerticalLines()
      {
         if (_rangeScaleActive)
         {
            if (_rangeScaleNumber > 0)
            {
               NOfMarks = _rangeScaleNumber + 1;
            }
            else
            {
               NOfMarks = 1;
            }
         }
         else
         {
            NOfMarks = 8;
         }
         RangeUpper = _echogramDataModel.RangeStart;
         RangeLower = _echogramDataModel.RangeStart + _echogramDataModel.Range;
         if (_echogramDataModel.SideScan)
         {
            switch (_echogramDataModel.SideScanSide)
            {
               case enumSideScanSide.ScanSideStarboard:
                  Orientation = AxisOrientation.Right;
                  break;
               case enumSideScanSide.ScanSidePort:
                  Orientation = AxisOrientation.Left;
                  break;
            }
         }
         else
         {
            if (!upwardLooking)
            {
               Orientation = AxisOrientation.Left;
            }
            else
            {
               Orientation = AxisOrientation.Right;
            }
         }

      }
      /// <summary>
      /// Creates a transducer for the channel, replacing any existing one with the same name
      /// </summary>
      private void CreateSideScanTransducers()
      {
         // Skipped when the own-ship manager already has a transducer configuration or cannot
         // configure transducers. The existing transducer is found by a custom name equal to the
         // channel id.
         if (_ownShipMngr != null && ((IOwnShipTransducerDepth)_ownShipMngr).IsTransducerConfigurationAvailable())
            return;
         IOwnShipTransducerConfiguration ownShipMngr = _ownShipMngr as IOwnShipTransducerConfiguration;
         if (ownShipMngr == null)
            return;
         ITransducer2 tr = ownShipMngr.GetAvailableTransducers().ToList<ITransducer2>().Find(delegate(ITransducer2 candidate) { return candidate.CustomName == ChannelWindow.ChannelId; });
         if (tr != null)
            ownShipMngr.RemoveTransducer(tr, false);
         tr = new Transducer { CustomName = ChannelWindow.ChannelId };
         // Orientation is Starboard or Port from the side-scan side, and Vertical for all other
         // types.
         if (_echogramDataModel.SideScan)
         {
            switch (_echogramDataModel.SideScanSide)
            {
               case enumSideScanSide.ScanSideStarboard:
                  tr.Orientation = enumTransducerOrientation.Starboard.ToString();
                  break;
               case enumSideScanSide.ScanSidePort:
                  tr.Orientation = enumTransducerOrientation.Port.ToString();
                  break;
            }
         }
         else
         {
            tr.Orientation = enumTransducerOrientation.Vertical.ToString();
         }
         ownShipMngr.AddTransducer(tr, false);

      }

      /// <summary>
      /// Throws when the result code is negative. Non-negative codes, including ParameterHandled,
      /// count as success.
      /// </summary>
      public object GetParameter(string bstrParameterName)
      {
         object retval = null;
         int functionResult = -1;
         GetParameter_r(bstrParameterName, out retval, out functionResult);
         if (functionResult < 0)
         {
            throw new Exception("Echogramview failed to provide " + bstrParameterName + ". Errorcode " + functionResult.ToString());
         }
         return retval;
      }

      public void SetParameter(string bstrParameterName, object vPar)
      {
         int functionResult = -1;
         SetParameter_r(bstrParameterName, vPar, out functionResult);
         if (functionResult < 0)
         {
            throw new Exception("Echogramview failed to set " + bstrParameterName + ". Errorcode " + functionResult.ToString());
         }
      }
      #endregion
      #endregion
      #region IPersistStateDN

      /// <summary>
      /// Restores this view's parameters from the state context, then the background layer, model,
      /// data subscriber and wiggle view. InternalParameterChanged is called directly for the
      /// horizontal axis, other-view display and range scale so their side effects run even when
      /// the value is unchanged.
      /// </summary>
      public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
      {
         DebugEntering(MethodBase.GetCurrentMethod().Name);
         result = (int)FunctionResult.Ok;
         _rootState = new ParamStg(pUnkStateContext);
         if (_rootState.IsOk)
         {
            debugFlag.Set(_rootState.GetLongValue(General.DebugFlagString, debugFlag));
            biomassScaleFactor.Set(_rootState.GetDoubleValue(biomassScaleFactor.Name, biomassScaleFactor));
            thresholdIndex.Set(_rootState.GetLongValue(thresholdIndex.Name, thresholdIndex));
            axisLabel.Set(_rootState.GetLongValue(axisLabel.Name, axisLabel));
            axisLabelRelative.Set(_rootState.GetLongValue(axisLabelRelative.Name, axisLabelRelative ? 1 : 0) != 0);
            advanceSpeed.Set(_rootState.GetLongValue(advanceSpeed.Name, advanceSpeed));
            pingSpan.Set(_rootState.GetLongValue(pingSpan.Name, pingSpan));
            timeSpan.Set(_rootState.GetLongValue(timeSpan.Name, timeSpan));
            distanceSpan.Set(_rootState.GetDoubleValue(distanceSpan.Name, distanceSpan));
            horizontalAxis.Set(_rootState.GetLongValue(horizontalAxis.Name, horizontalAxis));
            InternalParameterChanged(horizontalAxis.Name);
            // Add before bottnom line since it has to be restored when a parameter change notification is sent
            bottomLine.Set(_rootState.GetLongValue(bottomLine.Name, bottomLine));

            showBiomass.Set(_rootState.GetBoolValue(showBiomass.Name, showBiomass));

            LoadBoolState(showTrawl);

            showAnnotation.Set(_rootState.GetLongValue(showAnnotation.Name, showAnnotation));

            LoadBoolState(depthMarkerEnabled);
            LoadBoolState(upwardLooking);

            tickEnabled.Set(_rootState.GetLongValue(tickEnabled.Name, tickEnabled));
            otherViewDisplay.Set(_rootState.GetBoolValue(otherViewDisplay.Name, otherViewDisplay));
            InternalParameterChanged(otherViewDisplay.Name);

            _rangeScaleNumber.Set(_rootState.GetLongValue(_rangeScaleNumber.Name, _rangeScaleNumber));
            _rangeScaleActive.Set(_rootState.GetBoolValue(_rangeScaleActive.Name, _rangeScaleActive));
            InternalParameterChanged(_rangeScaleNumber.Name);

            ScatteringVolumeUpperLimit = _rootState.GetDoubleValue("ScatteringValueUpperLimit", ScatteringVolumeUpperLimit);
            ScatteringVolumeLowerLimit = _rootState.GetDoubleValue("ScatteringValueLowerLimit", ScatteringVolumeLowerLimit);
            ScatteringVolumeLimitsGain = _rootState.GetBoolValue("ScatteringVolumeLimitsGain", ScatteringVolumeLimitsGain);
            TsResponseUpperLimit = _rootState.GetDoubleValue("TsResponseUpperLimit", TsResponseUpperLimit);
            TsResponseLowerLimit = _rootState.GetDoubleValue("TsResponseLowerLimit", TsResponseLowerLimit);
            TsResponseLimitsGain = _rootState.GetBoolValue("TsResponseLimitsGain", TsResponseLimitsGain);
            // The background layer loads from its own subkey. If it does not exist yet,
            // CreateBackgroundLayer loads it later from _rootState.
            if(BackgroundLayerChannel!=null)
               ((IPersistStateDN)BackgroundLayerChannel).LoadState_r(_rootState.OpenKey("BackgroundLayer"), persistStateFlag, pIUnkClientsEnum, out result);
         }

         // Each later load overwrites result, so the caller sees the last component's result.
         if (_echogramDataModel != null)
            _echogramDataModel.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);

         if (_dataSubscriber != null)
            _dataSubscriber.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);

         // Restore range and rangestart after loading state for _echogramDataModel and _dataSubscriber since they affect range and rangestart
         if (_echogramDataModel != null)
         {
            _echogramDataModel.Range.Set(_rootState.GetDoubleValue(_echogramDataModel.Range.Name, _echogramDataModel.Range));
            _echogramDataModel.RangeStart.Set(_rootState.GetDoubleValue(_echogramDataModel.RangeStart.Name, _echogramDataModel.RangeStart));
         }

         if (_wiggleDisplay != null && _wiggleDisplay.DataContext != null)
         {
            var persistStateDn = _wiggleDisplay.DataContext as IPersistStateDN;
            if (persistStateDn != null)
               persistStateDn.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
         }

         DebugLeaving(MethodBase.GetCurrentMethod().Name);
      }

      // We need special handling of booleans, since changed setting true as false(or vice versa) will not trigger ParameterChanged
      private void LoadBoolState(BoolParameter bParameter)
      {
         // Runs InternalParameterChanged only when the loaded value differs from the current one.
         bool oldValue = bParameter;
         bParameter.Set(_rootState.GetBoolValue(bParameter.Name, bParameter));
         if (oldValue != bParameter)
            InternalParameterChanged(bParameter.Name);
      }

      /// <summary>
      /// Writes the keys that LoadState_r reads, so the names must match in both methods. The
      /// scattering and TS limit keys are plain strings repeated in each.
      /// </summary>
      public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
      {
         DebugEntering(MethodBase.GetCurrentMethod().Name);
         result = (int)FunctionResult.Ok;
         ParamStg newState = new ParamStg(pUnkStateContext);
         if (newState.IsOk)
         {
            newState.SetLongValue(General.DebugFlagString, debugFlag);
            newState.SetDoubleValue(_echogramDataModel.Range.Name, _echogramDataModel.Range);
            newState.SetDoubleValue(_echogramDataModel.RangeStart.Name, _echogramDataModel.RangeStart);
            newState.SetLongValue(thresholdIndex.Name, thresholdIndex);
            newState.SetDoubleValue(biomassScaleFactor.Name, biomassScaleFactor);
            newState.SetLongValue(axisLabel.Name, axisLabel);
            newState.SetLongValue(axisLabelRelative.Name, axisLabelRelative ? 1 : 0);
            newState.SetLongValue(advanceSpeed.Name, advanceSpeed);
            newState.SetLongValue(pingSpan.Name, pingSpan);
            newState.SetLongValue(timeSpan.Name, timeSpan);
            newState.SetDoubleValue(distanceSpan.Name, distanceSpan);
            newState.SetLongValue(horizontalAxis.Name, horizontalAxis);
            newState.SetLongValue(bottomLine.Name, bottomLine);
            newState.SetBoolValue(showBiomass.Name, showBiomass);
            newState.SetBoolValue(showTrawl.Name, showTrawl);
            newState.SetLongValue(showAnnotation.Name, showAnnotation);
            newState.SetBoolValue(depthMarkerEnabled.Name, depthMarkerEnabled);
            newState.SetLongValue(tickEnabled.Name, tickEnabled);
            newState.SetBoolValue(otherViewDisplay.Name, otherViewDisplay);
            newState.SetBoolValue(_rangeScaleActive.Name, _rangeScaleActive);
            newState.SetLongValue(_rangeScaleNumber.Name, _rangeScaleNumber);
            newState.SetBoolValue(upwardLooking.Name, upwardLooking);
            newState.SetDoubleValue("ScatteringValueUpperLimit", ScatteringVolumeUpperLimit);
            newState.SetDoubleValue("ScatteringValueLowerLimit", ScatteringVolumeLowerLimit);
            newState.SetBoolValue("ScatteringVolumeLimitsGain", ScatteringVolumeLimitsGain);
            newState.SetDoubleValue("TsResponseUpperLimit", TsResponseUpperLimit);
            newState.SetDoubleValue("TsResponseLowerLimit", TsResponseLowerLimit);
            newState.SetBoolValue("TsResponseLimitsGain", TsResponseLimitsGain);
            if (BackgroundLayerChannel != null)
               ((IPersistStateDN)BackgroundLayerChannel).SaveState_r(newState.OpenKey("BackgroundLayer"), persistStateFlag, pIUnkClientsEnum, out result);
         }

         if (_echogramDataModel != null)
            _echogramDataModel.SaveState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);

         if (_dataSubscriber != null)
            _dataSubscriber.SaveState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);

         if (_wiggleDisplay != null && _wiggleDisplay.DataContext != null)
         {
            var persistStateDn = _wiggleDisplay.DataContext as IPersistStateDN;
            if (persistStateDn != null)
               persistStateDn.SaveState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
         }
         DebugLeaving(MethodBase.GetCurrentMethod().Name);
      }
      #endregion

      #region IEchogramConfiguration

      /// <summary>
      /// Setting either limit raises NotifyScatteringVolumeLimitsChanged with both limits.
      /// </summary>
      public double ScatteringVolumeUpperLimit
      {
         get { return _scatteringVolumeUpperLimit; }
         set
         {
            _scatteringVolumeUpperLimit = value;
            OnScatteringVolumeLimitsChanged();
         }
      }

      public double ScatteringVolumeLowerLimit
      {
         get { return _scatteringVolumeLowerLimit; }
         set
         {
            _scatteringVolumeLowerLimit = value;
            OnScatteringVolumeLimitsChanged();
         }
      }

      /// <summary>
      /// Turning gain mode on ties the limits to the colour scale: lower becomes ColorScaleMinTVG20
      /// and upper becomes lower plus ColorScaleSpan, so -70 and a span of 50 give -70 to -20. The
      /// lower field is written directly, so only the upper setter raises the event, once, with
      /// both new values.
      /// </summary>
      public bool ScatteringVolumeLimitsGain
      {
         get { return _scatteringVolumeLimitsGain; }
         set
         {
            _scatteringVolumeLimitsGain = value;
            Scale20LogChanged();
         }
      }

      public double TsResponseUpperLimit
      {
         get { return _tsResponseUpperLimit; }
         set
         {
            _tsResponseUpperLimit = value;
            OnTsResponseLimitsChanged();
         }
      }

      public double TsResponseLowerLimit
      {
         get { return _tsResponseLowerLimit; }
         set
         {
            _tsResponseLowerLimit = value;
            OnTsResponseLimitsChanged();
         }
      }

      /// <summary>
      /// Works as for scattering volume but uses ColorScaleMinTVG40 and
      /// NotifyTsResponseLimitsChanged.
      /// </summary>
      public bool TsResponseLimitsGain
      {
         get { return _tsResponseLimitsGain; }
         set
         {
            _tsResponseLimitsGain = value;
            Scale40LogChanged();
         }
      }

      public event NotifyLimitsChanged NotifyScatteringVolumeLimitsChanged;

      public event NotifyLimitsChanged NotifyTsResponseLimitsChanged;

      private void OnScatteringVolumeLimitsChanged()
      {
         NotifyLimitsChanged handler = NotifyScatteringVolumeLimitsChanged;
         if (handler != null)
            handler(ScatteringVolumeUpperLimit, ScatteringVolumeLowerLimit);
      }

      private void Scale20LogChanged()
      {
         if (ScatteringVolumeLimitsGain)
         {
            _scatteringVolumeLowerLimit = _echogramDataModel.ColorScaleMinTVG20;
            ScatteringVolumeUpperLimit = ScatteringVolumeLowerLimit + _echogramDataModel.ColorScaleSpan;
         }
      }

      private void OnTsResponseLimitsChanged()
      {
         NotifyLimitsChanged handler = NotifyTsResponseLimitsChanged;
         if (handler != null)
            handler(TsResponseUpperLimit, TsResponseLowerLimit);
      }

      private void Scale40LogChanged()
      {
         if (TsResponseLimitsGain)
         {
            _tsResponseLowerLimit = _echogramDataModel.ColorScaleMinTVG40;
            TsResponseUpperLimit = TsResponseLowerLimit + _echogramDataModel.ColorScaleSpan;
         }
      }
      #endregion

      private void Grid_HorizontalSizeChanged(object sender, SizeChangedEventArgs e)
      {
         SetDepthMarker(e.NewSize.Height);
      }

      private void Grid_VerticalSizeChanged(object sender, SizeChangedEventArgs e)
      {
         SetDepthMarkerSideScan(e.NewSize.Width);
      }

      /// <summary>
      /// Converts the pixel row at the given height to a depth and shows it when a depth unit
      /// exists and the conversion reports no error.
      /// </summary>
      private void SetDepthMarker(double height)
      {
         if (depthMarkerEnabled)
         {
            int errCode;
            double lDepth = _echogramDataModel.Pixel2Depth(0, height, 0, out errCode);
            if (DepthUnit != null && errCode >= 0)
            {
               DmText = DepthUnit.DisplayValueWithUnit(lDepth);
            }
         }
      }

      /// <summary>
      /// The side scan version converts the pixel column at the given width.
      /// </summary>
      private void SetDepthMarkerSideScan(double width)
      {
         if (depthMarkerEnabled)
         {
            int errCode = 0;
            double lDepth = _echogramDataModel.Pixel2Depth(width, 0, 0, out errCode);
            if (DepthUnit != null && errCode >= 0)
            {
               DmTextSS = DepthUnit.DisplayValueWithUnit(lDepth);
            }
         }
      }

      public void InitializeSkin(ISkinManager skinManager)
      {
      }

      public void OnSkinChanged(object sender, EventArgs e)
      {
         LoadCursors();
      }

      private void LoadCursors()
      {
         _cursorCross = OurCursors.Cross;
      }

      /// <summary>
      /// Reads option states and rebuilds the list of echogram types offered. Surface and Bottom
      /// are always listed, Pelagic unless in the hydrography segment, Trawl with the fishing gear
      /// option, SideScan with its option when no transducer configuration exists, and Wiggle with
      /// sub-bottom. The list is rebuilt only when the fishing gear option changed or side scan is
      /// on.
      /// </summary>
      public void VerifyOptionState()
      {
         if (_optionManager == null)
            return;
         bool fishingGearoption = _fishingGearOption;
         _echogramDataModel.BiomassOption = _optionManager.RequestOptionState("Biomass");
         _fishingGearOption = _optionManager.RequestOptionState("FishingGear");
         _sideScanOption = _optionManager.RequestOptionState(EKText.SideScanString);
         _subBottomOption = _optionManager.RequestOptionState(
            OptionsText.SubBottomReplay_ControlString);
         if ((fishingGearoption != _fishingGearOption) || _sideScanOption)
         {
            string attributeValue = EKText.SurfaceString + ParameterText.ParamAttributes.ValueListSeparator + EKText.BottomString;
            if (_optionManager.MarketSegment != OptionsManagerMarketSegments.MarketSegmentHydrographyString)
               attributeValue += ParameterText.ParamAttributes.ValueListSeparator +EKText.PelagicString;
            if (_fishingGearOption)
               attributeValue += ParameterText.ParamAttributes.ValueListSeparator + EKText.TrawlString;

            if (_sideScanOption)
            {
               IOwnShipTransducerDepth ownShipMngr = _ownShipMngr as IOwnShipTransducerDepth;
               if (ownShipMngr != null && !ownShipMngr.IsTransducerConfigurationAvailable())
                  attributeValue += ParameterText.ParamAttributes.ValueListSeparator + EKText.SideScanString;
            }

            if (_subBottomOption)
               attributeValue += ParameterText.ParamAttributes.ValueListSeparator + EKText.WiggleString;

            _dataSubscriber.EchogramTypePar.SetAttribute(ParameterText.ParamAttributes.ValueList, attributeValue);
         }
      }

      public void NotifyActiveSourceAccessLevelChanged(object serverApplication)
      {
      }

      /// <summary>
      /// Moves the subscriptions to a new server application. It closes open data and proxy
      /// subscriptions, queries the new source's processed data publisher, and reopens both only if
      /// Start has already built the proxy set.
      /// </summary>
      public void NotifyActiveSourceApplicationChanged(object serverApplication)
      {
         if (_echogramDataModel.EchoCookie != 0)
         {
            _dataSubscriber.CloseDataSubscriptions();
            _paramSet.Unsubscribe();
         }
         IRemoteApplication remoteApp = serverApplication as IRemoteApplication;
         if (remoteApp == null)
            return;
         serverApplicationPrefix = remoteApp.UniqueName;
         object retobj = null;
         Guid guid = typeof(IProcessedDataPublisher).GUID;
         ((IObjectServiceProvider)remoteApp).QueryService(ref guid, out retobj);
         _processingMgr = retobj as IProcessedDataPublisher;
         if (_paramSet != null)
         {
            _dataSubscriber.OpenDataSubscriptions(ChannelWindow.ChannelId, _processingMgr, Integrator);
            _paramSet.Subscribe(serverApplicationPrefix);
         }

      }

      public void NotifyActiveSourceChanged(string bstrServerApplication)
      {
      }

      /// <summary>
      /// Places a marker at the clicked ping and depth while marker output is active, and sends the
      /// marker text if one was produced. The marker lock keeps RedrawMarkers from changing the
      /// list meanwhile.
      /// </summary>
      private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
      {
         lock (_markersList)
         {
            if (_sounderOutputManager == null)
               return;
            if (!_sounderOutputManager.IsMarkersOutputActive())
               return;
            var position = mouseButtonEventArgs.GetPosition((IInputElement)sender);

            // Create new marker
            int errCode;
            double depth = _echogramDataModel.Pixel2Depth(position.X, position.Y, 0, out errCode);
            // This flag, passed to the marker, is true for side scan echograms.
            bool sonarEchogram = _dataSubscriber.EchogramType == EKText.SideScanString;
            long ping = _echogramDataModel.Pixel2Ping(position.X, position.Y, 0, out errCode);
            if (errCode == 0)
            {
               PingInfo pi = _echogramDataModel.DataContainer.GetPingData(ping);
               if (pi == null)
                  return;
               string text;
               int channelId = _sounderOutputManager.GetChannelNr(ChannelWindow.ChannelId);
               _markersList.Add(new Markers.Markers(this, _ownShipMngr, ping, pi, depth, sonarEchogram,
                                 _echogramDataModel.SideScanSide, false, channelId, pi.Depth, out text, ChannelWindow.ChannelId));
               if (!string.IsNullOrEmpty(text))
                  _sounderOutputManager.SendMarker(pi.PingTime, text);
            }
         }
      }

      /// <summary>
      /// Scrolls each marker and removes those whose Scroll returns false. Removal happens after
      /// the loop because the list cannot change during iteration.
      /// </summary>
      private void RedrawMarkers()
      {
         lock (_markersList)
         {
            if (_markersList.Count == 0)
               return;
            List<Markers.Markers> deleteMarkers = new List<Markers.Markers>();
            foreach (Markers.Markers marker in _markersList)
               if (!marker.Scroll(this))
                  deleteMarkers.Add(marker);
            foreach (Markers.Markers marker in deleteMarkers)
               _markersList.Remove(marker);
            deleteMarkers.Clear();
         }
      }

      public event EventHandler WiggleViewCreated;

      /// <summary>
      /// Raised once, right after the wiggle display is added to the grid.
      /// </summary>
      protected virtual void OnWiggleViewCreated()
      {
         if (WiggleViewCreated != null)
            WiggleViewCreated(this, EventArgs.Empty);
      }

      /// <summary>
      /// The setter is ignored. The view comes from the wiggle display's data context and is null
      /// until the display exists.
      /// </summary>
      public IWiggleView WiggleView
      {
         get { return _wiggleDisplay?.DataContext as IWiggleView; }
         set { /*Not used */}
      }

      /// <summary>
      /// Returns -1 when there is no window manager, mode control or trace view. LimitEchogramRange
      /// treats that as no limit.
      /// </summary>
      private double GetTraceViewRange()
      {
         double range = -1;
         var info = LocateService<IWindowManager2>() as IComponentInfo;
         if (info != null)
         {
            var modeControl = info.Children.OfType<IModeControl>().FirstOrDefault();
            if (modeControl != null && modeControl.TraceView != null)
               range = modeControl.TraceView.TraceViewRange;
         }
         return range;
      }

      /// <summary>
      /// Shrinks Range so the echogram ends at the trace view range: trace view 150, start -4 and
      /// range 200 give range 154. Returns the range in use, whether changed or not.
      /// </summary>
      private double LimitEchogramRange()
      {
         double range = _echogramDataModel.Range;
         double traceViewRange = GetTraceViewRange();
         if (traceViewRange > 0 && traceViewRange < range + _echogramDataModel.RangeStart)
         {
            range = traceViewRange - _echogramDataModel.RangeStart;
            _echogramDataModel.Range.Set(range);
         }
         return range;
      }

      public void Dispose()
      {
         //nothing to do
      }
   }
}
