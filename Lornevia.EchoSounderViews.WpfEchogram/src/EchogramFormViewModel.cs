/*
 * Runs the echogram settings dialog for one channel view. Every option is held in a parameter
 * proxy, and all proxies are gathered in one LocalParameterProxySet that is bound to the echogram
 * selected in the mode control. AcquireServices must run before InitializeParameters, because it
 * stores the channel id, view name, market segment flags and selected echogram that are later used
 * to build paths and subscribe. Each proxy's change handler loads the first Subscribed value into
 * the bound properties and then reverts the proxy, so the load does not count as an edit; any
 * later change sets ApplyIsEnabled. On OK, AcceptChanges either sends everything through
 * applyToAll_Click or sends only the changed values, to the selected channel or under this view's
 * WindowManager path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.EchoSounderViews.WpfEchogram.Forms;
using Lornevia.EchoSounderViews.WpfEchogram.Helpers;
using EKText = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText;
using EKDefinitions = Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// View model for the echogram settings dialog. Each option is held in a parameter proxy, and
    /// OK either sends changed values for this channel's view or, when apply to all is set, sends
    /// them through the mode control to every channel.
    /// </summary>
    public class EchogramFormViewModel : FormViewModel, IOptionProvider
    {
        #region Private memebers

        /// <summary>
        /// Starts at the Visibility default, Visible, and is collapsed in AcquireServices for the
        /// scientific and hydrography market segments.
        /// </summary>
        private Visibility _visibleRangeOther;
        /// <summary>
        /// Starts at the Visibility default, Visible, and is collapsed only for the scientific
        /// segment, through the HideInEK80 setter.
        /// </summary>
        private Visibility _hideInEK80;
        /// <summary>
        /// Recomputed by the SelectedTabIndex setter on every assignment. It is Hidden on tab index
        /// 1 and Visible on every other tab.
        /// </summary>
        private Visibility _applyToAllIsVisible;
        /// <summary>
        /// Backs SelectedTabIndex. Writing this field directly skips the update of
        /// ApplyToAllIsVisible that the property setter performs.
        /// </summary>
        public int _selectedIndex;
        /// <summary>
        /// Derived from _echogramTypeIsEnabled: Collapsed when the type can be edited and Visible
        /// when it cannot. It starts at Visible and only matches the enabled flag once the
        /// EchogramTypeIsEnabled setter runs, which AcquireServices does when an options manager is
        /// found.
        /// </summary>
        private Visibility _echogramTypeValueVisibility;
        /// <summary>
        /// Set in AcquireServices and cleared in ReleaseServices. VerifyOptionState does nothing
        /// while it is null.
        /// </summary>
        private IOptionsManager _optionManager;
        /// <summary>
        /// Only read in EchogramTypeValueChangeEvent, to decide whether the side scan type locks
        /// the echogram type selector.
        /// </summary>
        private IOwnShipTransducerDepth _ownShipManager;
        private ILanguageManager _languageManager;

        /// <summary>
        /// Lives under the shared mode-control path with no channel id. AcceptChanges therefore
        /// never sends it to the selected channel only. It is written by the TVG flag setters.
        /// </summary>
        private readonly WpfStringParameter _selectedTVG = new WpfStringParameter();
        /// <summary>
        /// Holds the bottom line bitmask built by SetBottomLine: 1 for the bottom line, 2 for the
        /// white line, 4 for bottom hardness.
        /// </summary>
        private readonly LocalIntParameterProxy _bottomLine = new LocalIntParameterProxy();
        /// <summary>
        /// Has no wrapper property. The view binds to the proxy itself through Ping2pingSelection.
        /// </summary>
        private readonly WpfStringParameter _ping2PingFilter = new WpfStringParameter();
        /// <summary>
        /// Local per-view proxy. The view reads its Value through EchogramTypeValue and binds to
        /// the proxy through EchogramType.
        /// </summary>
        private readonly LocalWpfStringParameter _echogramType = new LocalWpfStringParameter();

        /// <summary>
        /// Non-local proxy on the shared path. The UserTVG setter writes it truncated to one
        /// decimal place.
        /// </summary>
        private readonly DoubleParameterProxy _userTVG = new DoubleParameterProxy();

        private readonly WpfStringParameter _bottomTVG = new WpfStringParameter();
        /// <summary>
        /// Holds either the interpolation string or the copy string, as written by
        /// ExpInterpolation.
        /// </summary>
        private readonly LocalWpfStringParameter _echogramExpansion = new LocalWpfStringParameter();
        /// <summary>
        /// Holds either the peak string or the mean string, as written by CompressionPeak.
        /// </summary>
        private readonly LocalWpfStringParameter _echogramCompression = new LocalWpfStringParameter();
        private readonly LocalBoolParameterProxy _showTrawl = new LocalBoolParameterProxy();
        private readonly LocalBoolParameterProxy _showDepthMarker = new LocalBoolParameterProxy();
        private readonly LocalBoolParameterProxy _showBiomass = new LocalBoolParameterProxy();
        /// <summary>
        /// The numeric scale factor. The view edits it through the BiomassScale string and the
        /// fixed list in BiomassScaleList.
        /// </summary>
        private readonly LocalDoubleParameterProxy _biomassScale = new LocalDoubleParameterProxy();
        private readonly LocalBoolParameterProxy _otherView = new LocalBoolParameterProxy();
        /// <summary>
        /// Bitmask shared by two checkboxes: bit 1 is annotation text and bit 2 is annotation
        /// lines.
        /// </summary>
        private readonly LocalIntParameterProxy _showAnnotation = new LocalIntParameterProxy();
        private readonly LocalBoolParameterProxy _showRangeLines = new LocalBoolParameterProxy();
        private readonly LocalIntParameterProxy _rangeLineNumber = new LocalIntParameterProxy();
        private readonly LocalIntParameterProxy _horizontalAxis = new LocalIntParameterProxy();
        private readonly LocalIntParameterProxy _axisLabel = new LocalIntParameterProxy();
        /// <summary>
        /// Stored in the server unit. Distance shows it multiplied by 1852 when DistanceUnit is 0,
        /// and UpdateParameters converts it back.
        /// </summary>
        private readonly LocalDoubleParameterProxy _distanceSpan = new LocalDoubleParameterProxy();
        /// <summary>
        /// Stored as whole seconds. The TimeUnit setting decides how TimeInterval shows it.
        /// </summary>
        private readonly LocalIntParameterProxy _timeSpan = new LocalIntParameterProxy();
        private readonly LocalIntParameterProxy _pingSpan = new LocalIntParameterProxy();
        /// <summary>
        /// Holds a step from -3 to 3, which SliderAdvanceSpeed maps to speed ratios from 1/8 to 8.
        /// </summary>
        private readonly LocalIntParameterProxy _advanceSpeed = new LocalIntParameterProxy();
        /// <summary>
        /// One value for three radio buttons: 0 for no tick, 1 for time tick, 2 for distance tick.
        /// </summary>
        private readonly LocalIntParameterProxy _tickStatus = new LocalIntParameterProxy();
        /// <summary>
        /// Non-local proxy on the per-view path. Its int value is cast to enumSideScanSide by
        /// SideScanSide.
        /// </summary>
        private IntParameterProxy _sideScanSide = new IntParameterProxy();
        /// <summary>
        /// Shared flag on the mode-control path. When it is true, AcceptChanges hands all sending
        /// to applyToAll_Click.
        /// </summary>
        private readonly BoolParameterProxy _applyToAllIsActive = new BoolParameterProxy();

        /// <summary>
        /// Maps TVG scatter type strings to the radio buttons and display texts. AcquireServices
        /// must give it the market segment and the language manager before those strings are used.
        /// </summary>
        private readonly TvgAlternativeHolder _tvgAlternatives = new TvgAlternativeHolder();

        /// <summary>
        /// Default bounds for the user TVG dial. The subscription handlers in this class do not
        /// change them.
        /// </summary>
        private double _userTvgMaximum = 40;
        private double _userTvgMinimum;
        /// <summary>
        /// Default range line bounds. rangeLineNumber_ValueChangeEvent replaces them with the
        /// Minimum and Maximum attributes sent by the server.
        /// </summary>
        private double _rangeLineMaximum = 10;
        private double _rangeLineMinimum;
        private bool _expInterpolation;
        private bool _compressionPeak;

        /// <summary>
        /// The bottom line flags: white line and bottom hardness exclude each other, and so do
        /// NoBottomLine and either of those two. BottomLineOn is independent.
        /// </summary>
        private bool _noBottomLine;
        private bool _bottomHardnessOn;
        private bool _bottomLineOn;
        private bool _whiteLineOn;
        /// <summary>
        /// The six TVG flags act as one radio group. Each setter that sets its flag clears the
        /// other five.
        /// </summary>
        private bool _noTvg;
        private bool _tvg20;
        private bool _tvg40Sp;
        private bool _tvg40TS;
        private bool _tvg40SpTS;
        private bool _tvgUser;
        private bool _scientific;
        /// <summary>
        /// Option flags start as available and are only changed by VerifyOptionState.
        /// </summary>
        private bool _bottomHardnessOptionAvailable = true;
        private bool _biomassOptionAvailable = true;
        private bool _fishingGearOptionAvailable = true;
        /// <summary>
        /// Together with _scientific, set once from the market segment in AcquireServices. The
        /// Visibility properties below are computed from these two flags.
        /// </summary>
        private bool _hydrography;
        private Visibility _sideScan;
        private Visibility _wiggle;

        /// <summary>
        /// Set in AcquireServices from the mode control. It stays null if no window manager or mode
        /// control is found, and is then passed as is to SetDirectSource.
        /// </summary>
        private IParameterProviderDN _selectedEchogram;
        /// <summary>
        /// Created in InitializeParameters, and unsubscribed, terminated and nulled in
        /// ReleaseServices.
        /// </summary>
        private LocalParameterProxySet _parameterSet;
        /// <summary>
        /// Default axis is ping by view size. Only the Subscribed horizontal axis value changes
        /// these flags during loading.
        /// </summary>
        private bool _axisViewSize = true;
        private bool _axisTime;
        private bool _axisPing;
        private bool _axisDistance;
        private bool _axisPing2;
        private int distanceUnit = 1; // 0 for NM and 1 for yards.
        /// <summary>
        /// Distance span in the unit shown to the user. Its bounds start at 0.1 and 10 until
        /// distanceSpan_ValueChangeEvent replaces them.
        /// </summary>
        private double distance;
        private double distanceMaximum = 10;
        private double distanceMinimum = 0.1;
        private int distanceDecimalPlaces = 1;
        /// <summary>
        /// The time span in the unit chosen by timeUnit. Its bounds start at 1 and 300 until
        /// TimeSpanValueChangeEvent replaces them.
        /// </summary>
        private int timeDecimalPlaces;
        private int timeUnit = 1; //0 for seconds,1 for minutes and 2 for hours.
        private double timeInterval;
        private double timeMaximum = 300;
        private double timeMinimum = 1;
        /// <summary>
        /// Ratio text such as "1/4" or "8". It stays null until SliderAdvanceSpeed receives a value
        /// that matches one of the slider steps.
        /// </summary>
        private string sliderAdvanceFigure;
        /// <summary>
        /// The axis label flags form one radio group, written to _axisLabel as enumViewAxis values.
        /// </summary>
        private bool labelNone;
        private bool labelTime;
        private bool labelDistance;
        private bool labelAuto;
        /// <summary>
        /// Built once, on the first Subscribed biomass scale event, and null before that.
        /// </summary>
        private List<string> _biomassScaleList;
        private string _biomassScaleStr;

        /// <summary>
        /// Created by reflection only for hydrography. It stays null otherwise, and every use goes
        /// through a null check.
        /// </summary>
        private FormControlViewModel _wiggleDisplayOptionsViewModel;
        private bool _echogramTypeIsEnabled = true;
        private string _echogramTypeValue = EKText.SideScanString;
        #endregion Private memebers

        #region Constructor
        /// <summary>
        /// The screen opacity the form was given.
        /// </summary>
        public ScreenOpacity ScreenOpacity { get; private set; }

        /// <summary>
        /// Converter test harness constructor
        /// </summary>
        protected EchogramFormViewModel(ScreenOpacity screenOpacityStub)
        {
            // Sets only ScreenOpacity. Unlike the public constructor, it leaves HelpId unset.
            ScreenOpacity = screenOpacityStub;
        }

        public EchogramFormViewModel()
        {
            // Names the help page this form opens.
            HelpId = @"echogram.html";
        }
        #endregion Constructor

        #region Acquire & release services
        /// <summary>
        /// Collects the services and context the form needs, before base.AcquireServices runs.
        /// Every failure is caught in one block, so a failure early on skips all later steps. For
        /// example, if parameters has fewer than three entries or index 1 is not a string,
        /// channelId and viewName stay null and no option manager, language manager or selected
        /// echogram is fetched.
        /// </summary>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            try
            {
                // parameters[1] is the channel id and parameters[2] is the view name. Both are
                // used to build every per-view parameter path, so they must be set before
                // InitializeParameters runs.
                channelId = (string)parameters[1];
                viewName = (string)parameters[2];
                // A provider without IOptionsManager leaves _optionManager null. The market
                // segment flags then stay false and no visibility is adjusted.
                _optionManager = serviceProvider.GetService(typeof(IOptionsManager)) as IOptionsManager;

                if (_optionManager != null)
                {
                    // Registering lets the options manager reach this object as an
                    // IOptionProvider. ReleaseServices unregisters it.
                    _optionManager.RegisterOptionProvider(this);

                    // The market segment decides which groups are visible. The Notify calls below
                    // refresh the bindings that depend on it.
                    _scientific = (ParameterText.OptionsManagerMarketSegments.MarketSegmentScientificString == _optionManager.MarketSegment);
                    _hydrography = (ParameterText.OptionsManagerMarketSegments.MarketSegmentHydrographyString == _optionManager.MarketSegment);
                    _sideScan = Visibility.Collapsed; //Default
                    // Must run before any TVG string is read, because the holder picks its
                    // alternatives from the segment.
                    _tvgAlternatives.SetMarketSegment(_optionManager.MarketSegment);

                    // The side scan group is shown only when the SideScan option is active.
                    // EchogramTypeValueChangeEvent may later change this per echogram type.
                    if (_optionManager.RequestOptionState(EKText.SideScanString))
                    {
                        _sideScan = Visibility.Visible;
                    }
                    _wiggle = Visibility.Collapsed; //Default

                    if (_scientific || _hydrography)
                    {
                        _visibleRangeOther = Visibility.Collapsed;
                    }
                    if (_scientific)
                    {
                        HideInEK80 = Visibility.Collapsed;
                    }
                    // ReSharper disable once RedundantAssignment
                    EchogramTypeIsEnabled = true;
                    // ReSharper disable once ExplicitCallerInfoArgument
                    Notify("Scientific");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    Notify("Fishery");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    Notify("NonHydrography");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    Notify("SchoolTVG");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    Notify("FishTVG");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    Notify("SideScan");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    Notify("Wiggle");
                }

                // The wiggle options view model is loaded by reflection from SubBottomViews.dll,
                // and only for hydrography. If it cannot be created, the wiggle calls further down
                // are skipped.
                if (_hydrography)
                {
                    // The assembly is loaded from the application bin folder. Instantiator returns
                    // null on failure, and that is logged below.
                    var appBinPath = ApplicationProperties.ApplicationBinPath + @"/SubBottomViews.dll";
                    WiggleDisplayOptionsViewModel = Instantiator.CreateInstance<FormControlViewModel>(appBinPath, "Lornevia.EchoSounderViews.SubBottomViews.WiggleDisplay.WiggleDisplayOptionsViewModel");
                    if (_wiggleDisplayOptionsViewModel == null)
                    {
                        MsgLog.LogDebugMessage("Failed to create WiggleDisplayOptionsViewModel");
                    }                        
                }
                

                _languageManager = serviceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
                // The TVG holder needs this to produce its display strings.
                _tvgAlternatives.LanguageManager = _languageManager;

                // The window manager is looked up through the ServiceProvider property, and the
                // mode control is the first of its children that implements IModeControl.
                var winMan = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                if (winMan != null)
                {
                    var modeControl = winMan.Children.OfType<IModeControl>().FirstOrDefault();
                    if (modeControl != null)
                    {
                        // The selected echogram becomes the direct source for the parameter set in
                        // InitializeParameters, so it must be fetched here first.
                        _selectedEchogram = modeControl.SelectedEchogram;
                        // The selected echogram is null here if it does not implement
                        // IWiggleDisplay, and that null is still passed to the wiggle view model.
                        var selectedWiggle = _selectedEchogram as IWiggleDisplay;
                        var param = new object[] { selectedWiggle };

                        if (_wiggleDisplayOptionsViewModel != null)
                        {
                            _wiggleDisplayOptionsViewModel.AcquireServices(serviceProvider, param);
                            // Any property change in the wiggle options enables Apply. See
                            // WiggleDisplayOptionsViewModel_PropertyChanged.
                            _wiggleDisplayOptionsViewModel.PropertyChanged += WiggleDisplayOptionsViewModel_PropertyChanged;
                        }
                    }
                }

                // Used later to decide whether the side scan echogram type is locked.
                _ownShipManager = (serviceProvider.GetService(typeof(IOwnShipTransducerDepth))) as IOwnShipTransducerDepth;
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and the base AcquireServices still runs.
                MsgLog.LogDebugMessage("EchogramForm:Exception reading parameters. " + ex.Message);
            }

            // Runs even when the try block failed part way through.
            base.AcquireServices(serviceProvider, parameters);
        }

        /// <summary>
        /// The wiggle options keep their own values. This form only marks itself dirty so that OK
        /// and Apply send them through AcceptChanges.
        /// </summary>
        private void WiggleDisplayOptionsViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ApplyIsEnabled = true;
        }

        /// <summary>
        /// Sends the dialog's changes. The wiggle options are accepted first. With apply to all
        /// active, applyToAll_Click does all sending. Otherwise each changed proxy is routed by its
        /// path: axis and span values go to the selected channel, local proxies are accepted in
        /// place, and others are written to the parameter server. Finally the whole set is
        /// accepted.
        /// </summary>
        protected override bool AcceptChanges()
        {
            _wiggleDisplayOptionsViewModel?.AcceptChanges();

            // With apply to all active, everything goes through applyToAll_Click and the
            // per-channel loop below is skipped.
            if (_applyToAllIsActive.GetValue())
            {
                //Apply to all is set. Only send values on Shift-F1, no need to track and send stepwise.
                applyToAll_Click();
                return base.AcceptChanges();
            }

            // Copies Distance and TimeInterval into the span proxies in server units before the
            // loop checks which proxies have changed.
            UpdateParameters();
            // The per-view directory used for server writes. Only the last path segment of each
            // proxy is appended, so a proxy from the shared path is also written under this view.
            var wmdir = @"WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + @"/" + channelId + @"/" + viewName + @"/";
            // ReSharper disable once SuggestVarOrType_Elsewhere
            int err = 0;
            // The set holds the 25 proxies added in InitializeParameters, in the order they were
            // added.
            foreach (IParameterProxy parameter in _parameterSet.Parameters)
            {
                if (parameter.HasChanged())
                {
                    // Axis and span parameters that belong to this channel go only to the selected
                    // channel through the mode control. They are then reverted, so the server
                    // write further down never sends them a second time.
                    if (parameter.Path.Contains(channelId))
                    {
                        // The names are matched as substrings anywhere in the path, so a path that
                        // merely contains one of these names is also routed here.
                        if (parameter.Path.Contains(EKText.HorizontalAxisString) || parameter.Path.Contains(EKText.AdvanceSpeedString) ||
                            parameter.Path.Contains(EKText.AxisLabelString) || parameter.Path.Contains(EKText.DistanceSpanString) ||
                            parameter.Path.Contains(EKText.TimeSpanString) || parameter.Path.Contains(EKText.PingSpanString))
                        {
                            // The mode control is looked up again for each matching proxy, not
                            // cached from AcquireServices.
                            var winMan = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                            var modeControl = winMan?.Children.OfType<IModeControl>().FirstOrDefault();
                            if (modeControl == null)
                            {
                                // Without a mode control these changes stay pending. The
                                // AcceptChanges on the whole set after the loop then accepts them
                                // without sending anything.
                                continue;
                            }

                            var paramName = GetParameterName(parameter);
                            var paramValue = GetParameterValue(parameter);
                            // A proxy whose type GetParameterValue does not recognise gives null.
                            // Nothing is sent for it, but it is still reverted below.
                            if (paramValue != null)
                            {
                                // A negative result is treated as a failure and only logged. The
                                // proxy is still reverted, so the dialog shows the server value
                                // again.
                                err = modeControl.SetToSelectedChannel(paramName, paramValue);
                                if (err < 0)
                                {
                                    MsgLog.LogDebugMessage(@"EchogramForm failed to set " + paramName + @" as apply to all");
                                }
                            }
                            parameter.RejectChanges();
                            continue;
                        }
                    }

                    // Local parameters are only accepted in place. Other parameters are written
                    // under this channel and view's WindowManager path and then reverted, so their
                    // displayed value comes back from the server.
                    var localParameter = parameter as ILocalParameter;
                    // A proxy that does not implement ILocalParameter counts as non-local and goes
                    // to the server branch.
                    if (localParameter != null && localParameter.LocalParameter)
                    {
                        if (parameter.HasChanged())
                        {
                            parameter.AcceptChanges();
                        }
                    }
                    else
                    {
                        // The last path segment becomes the parameter name under wmdir.
                        var name = GetParameterName(parameter);
                        //Seems like to many scenarios where this controller clicking on OK, wherein the controller would handle parameter, even if 
                        //handled elsewhere from before. So I conditionally remove the parameters.
                        if (name != EKText.EchogramApplyToAllString)
                        {
                            // With no parameter server, nothing is sent. The change stays pending
                            // until the _parameterSet.AcceptChanges call below accepts it.
                            if (ParameterServer != null)
                            {
                                var value = GetParameterValue(parameter);
                                if (value != null)
                                {
                                    // The error code is returned through err and not checked here.
                                    // The proxy is reverted either way, so the displayed value
                                    // waits for the server.
                                    ParameterServer.SetParameterNC_r(wmdir + name, value, ref err);
                                    parameter.RejectChanges();
                                }
                            }
                        }
                        else
                        {
                            // The apply to all flag is accepted locally and never written under
                            // the view path.
                            parameter.AcceptChanges();
                        }
                    }
                }
            }
            // Accepts whatever is still pending, which includes changes that were skipped because
            // a mode control or parameter server was missing.
            _parameterSet.AcceptChanges();

            return base.AcceptChanges();
        }

        /// <summary>
        /// Unboxes a proxy's current value by testing the proxy interfaces in the order string,
        /// int, bool, double. The first match wins, and any other proxy type gives null, which both
        /// callers treat as nothing to send.
        /// </summary>
        private object GetParameterValue(IParameterProxy p)
        {
            object value = null;
            if (p is IStringParameterProxy)
            {
                value = ((IStringParameterProxy)p).GetValue();
            }
            
            else if (p is IIntParameterProxy)
            {
                value = ((IIntParameterProxy)p).GetValue();
            }
            
            else if (p is IBoolParameterProxy)
            {
                value = ((IBoolParameterProxy)p).GetValue();
            }
            
            else if (p is IDoubleParameterProxy)
            {
                value = ((IDoubleParameterProxy)p).GetValue();
            }

            return value;
        }

        /// <summary>
        /// Writes the displayed spans back into their proxies in server units. Both AcceptChanges
        /// and applyToAll_Click call it first, so the spans are always sent in their converted
        /// form. Example with DistanceUnit 0: a Distance of 926 is written as 0.5.
        /// </summary>
        private void UpdateParameters()
        {
            // Update internal values
            if (DistanceUnit == 0)  // NM
                _distanceSpan.SetValue(Distance/1852.0);
            else                    // YARDS
                _distanceSpan.SetValue(Distance);

            // Casting to int drops any fraction of a second. Example: 0.25 minutes becomes 15
            // seconds, and 1.0001 hours becomes 3600 seconds.
            if (TimeUnit == 2)        // HOURS
                _timeSpan.SetValue((int)(TimeInterval*3600));
            else if (TimeUnit == 1) // MINUTES
                _timeSpan.SetValue((int)(TimeInterval*60));
            else                   // seconds
                _timeSpan.SetValue((int)TimeInterval);
        }
        
        /// <summary>
        /// Tears down in a fixed order: the option provider is unregistered, the parameter set is
        /// unsubscribed and terminated, the wiggle view model is released, then the base class
        /// runs.
        /// </summary>
        protected override void ReleaseServices()
        {
            if (_optionManager != null)
            {
                // Nulling the manager makes any later VerifyOptionState call do nothing.
                _optionManager.UnRegisterOptionProvider(this);
                _optionManager = null;
            }

            // Unsubscribe comes before Terminate, so no value events arrive after teardown.
            if (_parameterSet != null && _parameterSet.Parameters != null)
            {
                // The set is only torn down when it exists and has a Parameters collection, so a
                // set created without parameters is left alone.
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }

            // Released only when it exists. The PropertyChanged handler added in AcquireServices
            // is not removed here.
            _wiggleDisplayOptionsViewModel?.ReleaseServices();

            base.ReleaseServices();
        }
        #endregion Acquire & release services

        #region Subscribe to parameters
        /// <summary>
        /// Each proxy is added, bound to the selected echogram, given its handlers, and only then
        /// subscribed. This order means the first Subscribed event finds its handler in place.
        /// </summary>
        protected override void InitializeParameters()
        {
            // wmDir is shared by all channels, while parameterDirectory includes the channel id
            // and view name. The scatter type, ping filter, user TVG, bottom TVG and apply to all
            // flag use the shared path, so the channel check in AcceptChanges never matches them.
            var wmDir = "WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + "/";
            var parameterDirectory = "WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + "/" + channelId + "/" + viewName + "/";
            // Built against the current ParameterServer. ReleaseServices nulls it again.
            _parameterSet = new LocalParameterProxySet(ParameterServer);
            // Local proxies take the directory and name as separate arguments, while the others
            // take one full path. Each Initialize returns the proxy so it can be added in the same
            // statement.
            _parameterSet.Add(_selectedTVG.Initialize(wmDir + EKText.ScatterTypeString));
            _parameterSet.Add(_bottomLine.Initialize(parameterDirectory, EKText.BottomLineString)); //BottomLine
            _parameterSet.Add(_ping2PingFilter.Initialize(wmDir + EKText.EchogramPingFilterStateString));
            _parameterSet.Add(_echogramType.Initialize(parameterDirectory, EKText.EchogramTypeString));

            _parameterSet.Add(_userTVG.Initialize(wmDir + EKText.TVGFunctionString));

            _parameterSet.Add(_bottomTVG.Initialize(wmDir + EKText.BottomTVGTypeString));
            _parameterSet.Add(_echogramExpansion.Initialize(parameterDirectory, EKText.ExpansionTypeString));
            _parameterSet.Add(_echogramCompression.Initialize(parameterDirectory, EKText.CompressionTypeString));
            _parameterSet.Add(_showTrawl.Initialize(parameterDirectory, EKText.TrawlDisplayString));
            _parameterSet.Add(_showDepthMarker.Initialize(parameterDirectory, EKText.DepthMarkerEnabledString));
            _parameterSet.Add(_showBiomass.Initialize(parameterDirectory, ParameterText.Echogram.BiomassDisplayString));
            _parameterSet.Add(_biomassScale.Initialize(parameterDirectory, EKText.BiomassScaleFactorString));
            _parameterSet.Add(_otherView.Initialize(parameterDirectory, EKText.OtherViewDisplayString));
            _parameterSet.Add(_showAnnotation.Initialize(parameterDirectory, EKText.AnnotationDisplayString));
            _parameterSet.Add(_showRangeLines.Initialize(parameterDirectory, EKText.RangeScaleActiveString));
            _parameterSet.Add(_rangeLineNumber.Initialize(parameterDirectory, EKText.RangeScaleNumberString));
            _parameterSet.Add(_horizontalAxis.Initialize(parameterDirectory, EKText.HorizontalAxisString));
            _parameterSet.Add(_axisLabel.Initialize(parameterDirectory, EKText.AxisLabelString));
            _parameterSet.Add(_distanceSpan.Initialize(parameterDirectory, EKText.DistanceSpanString));
            _parameterSet.Add(_timeSpan.Initialize(parameterDirectory, EKText.TimeSpanString));
            _parameterSet.Add(_pingSpan.Initialize(parameterDirectory, EKText.PingSpanString));
            _parameterSet.Add(_advanceSpeed.Initialize(parameterDirectory, EKText.AdvanceSpeedString));
            _parameterSet.Add(_tickStatus.Initialize(parameterDirectory, EKText.TickStatusString));
            // Uses string concatenation rather than the two-argument form, because this proxy is
            // not a local proxy.
            _parameterSet.Add(_sideScanSide.Initialize(parameterDirectory + EKText.SideScanSideString));
            _parameterSet.Add(_applyToAllIsActive.Initialize(wmDir + EKText.EchogramApplyToAllString));

            // Binds the whole set to the echogram selected in AcquireServices. If none was found,
            // the value passed here is null.
            _parameterSet.SetDirectSource(_selectedEchogram);

            // Subscribe to parameter changed events
            _selectedTVG.ValueChangeEvent += SelectedTVGValueChangeEvent;
            _bottomLine.ValueChangeEvent += bottomLine_ValueChangeEvent;
            _ping2PingFilter.ValueChangeEvent += Ping2PingFilterValueChangeEvent;
            _echogramType.ValueChangeEvent += EchogramTypeValueChangeEvent;
            _userTVG.ValueChangeEvent += UserTVGValueChangeEvent;
            _bottomTVG.ValueChangeEvent += BottomTVGValueChangeEvent;
            _echogramExpansion.ValueChangeEvent += EchogramExpansionValueChangeEvent;
            _echogramCompression.ValueChangeEvent += EchogramCompressionValueChangeEvent;
            _showTrawl.ValueChangeEvent += showTrawl_ValueChangeEvent;
            _showDepthMarker.ValueChangeEvent += showDepthMarker_ValueChangeEvent;
            _showBiomass.ValueChangeEvent += showBiomass_ValueChangeEvent;
            _biomassScale.ValueChangeEvent += BiomassScaleValueChangeEvent;
            _otherView.ValueChangeEvent += OtherViewValueChangeEvent;
            _showAnnotation.ValueChangeEvent += showAnnotation_ValueChangeEvent;
            _showRangeLines.ValueChangeEvent += showRangeLines_ValueChangeEvent;
            _rangeLineNumber.ValueChangeEvent += rangeLineNumber_ValueChangeEvent;
            _horizontalAxis.ValueChangeEvent += horizontalAxis_ValueChangeEvent;
            _axisLabel.ValueChangeEvent += AxisLabelValueChangeEvent;
            _distanceSpan.ValueChangeEvent += distanceSpan_ValueChangeEvent;
            _timeSpan.ValueChangeEvent += TimeSpanValueChangeEvent;
            _pingSpan.ValueChangeEvent += pingSpan_ValueChangeEvent;
            _advanceSpeed.ValueChangeEvent += advanceSpeed_ValueChangeEvent;
            _tickStatus.ValueChangeEvent += TickStatusValueChangeEvent;
            _sideScanSide.ValueChangeEvent += SideScanSideOnValueChangeEvent;
            _applyToAllIsActive.ValueChangeEvent += ApplyToAllIsActiveOnValueChangeEvent;

            // Subscribing delivers each proxy's first value as a Subscribed event to the handlers
            // attached just above.
            _parameterSet.Subscribe(ServerApplicationPrefix);
            // Subscribing can raise change events that enable Apply, so it is reset here
            // afterwards.
            ApplyIsEnabled = false;

            // The base initialisation runs last, after the set is subscribed.
            base.InitializeParameters();
        }

        /// <summary>
        /// Loading only refreshes the checkbox, while a server or user change marks the dialog
        /// dirty.
        /// </summary>
        private void ApplyToAllIsActiveOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // In these handlers, the Subscribed event loads the initial value into the view. Any
            // other change marks the dialog dirty.
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("ApplyToAllIsActive");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Refreshes the three option flags from the options manager. Each setter notifies its
        /// binding. After ReleaseServices the call does nothing.
        /// </summary>
        public void VerifyOptionState()
        {
            if (_optionManager != null)
            {
                BottomHardnessOptionAvailable = _optionManager.RequestOptionState("BottomHardness");
                BiomassOptionAvailable = _optionManager.RequestOptionState("Biomass");
                FishingGearOptionAvailable = _optionManager.RequestOptionState("FishingGear");
            }
        }

        /// <summary>
        /// Maps the loaded scatter type to one TVG flag. The holder tests run in order and the
        /// first match wins. If no test matches, the flags keep their previous state. A change
        /// after loading only marks the dialog dirty and does not move the radio buttons.
        /// </summary>
        private void SelectedTVGValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                if (_tvgAlternatives.IsTvg20((string) args.parameterValue))
                {
                    Tvg20 = true;
                }
                else if (_tvgAlternatives.IsTvg40((string) args.parameterValue))
                {
                    Tvg40Sp = true;
                }
                else if (_tvgAlternatives.IsTvgNo((string) args.parameterValue))
                {
                    NoTvg = true;
                }
                else if (_tvgAlternatives.IsTvgMix((string) args.parameterValue))
                {
                    Tvg40SpTS = true;
                }
                else if (_tvgAlternatives.IsTvgTargets((string) args.parameterValue))
                {
                    Tvg40TS = true;
                }
                else if (_tvgAlternatives.IsTvgUser((string) args.parameterValue))
                {
                    TvgUser = true;
                }
                // Setting a TVG flag writes to _selectedTVG. Reverting afterwards makes the loaded
                // value count as unchanged, so it is not sent again. The same pattern follows in
                // the other handlers.
                _selectedTVG.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Decodes the loaded bottom line mask into the four flags. The flag setters run in order,
        /// so bits 2 and 4 together end as bottom hardness only. Example: a loaded 6 sets
        /// WhiteLineOn, then BottomHardness clears it, and SetBottomLine writes 4. A loaded 5 gives
        /// BottomLineOn and BottomHardness, and the mask stays 5.
        /// </summary>
        private void bottomLine_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                if (((int) args.parameterValue & 1) == 1) //BottomLine
                {
                    BottomLineOn = true;
                }
                if (((int) args.parameterValue & 2) == 2) //WhiteLine
                {
                    WhiteLineOn = true;
                }
                if (((int) args.parameterValue & 4) == 4) //RealBottom
                {
                    BottomHardness = true;
                }
                // No bottom line is shown when neither 2 nor 4 is set. Bit 1 is ignored here, so a
                // value of 1 shows both BottomLineOn and NoBottomLine.
                if (((int) args.parameterValue & (2 + 4)) == 0)
                {
                    NoBottomLine = true;
                }
                _bottomLine.RejectChanges();
                // The bottom line flag setters call SetBottomLine, which can enable Apply during
                // loading, so it is reset here.
                ApplyIsEnabled = false;
            }
            else
            {
                ApplyIsEnabled = true;
            }

        }

        /// <summary>
        /// The loaded value needs no handling here because the view binds to the proxy itself. Only
        /// a Changed event marks the dialog dirty.
        /// </summary>
        private void Ping2PingFilterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Changed)
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Unlike most handlers, this one updates the side scan and wiggle visibility both on load
        /// and on every later change. Nothing here sets EchogramTypeIsEnabled back to true, so once
        /// side scan locks the selector, it stays locked for the life of the form.
        /// </summary>
        private void EchogramTypeValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Changed)
            {
                ApplyIsEnabled = true; // Set dirty flag
            }
            else
            {
                _echogramType.RejectChanges();
            }

            // Echogram type handling runs for both load and change. Side scan with a known
            // transducer configuration makes the type read-only.
            if (EKText.SideScanString == (string)args.parameterValue)
            {
                SideScan = Visibility.Visible;
                // The lock applies only when the own-ship service exists and reports an available
                // transducer configuration.
                if (_ownShipManager != null && _ownShipManager.IsTransducerConfigurationAvailable())
                {
                    EchogramTypeIsEnabled = false;
                }
            }
            else
            {
                SideScan = Visibility.Collapsed;
            }

            if (EKText.WiggleString == (string)args.parameterValue)
            {
                Wiggle = Visibility.Visible;
            }
            else
            {
                Wiggle = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Every event, load included, goes through the UserTVG setter. The setter writes the value
        /// back truncated to one decimal place, for example 12.37 becomes 12.3.
        /// </summary>
        private void UserTVGValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Changed)
            {
                ApplyIsEnabled = true;
            }
            UserTVG = (double) args.parameterValue;
        }

        private void BottomTVGValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Changed)
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Runs for both load and change. Any value other than the interpolation string is shown as
        /// copy, and the setter then writes the copy string back. So on a Changed event, an unknown
        /// string is replaced by the copy string.
        /// </summary>
        private void EchogramExpansionValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            ExpInterpolation = ((string) args.parameterValue == EKText.InterpolationString); //Else : Copy
            if (args.changeType == ChangeType.Subscribed)
            {
                _echogramExpansion.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Same pattern as expansion: any value other than the peak string is shown as mean, and
        /// the mean string is written back.
        /// </summary>
        private void EchogramCompressionValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            CompressionPeak = ((string) args.parameterValue == EKText.PeakString); //Else : Mean
            if (args.changeType == ChangeType.Subscribed)
            {
                _echogramCompression.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// On load the checkbox only re-reads the proxy through TrawlLines. The proxy is not
        /// reverted here, unlike in the biomass handler.
        /// </summary>
        private void showTrawl_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("TrawlLines");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        private void showDepthMarker_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("DepthMarker");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// The biomass checkbox reads the proxy directly, so a notify is enough to show the loaded
        /// value.
        /// </summary>
        private void showBiomass_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {

            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("BiomassLine");
                _showBiomass.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Builds the fixed scale choices once, then shows the loaded scale as whole-number text.
        /// Example: a stored 1000.4 is shown as "1000", and the BiomassScale setter parses that
        /// back and writes 1000 into the proxy.
        /// </summary>
        private void BiomassScaleValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                if (_biomassScaleList == null)
                {
                    var scaleList = new List<string>();
                    // The list holds the six powers of ten from 10 to 1000000, formatted with the
                    // invariant culture so they parse back the same way in the setter.
                    scaleList.Add(10.ToString("F0", CultureInfo.InvariantCulture));
                    scaleList.Add(100.ToString("F0", CultureInfo.InvariantCulture));
                    scaleList.Add(1000.ToString("F0", CultureInfo.InvariantCulture));
                    scaleList.Add(10000.ToString("F0", CultureInfo.InvariantCulture));
                    scaleList.Add(100000.ToString("F0", CultureInfo.InvariantCulture));
                    scaleList.Add(1000000.ToString("F0", CultureInfo.InvariantCulture));
                    _biomassScaleList = scaleList;
                    Notify("BiomassScaleList");
                }
                _biomassScale.RejectChanges();
                // A stored scale below 0.001 is not shown, and the selection is left empty.
                if (_biomassScale.GetValue() < 0.001)
                {
                    return;
                }
                // Formatting with F0 rounds to whole numbers, so a loaded value that is not in the
                // list still shows as text.
                BiomassScale = _biomassScale.GetValue().ToString("F0", CultureInfo.InvariantCulture);
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// The OtherView checkbox reads the proxy directly, so on load it only needs a refresh.
        /// </summary>
        private void OtherViewValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("OtherView");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Both annotation checkboxes read bits of the same proxy, so both are notified.
        /// </summary>
        private void showAnnotation_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("AnnotationLines");
                Notify("AnnotationText");
                _showAnnotation.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Loads the allowed range from the server attributes before the value is shown. The
        /// Minimum and Maximum attributes must be boxed ints, because unboxing any other type
        /// throws InvalidCastException.
        /// </summary>
        private void rangeLineNumber_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                //Note that they may change before or after each other. Hence below
                RangeLineMinimum = (int) args.Attributes["Minimum"].Value;
                RangeLineMaximum = (int) args.Attributes["Maximum"].Value;
                Notify("RangeLineNumber");
                _rangeLineNumber.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// The checkbox reads the proxy directly. On load it is refreshed and the proxy is
        /// reverted.
        /// </summary>
        private void showRangeLines_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("ShowRangeLines");
                _showRangeLines.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Maps the loaded axis value onto the axis flags. An unknown value falls to the default
        /// branch and selects ping by view size. For the ping total value, AxisPing first writes
        /// the axis according to the current AxisViewSize, then AxisViewSize = false writes
        /// PING_TOTAL, so the final stored value is PING_TOTAL.
        /// </summary>
        private void horizontalAxis_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                var hAxis = (EKDefinitions.enumViewAxis) (int) args.parameterValue;
                switch (hAxis)
                {
                    case EKDefinitions.enumViewAxis.VAXIS_DISTANCE:
                        AxisDistance = true;
                        break;
                    case EKDefinitions.enumViewAxis.VAXIS_TIME:
                        AxisTime = true;
                        break;
                    case EKDefinitions.enumViewAxis.VAXIS_PING_TOTAL:
                        AxisPing = true;
                        AxisViewSize = false;
                        break;
                    case EKDefinitions.enumViewAxis.VAXIS_PING2:
                        AxisPing2 = true;
                        break;
                    case EKDefinitions.enumViewAxis.VAXIS_PING_VIEW_SIZE:
                    default:
                        AxisPing = true;
                        AxisViewSize = true;
                        break;
                }
                _horizontalAxis.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Loads the span and its bounds in the unit currently shown. The Minimum and Maximum
        /// attributes must be boxed doubles for the unboxing casts to succeed.
        /// </summary>
        private void distanceSpan_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                // The server span is scaled by 1852 only when DistanceUnit is 0. UpdateParameters
                // divides by 1852 under the same condition, so the two stay inverse. Example: 0.5
                // becomes 926.
                if (DistanceUnit == 0)
                {
                    DistanceMaximum = 1852*(double) args.Attributes["Maximum"].Value;
                    Distance = 1852*(_distanceSpan.GetValue());
                    DistanceMinimum = 1852*(double) args.Attributes["Minimum"].Value;
                }
                else
                {
                    // Yards
                    DistanceMinimum = (double) args.Attributes["Minimum"].Value;
                    Distance = (_distanceSpan.GetValue());
                    DistanceMaximum = (double) args.Attributes["Maximum"].Value;
                }
                _distanceSpan.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// The attributes must be boxed ints. Each is cast to int before the division, so the
        /// division is done in double. Example with the default TimeUnit of 1: a loaded 90 seconds
        /// shows as 1.5 minutes.
        /// </summary>
        private void TimeSpanValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                // For seconds, the Maximum and Minimum attributes are read crosswise. The other
                // units map them straight through, so changing one branch means checking the
                // converters as well.
                if (TimeUnit == 0) 
                {
                    // seconds
                    // Note that min and max seems to be the other way in the converters...
                    TimeMaximum = (int) args.Attributes["Minimum"].Value;
                    TimeMinimum = (int) args.Attributes["Maximum"].Value;
                    TimeInterval = _timeSpan.GetValue();
                }
                else if (TimeUnit == 2)
                {
                    // The server holds the span in seconds. Example: 7200 seconds is shown as 2
                    // hours and 120 seconds as 2 minutes. UpdateParameters reverses this,
                    // truncating to whole seconds.
                    TimeMinimum = (int) args.Attributes["Minimum"].Value/3600.0;
                    TimeInterval = _timeSpan.GetValue()/3600.0;
                    TimeMaximum = (int) args.Attributes["Maximum"].Value/3600.0;
                }
                else
                {
                    // minutes
                    TimeMinimum = (int) args.Attributes["Minimum"].Value/60.0;
                    TimeInterval = _timeSpan.GetValue()/60.0;
                    TimeMaximum = (int) args.Attributes["Maximum"].Value/60.0;
                }

                _timeSpan.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// PingSpan reads the proxy, so on load the binding only needs a refresh.
        /// </summary>
        private void pingSpan_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("PingSpan");
                _pingSpan.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Passes the loaded step through the SliderAdvanceSpeed setter so that the ratio text is
        /// filled. A loaded step outside -3 to 3 leaves the text unset.
        /// </summary>
        private void advanceSpeed_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                SliderAdvanceSpeed = _advanceSpeed.GetValue();
                Notify("SliderAdvanceSpeed");
                _advanceSpeed.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// All three tick flags are computed from the one proxy value, so all three are refreshed.
        /// </summary>
        private void TickStatusValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                Notify("NoTick");
                Notify("TimeTick");
                Notify("DistanceTick");
                _tickStatus.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Only bit 1 of the loaded value decides the side. Example: 3 gives alongship, and 2 gives
        /// athwartship. Apply is cleared afterwards, so loading leaves the dialog clean.
        /// </summary>
        private void SideScanSideOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                // Anything AND 0 is always 0, so this first sets athwartship every time. The
                // alongship test below then overrides it when bit 1 is set.
                if (((int)args.parameterValue & 0) == 0)
                {
                    SideScanSide = EKDefinitions.enumSideScanSide.sideScanSideAthwartship;
                }

                if (((int)args.parameterValue & 1) == 1)
                {
                    SideScanSide = EKDefinitions.enumSideScanSide.sideScanSideAlongship;
                }
                _sideScanSide.RejectChanges();
                ApplyIsEnabled = false;
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Maps the loaded label value onto one label flag. Any value other than distance, none or
        /// time, including the ping value that LabelAuto writes, selects LabelAuto.
        /// </summary>
        private void AxisLabelValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Subscribed)
            {
                var aLabel = (EKDefinitions.enumViewAxis) (int) args.parameterValue;
                switch (aLabel)
                {
                    case EKDefinitions.enumViewAxis.VAXIS_DISTANCE:
                        LabelDistance = true;
                        break;
                    case EKDefinitions.enumViewAxis.VAXIS_NONE:
                        LabelNone = true;
                        break;
                    case EKDefinitions.enumViewAxis.VAXIS_TIME:
                        LabelTime = true;
                        break;
                    default:
                        LabelAuto = true;
                        break;
                }
                _axisLabel.RejectChanges();
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        #endregion Subscribe to parameters

        #region Command handlers
        /// <summary>
        /// Sends changed values through the mode control. Echogram type, scatter type and side scan
        /// side go to the selected channel only, and everything else goes to all channels. Once the
        /// apply to all flag itself has changed, every proxy is sent. An exception stops the loop,
        /// is logged, and leaves ApplyIsEnabled as it was.
        /// </summary>
        public void applyToAll_Click()
        {
            try
            {
                // Converts the displayed spans to server units before the change check.
                UpdateParameters();
                foreach (IParameterProxy ip in _parameterSet.Parameters)
                {
                    // Once the apply to all flag itself has changed, every parameter in the set is
                    // sent, not only the edited ones.
                    if (ip.HasChanged() || _applyToAllIsActive.HasChanged())
                    {
                        var paramName = GetParameterName(ip);
                        // The mode control is looked up for each proxy. If it is missing, the
                        // else-if branch below runs instead.
                        var modeControl = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                        var iModeControl = modeControl?.Children.OfType<IModeControl>().FirstOrDefault();
                        if (iModeControl != null)
                        {
                            var paramValue = GetParameterValue(ip);
                            if (paramValue != null)
                            {
                                // The default of -1 is replaced by whichever call runs. It is only
                                // logged if it stays negative.
                                var call = -1;
                                // Echogram type, scatter type and side scan side go only to the
                                // selected channel. Every other parameter is applied to all
                                // channels.
                                if (ip.Path.Contains(EKText.EchogramTypeString) || ip.Path.Contains(EKText.ScatterTypeString) ||
                                    ip.Path.Contains(EKText.SideScanSideString))
                                {
                                    // Don't want EchoType to be applied during apply to all.
                                    call = iModeControl.SetToSelectedChannel(paramName, paramValue);
                                }
                                else
                                {
                                    // But want every other Echogram parameter to be applied to all
                                    call = iModeControl.SetWithApplyToAll(paramName, paramValue);
                                }
                                if (call < 0)
                                {
                                    MsgLog.LogDebugMessage(@"EchogramForm failed to set " + paramName + @" as apply to all");
                                }
                            }
                            // Reverted even if sending failed, so the dialog waits for the server
                            // value.
                            ip.RejectChanges();
                        }
                        else if (!ip.Path.Contains(channelId)) 
                        {
                            // Don't want any channel specific parameter to be sent to the mode controller.
                            // Those must be handled through accept changes.
                            ip.AcceptChanges();
                        }
                    }
                }
                // Cleared after the loop whether or not every send succeeded.
                ApplyIsEnabled = false;
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("EchogramForm: Exception in Apply to all. " + ex.Message);
            }
        }

        #endregion Command handlers

        #region Public Functions

        /// <summary>
        /// Example: for a path "A/B/TimeSpan", LastIndexOf gives 3, so the substring starts at 4
        /// and returns "TimeSpan". A path that ends in a slash gives an empty name.
        /// </summary>
        private static string GetParameterName(IParameterProxy p)
        {
            var name = p.Path;
            // Returns the text after the last slash. A path with no slash is returned whole.
            var split = name.LastIndexOf("/") + 1;
            return name.Substring(split, name.Length - split);
           
        }

        #endregion

        // Make sure it is a RadioButton during the init...
        internal void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The casts throw InvalidCastException if sender is not a RadioButton or its Content
            // is not a string. A null Content passes the cast.
            var content = (String)((RadioButton)sender).Content;
        }

        #region Exposed variables for the GUI

        /// <summary>
        /// The TVG flags behave like radio buttons. Setting one clears the others and writes the
        /// matching scatter type string. Clearing a flag writes nothing.
        /// </summary>
        public bool NoTvg
        {
            get { return _noTvg; }
            set
            {
                _noTvg = value;
                // The other flags are cleared by passing false, and a setter given false only
                // stores and notifies, so the clearing goes only one level deep.
                if (value)
                {
                    Tvg20 = false;
                    Tvg40Sp = false;
                    Tvg40TS = false;
                    Tvg40SpTS = false;
                    TvgUser = false;
                    // The holder is called with false here. The display string properties further
                    // down call the same methods with true.
                    _selectedTVG.SetValue(_tvgAlternatives.NoTVG(false));
                }
                Notify("NoTvg");
            }
        }

        public bool Tvg20
        {
            get { return _tvg20; }
            set
            {
                _tvg20 = value;
                if (value)
                {
                    NoTvg = false;
                    Tvg40Sp = false;
                    Tvg40TS = false;
                    Tvg40SpTS = false;
                    TvgUser = false;
                    _selectedTVG.SetValue(_tvgAlternatives.SchoolTVG(false));
                }
                Notify("Tvg20");
            }
        }

        public bool Tvg40Sp
        {
            get { return _tvg40Sp; }
            set
            {
                _tvg40Sp = value;
                if (value)
                {
                    NoTvg = false;
                    Tvg20 = false;
                    Tvg40TS = false;
                    Tvg40SpTS = false;
                    TvgUser = false;
                    _selectedTVG.SetValue(_tvgAlternatives.FishTVG(false));
                }
                Notify("Tvg40Sp");
            }
        }

        public bool Tvg40TS
        {
            get { return _tvg40TS; }
            set
            {
                _tvg40TS = value;
                if (value)
                {
                    NoTvg = false;
                    Tvg20 = false;
                    Tvg40Sp = false;
                    Tvg40SpTS = false;
                    TvgUser = false;
                    _selectedTVG.SetValue(_tvgAlternatives.Targets(false));
                }
                Notify("Tvg40TS");
            }
        }

        public bool Tvg40SpTS
        {
            get { return _tvg40SpTS; }
            set
            {
                _tvg40SpTS = value;
                if (value)
                {
                    NoTvg = false;
                    Tvg20 = false;
                    Tvg40Sp = false;
                    Tvg40TS = false;
                    TvgUser = false;
                    _selectedTVG.SetValue(_tvgAlternatives.TargetsSp(false));
                }
                Notify("Tvg40SpTS");
            }
        }

        public bool TvgUser
        {
            get { return _tvgUser; }
            set
            {
                _tvgUser = value;
                if (value)
                {
                    NoTvg = false;
                    Tvg20 = false;
                    Tvg40Sp = false;
                    Tvg40TS = false;
                    Tvg40SpTS = false;
                    // Unlike the other TVG flags, this one writes a fixed literal and not a value
                    // from the TVG holder.
                    _selectedTVG.SetValue("User");
                }
                Notify("TvgUser");
            }
        }

        /// <summary>
        /// Clears the white line and bottom hardness but leaves BottomLineOn as it is. Example:
        /// with BottomLineOn true, the mask becomes 1. Setting this to false writes nothing.
        /// </summary>
        public bool NoBottomLine
        {
            get { return _noBottomLine; }
            set
            {
                _noBottomLine = value;
                if (_noBottomLine)
                {
                    //Deselect other check box
                    WhiteLineOn = false;
                    BottomHardness = false;
                    SetBottomLine();
                }
                Notify("NoBottomLine");
            }
        }

        /// <summary>
        /// Unlike the other bottom flags, this setter rebuilds the mask on both true and false,
        /// because bit 1 is independent of the others.
        /// </summary>
        public bool BottomLineOn
        {
            get { return _bottomLineOn; }
            set
            {
                _bottomLineOn = value;
                SetBottomLine();
                Notify("BottomLineOn");
            }
        }

        /// <summary>
        /// Builds the bottom line bitmask: 1 for the bottom line, 2 for the white line, 4 for
        /// bottom hardness. Values 2 and 4 are never set together, because the white line wins.
        /// Example: bottom line plus white line gives 3.
        /// </summary>
        private void SetBottomLine()
        {
            var u = 0;
            if (BottomLineOn)
            {
                u = u + 1;
            }
            if (WhiteLineOn)
            {
                u = u + 2;
            }
            else if (BottomHardness)
            {
                u = u + 4;
            }
            _bottomLine.SetValue(u);
        }

        /// <summary>
        /// Setting this to false stores the flag but does not rebuild the mask, so bit 2 stays in
        /// _bottomLine until another setter calls SetBottomLine.
        /// </summary>
        public bool WhiteLineOn
        {
            get { return _whiteLineOn; }
            set
            {
                _whiteLineOn = value;
                if (_whiteLineOn)
                {
                    BottomHardness = false;
                    NoBottomLine = false;
                    SetBottomLine();
                }
                Notify("WhiteLineOn");
            }
        }

        /// <summary>
        /// Same pattern as the white line: true clears the conflicting flags and rebuilds the mask,
        /// while false only stores and notifies.
        /// </summary>
        public bool BottomHardness
        {
            get { return _bottomHardnessOn; }
            set
            {
                _bottomHardnessOn = value;
                if (_bottomHardnessOn)
                {
                    WhiteLineOn = false;
                    NoBottomLine = false;
                    SetBottomLine();
                }
                Notify("BottomHardness");
            }
        }

        /// <summary>
        /// Reads and writes the proxy directly, so the checkbox always shows the proxy's current
        /// value.
        /// </summary>
        public bool TrawlLines
        {
            get { return _showTrawl.GetValue(); }
            set
            {
                _showTrawl.SetValue(value);
                Notify("TrawlLines");
            }
        }

        public bool BiomassLine
        {
            get { return _showBiomass.GetValue(); }
            set
            {
                _showBiomass.SetValue(value);
                Notify("BiomassLine");
            }
        }

        public List<string> BiomassScaleList
        {
            get { return _biomassScaleList; }
        }

        /// <summary>
        /// A null value makes double.Parse throw ArgumentNullException, which is caught and logged
        /// like any other parse failure.
        /// </summary>
        public string BiomassScale
        {
            get { return _biomassScaleStr; }

            set
            {
                if (value != _biomassScaleStr)
                {
                    try
                    {
                        // Invalid text is logged and ignored. The previous string stays, but
                        // Notify still refreshes the binding.
                        var biomass = double.Parse(value, CultureInfo.InvariantCulture);
                        _biomassScale.SetValue(biomass);
                        _biomassScaleStr = value;
                    }
                    catch (Exception ex)
                    {
                        MsgLog.LogDebugMessage(ex.Message);
                    }
                    Notify("BiomassScale");
                }
            }
        }

        public bool OtherView
        {
            get { return _otherView.GetValue(); }
            set
            {
                _otherView.SetValue(value);
                Notify("OtherView");
            }
        }

        public bool DepthMarker
        {
            get { return _showDepthMarker.GetValue(); }
            set
            {
                _showDepthMarker.SetValue(value);
                Notify("DepthMarker");
            }
        }

        public bool ShowRangeLines
        {
            get { return _showRangeLines.GetValue(); }
            set
            {
                _showRangeLines.SetValue(value);
                Notify("ShowRangeLines");
            }
        }

        /// <summary>
        /// Reads and writes the proxy. Its slider bounds come from RangeLineMinimum and
        /// RangeLineMaximum.
        /// </summary>
        public int RangeLineNumber
        {
            get { return _rangeLineNumber.GetValue(); }
            set
            {
                _rangeLineNumber.SetValue(value);
                Notify("RangeLineNumber");
            }
        }

        public double RangeLineMaximum
        {
            get { return _rangeLineMaximum; }
            set
            {
                _rangeLineMaximum = value;
                Notify("RangeLineMaximum");
            }
        }

        public double RangeLineMinimum
        {
            get { return _rangeLineMinimum; }
            set
            {
                _rangeLineMinimum = value;
                Notify("RangeLineMinimum");
            }
        }

        public bool AnnotationText
        {
            // Bit 1 is the annotation text and bit 2 is the annotation lines. Each setter keeps
            // the other bit. Example: with value 3, clearing the text leaves 2.
            get { return ((_showAnnotation.GetValue()&1) == 1); }
            set
            {
                if (value)
                {
                    _showAnnotation.SetValue(1 + (_showAnnotation.GetValue()&2));
                }
                else
                {
                    _showAnnotation.SetValue(_showAnnotation.GetValue()&2);
                }
                Notify("AnnotationText");
            }
        }

        /// <summary>
        /// Example: with value 1, setting the lines to true writes 2 + 1 = 3. Clearing them from 3
        /// writes 1.
        /// </summary>
        public bool AnnotationLines
        {
            get { return ((_showAnnotation.GetValue()&2) == 2); }
            set
            {
                if (value)
                {
                    _showAnnotation.SetValue(2 + (_showAnnotation.GetValue()&1));
                }
                else
                {
                    _showAnnotation.SetValue(_showAnnotation.GetValue()&1);
                }
                Notify("AnnotationLines");
            }
        }

        public WpfStringParameter Ping2pingSelection
        {
            get { return _ping2PingFilter; }
        }

        public WpfStringParameter EchogramType
        {
            get { return _echogramType; }
        }

        /// <summary>
        /// The cast truncates toward zero, so 12.37 becomes 12.3 and -0.05 becomes 0.
        /// </summary>
        public double UserTVG
        {
            get { return _userTVG.GetValue(); }
	        set
            {
                //It's a dial. Need fast update of text
                _userTVG.SetValue((int) (value*10)/10.0);
                Notify("UserTVG");
            }
        }

        public double UserTvgMaximum
        {
            get { return _userTvgMaximum; }
            set
            {
                _userTvgMaximum = value;
                Notify("UserTvgMaximum");
            }
        }

        public double UserTvgMinimum
        {
            get { return _userTvgMinimum; }
            set
            {
                _userTvgMinimum = value;
                Notify("UserTvgMinimum");
            }
        }

        public WpfStringParameter BottomTvgSelection
        {
            get { return _bottomTVG; }
        }

        /// <summary>
        /// Writes the expansion string on both true and false, so the proxy always holds one of the
        /// two strings.
        /// </summary>
        public bool ExpInterpolation
        {
            get { return _expInterpolation; }
            set
            {
                _expInterpolation = value;
                if (value)
                {
                    _echogramExpansion.SetValue(EKText.InterpolationString);
                }
                else
                {
                    _echogramExpansion.SetValue(EKText.CopyString);
                }
                Notify("ExpInterpolation");
            }
        }

        /// <summary>
        /// Writes the compression string on both true and false, so the proxy always holds one of
        /// the two strings.
        /// </summary>
        public bool CompressionPeak
        {
            get { return _compressionPeak; }
            set
            {
                _compressionPeak = value;
                if (value)
                {
                    _echogramCompression.SetValue(EKText.PeakString);
                }
                else
                {
                    _echogramCompression.SetValue(EKText.MeanString);
                }
                Notify("CompressionPeak");
            }
        }

        /// <summary>
        /// The axis flags form a radio group. Only setting a flag to true writes the axis value,
        /// and false only stores and notifies.
        /// </summary>
        public bool AxisTime
        {
            get { return _axisTime; }

            set
            {
                _axisTime = value;
                if (value)
                {
                    AxisPing = false;
                    AxisDistance = false;
                    AxisPing2 = false;
                    _horizontalAxis.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_TIME);
                }
                Notify("AxisTime");
            }
        }

        public bool AxisPing
        {
            get { return _axisPing; }

            set
            {
                _axisPing = value;
                if (value)
                {
                    AxisTime = false;
                    AxisDistance = false;
                    AxisPing2 = false;
                    // The ping axis sends either the view size or the total ping count, depending
                    // on AxisViewSize.
                    if (AxisViewSize)
                    {
                        _horizontalAxis.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_PING_VIEW_SIZE);
                    }
                    else
                    {
                        _horizontalAxis.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_PING_TOTAL);
                    }
                }
                // PingSpanEnabled depends on AxisPing, so its binding is refreshed as well.
                Notify("AxisPing");
                Notify("PingSpanEnabled");
            }
        }

        /// <summary>
        /// Selecting distance clears the other axis flags and writes the distance axis value.
        /// </summary>
        public bool AxisDistance
        {
            get { return _axisDistance; }
            set
            {
                _axisDistance = value;
                if (value)
                {
                    AxisTime = false;
                    AxisPing = false;
                    AxisPing2 = false;
                    _horizontalAxis.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_DISTANCE);
                }
                Notify("AxisDistance");
            }
        }

        /// <summary>
        /// Selecting this ping axis clears the other three flags. AxisViewSize is left unchanged.
        /// </summary>
        public bool AxisPing2
        {
            get { return _axisPing2; }
            set
            {
                _axisPing2 = value;
                if (value)
                {
                    AxisTime = false;
                    AxisPing = false;
                    AxisDistance = false;
                    _horizontalAxis.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_PING2);
                }
                Notify("AxisPing2");
            }
        }

        /// <summary>
        /// Setting this writes the horizontal axis even when the ping axis is not selected.
        /// </summary>
        public bool AxisViewSize
        {
            get { return _axisViewSize; }
            set
            {
                _axisViewSize = value;
                if (value)
                {
                    _horizontalAxis.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_PING_VIEW_SIZE);
                }
                else
                {
                    _horizontalAxis.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_PING_TOTAL);
                }
                Notify("AxisViewSize");
                // PingSpanEnabled depends on this flag too, so both notifications are needed.
                Notify("PingSpanEnabled");
            }
        }

        /// <summary>
        /// Every assignment marks the dialog dirty, including the one made by the unit conversion
        /// in DistanceUnit and the one made while distanceSpan_ValueChangeEvent loads the value.
        /// </summary>
        public double Distance
        {
            get { return distance; }
            set
            {
                distance = value;
                ApplyIsEnabled = true; // Set dirty flag
                Notify("Distance");
            }
        }

        /// <summary>
        /// Only stores and notifies. The value is not checked against DistanceMinimum or Distance.
        /// </summary>
        public double DistanceMaximum
        {
            get { return distanceMaximum; }
            set
            {
                distanceMaximum = value;
                Notify("DistanceMaximum");
            }
        }

        public double DistanceMinimum
        {
            get { return distanceMinimum; }
            set
            {
                distanceMinimum = value;
                Notify("DistanceMinimum");
            }
        }

        public int DistanceUnit
        {
            get { return distanceUnit; }
            // Converting in place keeps the value the user sees in step with the new unit.
            // Example: 0.5 NM becomes 926 yards, and 1852 yards becomes 1 NM. The stored unit
            // changes last, because the Distance setter and UpdateParameters read it.
            set
            {
                if (distanceUnit == value)
                {
                    return;
                }
                // The branch for value 1 divides by 1852 and the other branch multiplies. The
                // field comment says 0 is NM and 1 is yards, so the factor runs the opposite way
                // to that labelling. Keep this code and distanceSpan_ValueChangeEvent consistent
                // with each other if either is changed.
                if (value == 1) // Now in Yards but set to NM
                {
                    DistanceDecimalPlaces = 1;
                    DistanceMinimum = DistanceMinimum/1852.0;
                    Distance = Distance/1852.0;
                    DistanceMaximum = DistanceMaximum/1852.0;
                }
                else
                {
                    DistanceDecimalPlaces = 0;
                    DistanceMaximum = DistanceMaximum*1852.0;
                    Distance = Distance*1852.0;
                    DistanceMinimum = DistanceMinimum*1852.0;
                }
                distanceUnit = value;
            }
        }

        /// <summary>
        /// Set to 1 or 0 by the DistanceUnit setter.
        /// </summary>
        public int DistanceDecimalPlaces
        {
            get { return distanceDecimalPlaces; }
            set
            {
                distanceDecimalPlaces = value;
                Notify("DistanceDecimalPlaces");
            }
        }

        /// <summary>
        /// Like Distance, every assignment marks the dialog dirty, including those made while
        /// loading and while converting units.
        /// </summary>
        public double TimeInterval
        {
            get { return timeInterval; }
            set
            {
                timeInterval = value;
                ApplyIsEnabled = true; // Set dirty flag
                Notify("TimeInterval");
            }
        }

        /// <summary>
        /// One decimal place for hours and none for seconds or minutes, as set by TimeUnit.
        /// </summary>
        public int TimeDecimalPlaces
        {
            get { return timeDecimalPlaces; }
            set
            {
                timeDecimalPlaces = value;
                Notify("TimeDecimalPlaces");
            }
        }

        /// <summary>
        /// Only stores and notifies. Loading and unit conversion assign these bounds in varying
        /// order, so neither setter checks the other.
        /// </summary>
        public double TimeMaximum
        {
            get { return timeMaximum; }
            set
            {
                timeMaximum = value;
                Notify("TimeMaximum");
            }
        }

        public double TimeMinimum
        {
            get { return timeMinimum; }
            set
            {
                timeMinimum = value;
                Notify("TimeMinimum");
            }
        }

        // 0 = seconds, 1 = minutes, 2 = hours
        public int TimeUnit
        {
            get { return timeUnit; }
            // Every pair of units is handled, and the factor is 60 or 3600. Example: 5 minutes
            // becomes 300 seconds, or 0.0833 hours shown with one decimal place. The if blocks
            // test the old timeUnit, which is assigned only at the end, so at most one block runs.
            set
            {
                if (value == timeUnit)
                    return;
                if (timeUnit == 1) // MINUTES
                {
                    if (value == 2) // to HOURS
                    {
                        TimeDecimalPlaces = 1;
                        TimeMinimum = TimeMinimum/60.0;
                        TimeInterval = TimeInterval/60.0;
                        TimeMaximum = TimeMaximum/60.0;
                    }
                    else if (value == 0) //to SECONDS
                    {
                        TimeDecimalPlaces = 0;
                        TimeMaximum = TimeMaximum*60.0;
                        TimeInterval = TimeInterval*60.0;
                        TimeMinimum = TimeMinimum*60.0;
                    }
                }
                if (timeUnit == 2) // HOURS
                {
                    if (value == 1) // to MINUTES
                    {
                        TimeDecimalPlaces = 0;
                        TimeMaximum = TimeMaximum*60.0;
                        TimeInterval = TimeInterval*60.0;
                        TimeMinimum = TimeMinimum*60.0;
                    }
                    else if (value == 0) // to SECONDS
                    {
                        TimeDecimalPlaces = 0;
                        TimeMaximum = TimeMaximum*3600.0;
                        TimeInterval = TimeInterval*3600.0;
                        TimeMinimum = TimeMinimum*3600.0;
                    }
                }
                if (timeUnit == 0) // SECONDS
                {
                    if (value == 1) // to MINUTES
                    {
                        TimeDecimalPlaces = 0;
                        TimeMinimum = TimeMinimum/60.0;
                        TimeInterval = TimeInterval/60.0;
                        TimeMaximum = TimeMaximum/60.0;
                    }
                    else if (value == 2) // to HOURS
                    {
                        TimeDecimalPlaces = 1;
                        TimeMinimum = TimeMinimum/3600.0;
                        TimeInterval = TimeInterval/3600.0;
                        TimeMaximum = TimeMaximum/3600.0;
                    }
                }

                timeUnit = value;
            }
        }

        /// <summary>
        /// An equal value returns early, so assigning the current value neither writes the proxy
        /// nor notifies.
        /// </summary>
        public int PingSpan
        {
            get { return _pingSpan.GetValue(); }
            set
            {
                if (value == _pingSpan.GetValue())
                {
                    return;
                }

                _pingSpan.SetValue(value);
                Notify("PingSpan");
            }
        }

        public double SliderAdvanceSpeed
        {
            get { return _advanceSpeed.GetValue(); }
            set
            {
                // Maps slider positions from -3 to 3 to speeds from 1/8 to 8, with a tolerance of
                // 0.1. Any value outside these steps is ignored, leaving the current speed and
                // figure unchanged.
                if (Math.Abs(value) < 0.1) // 1 to 1
                {
                    _advanceSpeed.SetValue(0);
                    SliderAdvanceFigure = "1";
                    return;
                }
                if (Math.Abs(value - 1) < 0.1) // 2 to 1
                {
                    _advanceSpeed.SetValue(1);
                    SliderAdvanceFigure = "2";
                    return;
                }
                if (Math.Abs(value - 2) < 0.1) // 4 to 1
                {
                    _advanceSpeed.SetValue(2);
                    SliderAdvanceFigure = "4";
                    return;
                }
                if (Math.Abs(value - 3) < 0.1) // 8 to 1
                {
                    _advanceSpeed.SetValue(3);
                    SliderAdvanceFigure = "8";
                    return;
                }
                if (Math.Abs(value - (-1)) < 0.1) // 1 to 2
                {
                    _advanceSpeed.SetValue(-1);
                    SliderAdvanceFigure = "1/2";
                    return;
                }
                if (Math.Abs(value - (-2)) < 0.1) // 1 to 4
                {
                    _advanceSpeed.SetValue(-2);
                    SliderAdvanceFigure = "1/4";
                    return;
                }
                if (Math.Abs(value - (-3)) < 0.1) // 1 to 8
                {
                    _advanceSpeed.SetValue(-3);
                    SliderAdvanceFigure = "1/8";
                    return;
                }
            }
        }

        /// <summary>
        /// Shown next to the advance slider. It is only assigned by SliderAdvanceSpeed.
        /// </summary>
        public string SliderAdvanceFigure
        {
            get { return sliderAdvanceFigure; }
            set
            {
                sliderAdvanceFigure = value;
                Notify("SliderAdvanceFigure");
            }
        }

        public bool PingSpanEnabled
        {
            // The ping span can be edited only for the total ping count axis.
            get { return AxisPing && !AxisViewSize; }
        }

        /// <summary>
        /// The label flags form a radio group like the axis flags. Only setting one to true writes
        /// _axisLabel.
        /// </summary>
        public bool LabelNone
        {
            get { return labelNone; }
            set
            {
                labelNone = value;
                if (value)
                {
                    LabelTime = false;
                    LabelDistance = false;
                    LabelAuto = false;
                    _axisLabel.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_NONE);
                }
                Notify("LabelNone");
            }
        }

        public bool LabelTime
        {
            get { return labelTime; }
            set
            {
                labelTime = value;
                if (value)
                {
                    LabelNone = false;
                    LabelDistance = false;
                    LabelAuto = false;
                    _axisLabel.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_TIME);
                }
                Notify("LabelTime");
            }
        }

        public bool LabelDistance
        {
            get { return labelDistance; }
            set
            {
                labelDistance = value;
                if (value)
                {
                    LabelNone = false;
                    LabelTime = false;
                    LabelAuto = false;
                    _axisLabel.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_DISTANCE);
                }
                Notify("LabelDistance");
            }
        }

        public bool LabelAuto
        {
            get { return labelAuto; }
            set
            {
                labelAuto = value;
                if (value)
                {
                    LabelNone = false;
                    LabelTime = false;
                    LabelDistance = false;
                    // The auto label is stored as the ping axis value, which
                    // AxisLabelValueChangeEvent maps back to LabelAuto through its default branch.
                    _axisLabel.SetValue((int) EKDefinitions.enumViewAxis.VAXIS_PING);
                }
                Notify("LabelAuto");
            }
        }

        /// <summary>
        /// Tick status is a single value: 0 for none, 1 for time, 2 for distance.
        /// </summary>
        public bool NoTick
        {
            // Example: a stored 3 makes all three getters return false.
            get { return _tickStatus.GetValue() == 0; }
            set
            {
                // Clearing a tick flag writes nothing, so the stored value changes only when
                // another flag is set to true.
                if (value)
                {
                    _tickStatus.SetValue(0);
                    TimeTick = false;
                    DistanceTick = false;
                }
                Notify("NoTick");
            }
        }

        public bool TimeTick
        {
            get { return 1 == _tickStatus.GetValue(); }
            set
            {
                if (value)
                {
                    _tickStatus.SetValue(1);
                    NoTick = false;
                    DistanceTick = false;
                }
                Notify("TimeTick");
            }
        }

        public bool DistanceTick
        {
            get { return 2 == _tickStatus.GetValue(); }
            set
            {
                if (value)
                {
                    _tickStatus.SetValue(2);
                    NoTick = false;
                    TimeTick = false;
                }
                Notify("DistanceTick");
            }
        }

        /// <summary>
        /// These three flags are refreshed by VerifyOptionState and start as available.
        /// </summary>
        public bool BottomHardnessOptionAvailable
        {
            get { return _bottomHardnessOptionAvailable; }
            set
            {
                _bottomHardnessOptionAvailable = value;
                Notify("BottomHardnessOptionAvailable");
            }
        }

        public bool BiomassOptionAvailable
        {
            get { return _biomassOptionAvailable; }
            set
            {
                _biomassOptionAvailable = value;
                Notify("BiomassOptionAvailable");
            }
        }

        public bool FishingGearOptionAvailable
        {
            get { return _fishingGearOptionAvailable; }
            set
            {
                _fishingGearOptionAvailable = value;
                Notify("FishingGearOptionAvailable");
            }
        }

        /// <summary>
        /// Display texts for the TVG radio buttons, produced by the holder with true. They depend
        /// on the market segment and language manager set in AcquireServices.
        /// </summary>
        public string NoTVG
        {
            get { return _tvgAlternatives.NoTVG(true); }
        }

        public string SchoolTVG
        {
            get { return _tvgAlternatives.SchoolTVG(true); }
        }

        public string FishTVG
        {
            get { return _tvgAlternatives.FishTVG(true); }
        }

        public string Targets
        {
            get { return _tvgAlternatives.Targets(true); }
        }

        public string TargetsSp
        {
            get { return _tvgAlternatives.TargetsSp(true); }
        }

        /// <summary>
        /// Computed from the segment flags and has no setter. AcquireServices raises Notify for it
        /// after the flags are set.
        /// </summary>
        public Visibility Scientific
        {
            get
            {
                if (!_scientific)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Visible only when the segment is neither scientific nor hydrography.
        /// </summary>
        public Visibility Fishery
        {
            get
            {
                if (_scientific || _hydrography)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility NonHydrography
        {
            get
            {
                if (_hydrography)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The values match WPF GridLength text, where "*" is star sizing. Hydrography gets a
        /// height of zero.
        /// </summary>
        public string DistanceHeight
        {
            get
            {
                if (_hydrography)
                {
                    return "0";
                }
                return "*";
            }
        }

        public Visibility SideScan
        {
            get { return _sideScan; }
            set
            {
                _sideScan = value;
                Notify("SideScan");
            }
        }

        /// <summary>
        /// The int proxy value is cast straight to the enum. A failure in the setter is logged, and
        /// Notify is then skipped.
        /// </summary>
        public EKDefinitions.enumSideScanSide SideScanSide
        {
            get { return (EKDefinitions.enumSideScanSide) _sideScanSide.GetValue(); }

            set
            {
                try
                {
                    _sideScanSide.SetValue((int) value);
                    Notify("SideScanSide");
                }
                catch (Exception ex)
                {
                    MsgLog.LogDebugMessage("EchogramForm:Exception in SideScanSide " + ex.Message);
                }
            }
        }

        public Visibility VisibleRangeOther
        {
            get { return _visibleRangeOther; }
            set
            {
                _visibleRangeOther = value;
                Notify("VisibleRangeOther");
            }
        }

        public Visibility HideInEK80
        {
            get { return _hideInEK80; }
            set
            {
                _hideInEK80 = value;
                Notify("HideInEK80");
            }
        }

        public Visibility ApplyToAllIsVisible
        {
            get { return _applyToAllIsVisible; }
            set 
            { 
                _applyToAllIsVisible = value; 
                Notify("ApplyToAllIsVisible");
            }
        }

        /// <summary>
        /// ApplyToAllIsVisible is recomputed on every assignment, even when the index does not
        /// change.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    Notify("SelectedTabIndex");
                }
                // The apply to all control is hidden on the second tab, at index 1.
                ApplyToAllIsVisible = _selectedIndex == 1 ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// Set by EchogramTypeValueChangeEvent when the type is or is not the wiggle string.
        /// </summary>
        public Visibility Wiggle
        {
            get { return _wiggle; }
            set
            {
                _wiggle = value;
                Notify("Wiggle");
            }
        }

        /// <summary>
        /// Reads and writes the shared proxy. A change from the server raises Notify in
        /// ApplyToAllIsActiveOnValueChangeEvent.
        /// </summary>
        public bool ApplyToAllIsActive
        {
            get { return _applyToAllIsActive.GetValue(); }
            set
            {
                _applyToAllIsActive.SetValue(value);
                Notify("ApplyToAllIsActive");
            }
        }

        /// <summary>
        /// Writes the visibility field directly, bypassing the EchogramTypeValueVisibility setter,
        /// and then notifies both bindings.
        /// </summary>
        public bool EchogramTypeIsEnabled
        {
            get { return _echogramTypeIsEnabled; }
            set
            {
                _echogramTypeIsEnabled = value;
                _echogramTypeValueVisibility = _echogramTypeIsEnabled ? Visibility.Collapsed : Visibility.Visible;
                Notify("EchogramTypeIsEnabled");
                Notify("EchogramTypeValueVisibility");
            }
        }

        public string EchogramTypeValue
        {
            get
            {
                // The getter reads the parameter, so the value stored by the setter is never
                // returned.
                return _echogramType.Value;
            }
            set
            {
                _echogramTypeValue = value;
                Notify("EchogramTypeValue");
            }
        }


        public Visibility EchogramTypeValueVisibility
        {
            get { return _echogramTypeValueVisibility; }
            set
            {
                // The incoming value is ignored. Visibility always follows EchogramTypeIsEnabled.
                _echogramTypeValueVisibility = _echogramTypeIsEnabled ? Visibility.Collapsed : Visibility.Visible;
                Notify("EchogramTypeValueVisibility");
            }
        }


        #endregion Exposed variables for the GUI

        /// <summary>
        /// Set from parameters[1] in AcquireServices. It is used in per-view paths and in the
        /// channel checks in AcceptChanges and applyToAll_Click.
        /// </summary>
        private string channelId { get; set; }
        /// <summary>
        /// Set from parameters[2] in AcquireServices and used only to build the per-view parameter
        /// paths.
        /// </summary>
        private string viewName { get; set; }


        #region EventHandlers

        /// <summary>
        /// Raised only when the wiggle view model reference changes, which in the shown code
        /// happens in AcquireServices.
        /// </summary>
        public event EventHandler WiggleDisplayOptionsChanged;

        protected virtual void OnWiggleDisplayOptionsChanged()
        {
            WiggleDisplayOptionsChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion EventHandlers

        #region BindedViewModels

        /// <summary>
        /// The setter raises WiggleDisplayOptionsChanged only when the reference actually changes,
        /// so assigning the same instance again is silent.
        /// </summary>
        internal FormControlViewModel WiggleDisplayOptionsViewModel
        {
            get
            {
                return _wiggleDisplayOptionsViewModel;
            }
            private set
            {
                if (_wiggleDisplayOptionsViewModel != value)
                {
                    _wiggleDisplayOptionsViewModel = value;
                    OnWiggleDisplayOptionsChanged();
                }
            }
        }

        #endregion BindedViewModels
    }
}
