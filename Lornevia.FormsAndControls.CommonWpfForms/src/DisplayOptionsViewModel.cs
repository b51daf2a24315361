/*
 * Backs the display options dialog by reading and writing user parameters through proxies: icon
 * menus, UTC time, menu side, the top-bar values list, the echogram tooltip flags and sonar
 * coverage. It also edits the track-line history length and the chart feature selection, which
 * other services hold. AcquireServices gets the navigation, language, window and options services,
 * fills the values list and hides or shows tabs from launch info, and InitializeParameters
 * registers the proxies and subscribes the set. Some edits go straight into the proxies, while
 * others wait in fields until AcceptChanges writes them out. ReleaseServices undoes both
 * subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.TopsideApiInterfaces.OwnShip;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// Business logic class for Display Options dialog.
    /// </summary>
    [Export(typeof(IViewModel))]
    [ExportViewModel("DisplayOptionsViewModel")]
    public class DisplayOptionsViewModel : FormViewModel, IPartImportsSatisfiedNotification
    {
        
        #region Immediate Parameters

        /// <summary>
        /// InitializeParameters binds each proxy to a parameter path and adds it to ParameterSet,
        /// after which the public properties read and write through them.
        /// </summary>
        private readonly BoolParameterProxy _useIconParameter = new BoolParameterProxy();
        private readonly BoolParameterProxy _useUtcParameter = new BoolParameterProxy();
        private readonly BoolParameterProxy _menuRightParameter = new BoolParameterProxy();
        private readonly StringParameterProxy _valueListParameter = new StringParameterProxy();
        /// <summary>
        /// One integer holds every echogram tooltip choice as a bit field, and each Tooltip*
        /// property reads or flips a single TooltipFlags bit in it.
        /// </summary>
        private readonly IntParameterProxy _echogramTooltipParameter = new IntParameterProxy();
        /// <summary>
        /// Added to ParameterSet only when a workspace data model service exists, as
        /// InitializeParameters decides.
        /// </summary>
        private BoolParameterProxy _showSonarTxCoverageParameter = new BoolParameterProxy();
        #endregion

        /// <summary>
        /// Development time constructor.
        /// </summary>
        public DisplayOptionsViewModel()
        {
            HelpId = "DisplayOptions";
        }

        #region Private members

        /// <summary>
        /// Both tooltip feature groups start collapsed, and launch info in AcquireServices can make
        /// either one Visible.
        /// </summary>
        private Visibility _wbtFeaturesTooltipVisibility = Visibility.Collapsed;
        private Visibility _sonarFeaturesTooltipVisibility = Visibility.Collapsed;
        private IWindowManager _windowManager;
        private ObservableCollection<ValueItem> _valuesList = new ObservableCollection<ValueItem>();
        /// <summary>
        /// The 60 minutes only last until AcquireServices replaces them with the navigation
        /// service's visible track-line length.
        /// </summary>
        private int _historyLength = 60;
        private System.Collections.Generic.Dictionary<string, IValueItem> _registeredItems; // collection of all possible values on the top bar
        /// <summary>
        /// The four tab visibility fields default to Visibility.Visible, the zero value of the
        /// enum, so each tab shows unless AcquireServices collapses it.
        /// </summary>
        private Visibility _tooltipTabVisibility;
        private Visibility _chartTabVisibility;
        private Visibility _ownshipTabVisibility;
        private Visibility _sonarCoverageTabVisibility;
        /// <summary>
        /// Readonly, so bindings to SelectableFeatures always see this same collection, and
        /// OnImportsSatisfied fills it.
        /// </summary>
        private readonly ObservableCollection<SelectableFeature> _selectableFeatures = new ObservableCollection<SelectableFeature>();
      
        /// <summary>
        /// AcceptChanges rewrites the values list parameter only while this is true.
        /// </summary>
        private bool _valuesListChanged;
        /// <summary>
        /// Created on first use by ClearTrackLine.
        /// </summary>
        private RelayCommand _clearTrackLine;
        private ILanguageManager _languageManager;
        private INavigationAndMotion _nav; // the navigation and motion data component
        

        #endregion


        #region Public Members

        /// <summary>
        /// Replacing the whole collection raises a change so bindings pick up the new instance,
        /// while FillValuesList adds into the existing one instead.
        /// </summary>
        public ObservableCollection<ValueItem> ValuesList
        {
            get { return _valuesList; }
            set
            {
                _valuesList = value;
                Notify("ValuesList");
            }
        }

        /// <summary>
        /// Setting this, even to false, enables Apply, and it raises no property change of its own.
        /// </summary>
        public bool ValuesListChanged
        {
            get { return _valuesListChanged; }
            set
            {
                _valuesListChanged = value;
                ApplyIsEnabled = true;
            }
        }
    
        /// <summary>
        /// The number of minutes of navigation data to use when creating the position track line.
        /// </summary>
        public int HistoryLength
        {
            get { return _historyLength; }
            set
            {
                // The length is only held here; AcceptChanges writes it to the navigation service
                // later, and only if it differs. Any set enables Apply, even one to the same
                // value.
                _historyLength = value;
                ApplyIsEnabled = true;
                OnHistoryLengthChanged();
            }
        }

        private void OnHistoryLengthChanged()
        {
            Notify("HistoryLength");
        }

        public RelayCommand ClearTrackLine
        {
            get
            {
                // Built once and cached, so every binding gets the same command instance. Clearing
                // acts on the navigation service at once and does not wait for the dialog to be
                // accepted.
                return _clearTrackLine ?? (_clearTrackLine = new RelayCommand(delegate
                                                                              {
                                                                                  HandleClearTrackLineCommand();
                                                                              }));
            }
        }

        private void HandleClearTrackLineCommand()
        {
            // _nav is only set once AcquireServices has run.
            _nav.ClearNavigationDataHistory();
        }

        /// <summary>
        /// A parameter value for showing sonar transmission wedge.
        /// </summary>
        public bool ShowSonarTxCoverage
        {
            // A null proxy reads as true, so the option shows as on when no parameter backs it.
            get { return (_showSonarTxCoverageParameter == null) || _showSonarTxCoverageParameter.GetValue(); }
            set
            {
                SetBoolValue(value, _showSonarTxCoverageParameter, "ShowSonarTxCoverage");
            }
        }
        /// <summary>
        /// A parameter value for UTC-flag.
        /// </summary>
        public bool UseUTC
        {
            get { return (_useUtcParameter == null) || _useUtcParameter.GetValue(); }
            set
            {
                SetBoolValue(value, _useUtcParameter, "UseUTC");
            }
        }

        /// <summary>
        /// A parameter value for displaying tool icons instead of text.
        /// </summary>
        public bool UseIcon
        {
            get { return (_useIconParameter == null) || _useIconParameter.GetValue(); }
            set
            {
                SetBoolValue(value, _useIconParameter, "UseIcon");
            }
        }

        /// <summary>
        /// Writes the proxy, then takes ApplyIsEnabled from ParameterSet.HasChanges(). Apply
        /// therefore follows what the set reports as pending instead of staying on after any edit.
        /// </summary>
        private void SetBoolValue(bool boolValue, BoolParameterProxy boolParameter, string notifyText)
        {
            if (boolParameter != null)
            {
                boolParameter.SetValue(boolValue);
                if (ParameterSet != null)
                {
                    ApplyIsEnabled = ParameterSet.HasChanges();
                }
            }
            // Raised even when the proxy is null, so the view rereads a getter that then reports
            // true.
            Notify(notifyText);
        }

        /// <summary>
        /// A parameter value for right menu side In Echogram.
        /// </summary>
        public bool MenuRight
        {
            get { return (_menuRightParameter == null) || _menuRightParameter.GetValue(); }
            set
            {

                SetBoolValue(value, _menuRightParameter, "MenuRight");
            }
        }

        public Visibility ShowTooltipTab
        {
            get { return _tooltipTabVisibility; }
            set
            {
                _tooltipTabVisibility = value;
                Notify("ShowTooltipTab");
            }
        }

        public Visibility ShowChartTab
        {
            get { return _chartTabVisibility; }
            set
            {
                _chartTabVisibility = value;
                Notify("ShowChartTab");
            }
        }

        public Visibility ShowOwnshipTab
        {
            get { return _ownshipTabVisibility; }
            set
            {
                _ownshipTabVisibility = value;
                Notify("ShowOwnshipTab");
            }
        }

        public Visibility ShowSonarCoverageTab
        {
            get { return _sonarCoverageTabVisibility; }
            set
            {
                _sonarCoverageTabVisibility = value;
                Notify("ShowSonarCoverageTab");
            }
        }

        public Visibility ShowTooltipWbtFeatures
        {
            get { return _wbtFeaturesTooltipVisibility; }
            set {
                _wbtFeaturesTooltipVisibility = value;
                Notify("ShowTooltipWbtFeatures");
            }
        }

        public Visibility ShowTooltipSonarFeatures
        {
            get { return _sonarFeaturesTooltipVisibility; }
            set { 
                _sonarFeaturesTooltipVisibility = value;
                Notify("ShowTooltipSonarFeatures");
                Notify("NoShowTooltipSonarFeatures");
            }
        }

        public Visibility NoShowTooltipSonarFeatures
        {
            // Used to toggle the other sonar tooltip settings
            get
            {
                // Visible whenever the sonar feature group is Collapsed or Hidden. The
                // ShowTooltipSonarFeatures setter raises notifications for both names, which keeps
                // the two in step.
                return _sonarFeaturesTooltipVisibility != Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool TooltipRange
        {
            // The getter is true only when all bits of the flag are set in the stored int. The
            // setter reads the current int and then ORs the bit in or ANDs its complement out, so
            // other flags survive; for example, with Range and Time set, clearing Range leaves
            // only Time. Apply state is not touched here: EchogramTooltipParameterValueChangeEvent
            // recomputes it when an Apply change arrives.
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Range) == (int)TooltipFlags.Range; }
            set
            {
                if (value) 
                   _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Range );
                else
                   _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Range );
                Notify("TooltipRange");
            }
        }

        public bool TooltipBottomRange
        {
            // This uses the same single-bit test and read-modify-write as TooltipRange, on the
            // BottomRange flag.
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.BottomRange) == (int)TooltipFlags.BottomRange; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.BottomRange );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.BottomRange );

                Notify("TooltipBottomRange");
            }
        }

        public bool TooltipBottomDepth
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.BottomDepth) == (int)TooltipFlags.BottomDepth; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.BottomDepth );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.BottomDepth );

                Notify("TooltipBottomDepth");
            }
        }

        public bool TooltipTime
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Time) == (int)TooltipFlags.Time; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Time );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Time );

                Notify("TooltipTime");
            }
        }

        public bool TooltipPositon
        {
            // Bindings, this Notify call and the list in EchogramTooltipParameterValueChangeEvent
            // all use the name TooltipPositon, so the three spellings must stay identical.
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Position) == (int)TooltipFlags.Position; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Position );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Position );

                Notify("TooltipPositon");
            }
        }

        public bool TooltipBeamDiameter
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.BeamDiameter) == (int)TooltipFlags.BeamDiameter; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.BeamDiameter );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.BeamDiameter );

                Notify("TooltipBeamDiameter");
            }
        }

        public bool TooltipDistanceRel
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.DistanceRel) == (int)TooltipFlags.DistanceRel; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.DistanceRel );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.DistanceRel );

                Notify("TooltipDistanceRel");
            }
        }

        public bool TooltipPulseLength
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.PulseLength) == (int)TooltipFlags.PulseLength; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.PulseLength );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.PulseLength );

                Notify("TooltipPulseLength");
            }
        }

        public bool TooltipPingNumber
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.PingNumber) == (int)TooltipFlags.PingNumber; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.PingNumber );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.PingNumber );

                Notify("TooltipPingNumber");
            }
        }

        public bool TooltipDistanceAbs
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.DistanceAbs) == (int)TooltipFlags.DistanceAbs; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.DistanceAbs );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.DistanceAbs );

                Notify("TooltipDistanceAbs");
            }
        }

        public bool TooltipScatterValue
        {
            // Backed by the TooltipFlags.NASC bit, while the property and notification name is
            // TooltipScatterValue.
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.NASC) == (int)TooltipFlags.NASC; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.NASC );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.NASC );

                Notify("TooltipScatterValue");
            }
        }

        public bool TooltipGain
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Gain) == (int)TooltipFlags.Gain; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Gain );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Gain );

                Notify("TooltipGain");
            }
        }

        public bool TooltipNoise
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Noise) == (int)TooltipFlags.Noise; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Noise );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Noise );

                Notify("TooltipNoise");
            }
        }

        public bool TooltipStartFrequency
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.StartFrequency) == (int)TooltipFlags.StartFrequency; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.StartFrequency );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.StartFrequency );

                Notify("TooltipStartFrequency");
            }
        }

        public bool TooltipEndFrequency
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.EndFrequency) == (int)TooltipFlags.EndFrequency; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.EndFrequency );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.EndFrequency );

                Notify("TooltipEndFrequency");
            }
        }

        public bool TooltipPower
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Power) == (int)TooltipFlags.Power; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Power );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Power );

                Notify("TooltipPower");
            }
        }

        public bool TooltipForward
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Forward) == (int)TooltipFlags.Forward; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Forward );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Forward );

                Notify("TooltipForward");
            }
        }

        public bool TooltipAthwart
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.Athwart) == (int)TooltipFlags.Athwart; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.Athwart );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.Athwart );

                Notify("TooltipAthwart");
            }
        }

        public bool TooltipSlantRange
        {
            get { return (_echogramTooltipParameter.GetValue() & (int)TooltipFlags.SlantRange) == (int)TooltipFlags.SlantRange; }
            set
            {
                if (value) 
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() | (int)TooltipFlags.SlantRange );
                else
                    _echogramTooltipParameter.SetValue(_echogramTooltipParameter.GetValue() & ~(int)TooltipFlags.SlantRange );
                Notify("TooltipSlantRange");
            }
        }

        #endregion
 
        #region Protected members

        /// <summary>
        /// Get services from the provider. 
        /// This method is invoked from the implementaion Context. 
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="parameters"></param>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            // Stored on the base property, which InitializeParameters also reads for its workspace
            // data model lookup.
            ServiceProvider = serviceProvider;

            // The direct cast throws InvalidCastException for a service of the wrong type. A
            // missing service leaves _nav null, and the next statement then fails, so this method
            // requires the navigation service.
            _nav = (INavigationAndMotion)ServiceProvider.GetService(typeof(INavigationAndMotion));

            _nav.NavigationHistoryLineLengthInMinutesChanged +=
                _nav_NavigationHistoryLineLengthInMinutesChanged;
            // The field is written directly rather than through HistoryLength, so loading the
            // current value does not enable Apply; the Notify call makes the view show it.
            _historyLength = _nav.VisibleTrackLineHistoryLengthInMinutes;
            Notify("HistoryLength");
            _languageManager = serviceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
            _windowManager = serviceProvider.GetService(typeof(IWindowManager)) as IWindowManager;

            // Without a window manager there are no registered items and the values list stays
            // empty.
            if(_windowManager != null)
            {
                // FillValuesList enumerates _registeredItems, so it must be assigned first.
                _registeredItems = _windowManager.TopBar.TopBarValues.RegisteredItems;
                FillValuesList();
            }
            

            // These launch-info checks can only hide tabs or reveal tooltip feature groups; none
            // of them reverses a default the other way.
            if (LaunchInfo.Contains("HideToolTipTab"))
            {
                ShowTooltipTab = Visibility.Collapsed;
            }

            if (LaunchInfo.Contains("HideChartTab"))
            {
                ShowChartTab = Visibility.Collapsed;
            }

            if (LaunchInfo.Contains("HideOwnShipTab"))
            {
                ShowOwnshipTab = Visibility.Collapsed;
            }

            if (LaunchInfo.Contains("HideSonarCoverageTab"))
            {
                ShowSonarCoverageTab = Visibility.Collapsed;
            }

            if (LaunchInfo.Contains("ShowTooltipWbtFeatures"))
            {
                ShowTooltipWbtFeatures = Visibility.Visible;
            }

            if (LaunchInfo.Contains("ShowTooltipSonarFeatures"))
            {
                // The setter also notifies NoShowTooltipSonarFeatures, which now turns Collapsed.
                ShowTooltipSonarFeatures = Visibility.Visible;
            }

            var optionsManager = serviceProvider.GetService(typeof(IOptionsManager)) as IOptionsManager;
            // This runs after the launch-info checks, so for the matching product group the
            // tooltip tab is collapsed whatever launch info said. A null options manager changes
            // nothing.
            if (optionsManager != null && optionsManager.ProductGroupId == "Trawl")
            {
                ShowTooltipTab = Visibility.Collapsed;
            }

            // The base call comes last, after the services, the values list and the visibilities
            // are in place.
            base.AcquireServices(serviceProvider, parameters);
        }

        /// <summary>
        /// Follows length changes made elsewhere. Writing the field instead of the property leaves
        /// the Apply state untouched.
        /// </summary>
        private void _nav_NavigationHistoryLineLengthInMinutesChanged(int historyLengthInMinutes)
        {
            _historyLength = historyLengthInMinutes;
            Notify("HistoryLength");
        }

        /// <summary>
        /// Accept the changes made.
        /// </summary>
        /// <returns>
        /// true if the command was executed successfully, otherwise false.  
        /// </returns>
        protected override bool AcceptChanges()
        {
            // Compared with the service's current length so that an unchanged value is not written
            // back.
            if(HistoryLength != _nav.VisibleTrackLineHistoryLengthInMinutes)
            {
                _nav.VisibleTrackLineHistoryLengthInMinutes = HistoryLength;
            }

            if (ValuesListChanged )
            {
                // Each item becomes Name|1; or Name|0; depending on its visibility, in list order.
                // For example, A visible and B hidden gives "A|1;B|0;". The 256 is only the
                // starting capacity, and longer text grows the builder. The untranslated Name is
                // written, not the display text.
                var sb = new StringBuilder(256);
                foreach (ValueItem v in ValuesList)
                {
                    sb.Append(v.Name + "|" + (v.Visible ? "1" : "0") + ";");

                }
                // ValuesListChanged is not reset here, so every later accept writes the list again
                // until it is changed.
                _valueListParameter.SetValue(sb.ToString());
            }

            // ChartFeaturesChanged becomes true only through the feature PropertyChanged handlers
            // attached in OnImportsSatisfied.
            if( ChartFeaturesChanged && SelectableFeatures != null)
            {
                var selectedFeatures = SelectableFeatures.Where(s => s.IsSelected).Select(s => s.Name);
                // Turned into a list so SetChartFeatures receives a fixed snapshot rather than a
                // deferred query over the live collection.
                var selectedFeaturesList = selectedFeatures.ToList();
                SelectedChartFeatures.SetChartFeatures(selectedFeaturesList);

                // Cleared before OnChartFeaturesChanged is called, so an accept with no new
                // selection skips this block.
                ChartFeaturesChanged = false;
                SelectedChartFeatures.OnChartFeaturesChanged();
            }
            
            // The steps above always run before the base accept, whatever it returns.
            return base.AcceptChanges();
        }

        /// <summary>
        /// Release acquired services.
        /// </summary>
        protected override void ReleaseServices()
        {
            // Pairs with the Subscribe call in InitializeParameters.
            ParameterSet.Unsubscribe();
            if (_nav != null)
            {
                // Detaching lets the navigation service drop its reference to this view model, and
                // the handler no longer runs for a released dialog.
                _nav.NavigationHistoryLineLengthInMinutesChanged -=
                    _nav_NavigationHistoryLineLengthInMinutesChanged;
            }
            base.ReleaseServices();
        }

        /// <summary>
        /// Extending Parameterset.
        /// </summary>
        protected override void InitializeParameters()
        {
            ParameterSet.Add(_useIconParameter.Initialize("WindowManager/MenuSystem/UseIcon"));
            ParameterSet.Add(_useUtcParameter.Initialize("WindowManager/BottomBar/UseUTC"));
            ParameterSet.Add(_menuRightParameter.Initialize("WindowManager/MenuRight"));
            ParameterSet.Add(_valueListParameter.Initialize("WindowManager/TopBar/ValuesArea/ValuesList"));

            // Without a workspace data model, the tooltip flag comes from a mode-control path and
            // sonar coverage is not registered. With one, sonar coverage is added and the tooltip
            // flag comes from the active view controller.
            if(ServiceProvider.GetService(typeof(IWorkspaceDataModel)) == null)
            {
                ParameterSet.Add(_echogramTooltipParameter.Initialize("WindowManager/" +  ParameterText.ScreenManagement2.ModeControlString + "/EchogramTooltipFlag"));
            }
            else
            {
                ParameterSet.Add(_showSonarTxCoverageParameter.Initialize("PingModeManager/ShowSonarCoverage"));
                ParameterSet.Add(_echogramTooltipParameter.Initialize("WindowManager/ViewManager/ActiveViewController/EchogramTooltipFlag"));
            }

            // A handler is attached for every proxy, including sonar coverage, whichever branch
            // ran. The values list proxy has none, and only AcceptChanges writes it.
            _useIconParameter.ValueChangeEvent += UseIconParameterValueChangeEvent;
            _useUtcParameter.ValueChangeEvent += UseUtcParameterValueChangeEvent;
            _menuRightParameter.ValueChangeEvent += MenuRightParameterValueChangeEvent;
            _echogramTooltipParameter.ValueChangeEvent += EchogramTooltipParameterValueChangeEvent;
            _showSonarTxCoverageParameter.ValueChangeEvent += ShowSonarTxCoverageParameterOnValueChangeEvent;

            // Called only after all proxies have been added and their handlers attached.
            ParameterSet.Subscribe(ServerApplicationPrefix);
            base.InitializeParameters();
        }

        /// <summary>
        /// An Apply change only refreshes the Apply button from the set's pending changes. Any
        /// other change copies the new value through the ShowSonarTxCoverage setter, which writes
        /// it back, recomputes Apply and notifies the view.
        /// </summary>
        private void ShowSonarTxCoverageParameterOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                if (ParameterSet != null)
                {
                    ApplyIsEnabled = ParameterSet.HasChanges();
                }
                return;
            }
            ShowSonarTxCoverage = _showSonarTxCoverageParameter.GetValue();
        }

        private void UseUtcParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Unlike the sonar coverage and tooltip handlers, this ignores Apply changes without
            // recomputing the Apply button.
            if (args.changeType == ChangeType.Apply)
            {
                return;
            }
            UseUTC = _useUtcParameter.GetValue();
        }

        /// <summary>
        /// Adds one item per registered entry, in the dictionary's enumeration order, without
        /// clearing the list first; AcquireServices is its only caller. Without a language manager
        /// every display text is empty, but the internal Name is still kept.
        /// </summary>
        private void FillValuesList()
        {
            foreach (IValueItem p in _registeredItems.Values)
            {

                if (p.IsRegistered) // Add to list of possible values on topbar
                {
                    var sb = new StringBuilder(256);
                    if (_languageManager != null)
                    {
                        sb.Append(GenerateTranslatedString(p.Name));
                        if (!String.IsNullOrEmpty(p.ShortName))
                        {
                            // With a short name the display text becomes the translated name
                            // followed by the translated short name in parentheses.
                            sb.Append(" (" + GenerateTranslatedString(p.ShortName) + ")");
                        }
                    }

                    ValuesList.Add(new ValueItem(p.Name, sb.ToString(), p.IsVisible));
                }
            }
            Notify("ValuesList");
        }

        /// <summary>
        /// Only the first space-separated word is looked up and the rest is appended unchanged. For
        /// example, "Water temp" becomes the translation of "Water" plus " temp", while single-word
        /// names are looked up whole. It needs _languageManager, which FillValuesList checks before
        /// calling.
        /// </summary>
        private string GenerateTranslatedString(string name)
        {
            string nameText;
            string[] words = name.Split(' ');
            if (words.Length > 1)
            {
                nameText = _languageManager.GetString(words[0]);
                for (int nameCnt = 1; nameCnt < words.Length; nameCnt++)
                {
                    nameText = nameText + " " + words[nameCnt];
                }
            }
            else
            {
                nameText = _languageManager.GetString(name);
            }
            return nameText;
        }

        void MenuRightParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Apply changes are ignored. Other changes go through the MenuRight setter to refresh
            // Apply and notify the view.
            if (args.changeType == ChangeType.Apply)
            {
                return;
            }
            MenuRight = _menuRightParameter.GetValue();
        }

        void UseIconParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Same pattern as the menu side handler, for the icon option.
            if (args.changeType == ChangeType.Apply)
            {
                return;
            }
            UseIcon = _useIconParameter.GetValue();
        }

        void EchogramTooltipParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // An Apply change refreshes the Apply button from the set's pending changes and stops
            // there.
            if (args.changeType == ChangeType.Apply)
            {
                if(ParameterSet != null)
                {
                    ApplyIsEnabled = ParameterSet.HasChanges();
                }
                return;
            }


            // One int backs every tooltip property and the handler cannot tell which bit changed,
            // so all of them are notified. Each name must match its property exactly.
            Notify("TooltipRange");
            Notify("TooltipBottomRange");
            Notify("TooltipBottomDepth");
            Notify("TooltipTime");
            Notify("TooltipPositon");
            Notify("TooltipBeamDiameter");
            Notify("TooltipDistanceRel");
            Notify("TooltipPulseLength");
            Notify("TooltipPingNumber");
            Notify("TooltipDistanceAbs");
            Notify("TooltipScatterValue");
            Notify("TooltipGain");
            Notify("TooltipNoise");
            Notify("TooltipStartFrequency");
            Notify("TooltipEndFrequency");
            Notify("TooltipPower");
            Notify("TooltipForward");
            Notify("TooltipSlantRange");
            Notify("TooltipAthwart");

        }

        #endregion

        public void OnImportsSatisfied()
        {
            // MEF calls this once imports are set. Both imports allow a default, so either can be
            // null, and then no features are listed.
            if(ViewConfigSettings == null || ViewConfigSettings.AllChartFeatures == null || SelectedChartFeatures == null)
            {
                return;
            }

            // Reset so that building the list starts with no pending chart change.
            ChartFeaturesChanged = false;

            foreach (string chartFeatureName in ViewConfigSettings.AllChartFeatures)
            {
                var selectOption = new SelectableFeature
                {
                    Name = chartFeatureName
                };
                // A null selection list leaves every feature unselected.
                if (SelectedChartFeatures.ChartFeatures != null)
                {
                    selectOption.IsSelected = SelectedChartFeatures.ChartFeatures.Any(f => f == chartFeatureName);
                }

                // Attached only after IsSelected is set, so the initial selection neither enables
                // Apply nor marks chart features as changed. Any later property change on a
                // feature does both.
                selectOption.PropertyChanged += (sender, args) =>
                                                    {
                                                        ApplyIsEnabled = true;
                                                        ChartFeaturesChanged = true;
                                                    };

                SelectableFeatures.Add(selectOption);
            }
        }

        /// <summary>
        /// AllowDefault lets composition succeed with no matching export, leaving this property
        /// null.
        /// </summary>
        [Import(typeof(IViewConfigSettings), AllowDefault = true)]
        public IViewConfigSettings ViewConfigSettings { get; set; }

        [Import(typeof(IChartFeatures), AllowDefault = true)]
        public IChartFeatures SelectedChartFeatures { get; set; }

        /// <summary>
        /// Set by feature property changes, read by AcceptChanges and cleared there after the
        /// selection is written.
        /// </summary>
        protected bool ChartFeaturesChanged { get; set; }
        public ObservableCollection<SelectableFeature> SelectableFeatures
        {
            get { return _selectableFeatures; }
        }
    }
}
