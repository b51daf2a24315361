/*
 * View models that edit echogram-type sounder outputs in a WPF form. EchogramElementViewModel
 * loads the TVG choice and the surface and bottom counts from an EchogramOutputConfiguration in
 * OnAcquireServices. It keeps a group of mutually exclusive TVG flags in step with one string
 * parameter and writes the values back in OnAcceptChanges. EK500ElementViewModel builds on it with
 * boolean output switches held in an EK500OutputConfiguration, plus a command that opens
 * EK500EchoTraceFormControlViewModel on that same configuration object to edit echo-trace
 * thresholds. Loading ends by clearing HasChanges, because the property setters used while loading
 * mark the view model as changed. Each OnAcceptChanges writes its own fields first and then calls
 * its base class.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Properties = Lornevia.LanguageManagement.LanguageTexts.Properties;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    /// <summary>
    /// Edits the echogram part of an output configuration. The available TVG entries and their
    /// labels depend on the market segment reported by IOptionsManager, which is recorded in
    /// _scientific and _hydrography.
    /// </summary>
    internal class EchogramElementViewModel : ProcessedDataElementViewModel
    {
        #region enum
        /// <summary>
        /// Chooses which range form RangeCommand opens and which title it shows; it is also passed
        /// to that form as its first parameter.
        /// </summary>
        public enum EnumRangeType
        {
            Surface,
            Bottom
        }
        #endregion
        #region Variables
        private bool _noTvg;
        private bool _tvg20;
        private bool _tvg40Sp;
        private bool _tvg40TS;
        private bool _tvg40SpTS;
        private bool _tvgUser;
        /// <summary>
        /// Holds the TVG as a string and carries the segment-specific value list and default. The
        /// six boolean flags below are kept consistent with its value.
        /// </summary>
        private readonly StringParameter _selectedTVG = new StringParameter();
        private IOptionsManager _optionManager;
        /// <summary>
        /// Set together with _hydrography in OnAcquireServices: scientific is true for any segment
        /// that is neither hydrography nor fishery, hydrography is true only for the hydrography
        /// segment, and fishery leaves both false.
        /// </summary>
        private bool _scientific;
        private bool _hydrography;
        /// <summary>
        /// Stays null when the output's specific configuration is not an
        /// EchogramOutputConfiguration; OnAcceptChanges then writes nothing from this class.
        /// </summary>
        private EchogramOutputConfiguration TheEchogramOutput;
        #region Surface and Bottom


        /// <summary>
        /// Current surface and bottom counts with the limits the view exposes for them; only the
        /// two counts are loaded from and saved to the configuration.
        /// </summary>
        private int _surfaceValues;
        private int _minSurfaceValues;
        private int _maxSurfaceValues;
        private int _bottomValues;
        private int _minBottomValues;
        private int _maxBottomValues;
        #endregion

        #region Commands
        /// <summary>
        /// Created on first access by the matching property and reused afterwards, so bindings
        /// always receive the same instance.
        /// </summary>
        private RelayCommand _rangeSurfaceCommand;
        private RelayCommand _rangeBottomCommand;
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// The limits are assigned through their properties, so each raises a change notification
        /// and sets HasChanges; OnAcquireServices clears HasChanges again after loading.
        /// </summary>
        public EchogramElementViewModel(IFormService formService)
            : base(formService)
        {
            EchogramConfigurationVisibility = Visibility.Visible;

            MaxSurfaceValues = 500;
            MinSurfaceValues = 0;
            MaxBottomValues = 200;
            MinBottomValues = 0;
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Picks the TVG value list for the segment first, then loads TVG, surface and bottom
        /// counts from the configuration. The configuration comes either from the first parameter's
        /// SpecificOutputConfiguration or, with no parameters, from the base class's TheBaseOutput.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            if (ServiceProvider != null)
            {
                _optionManager = ServiceProvider.GetService(typeof(IOptionsManager)) as IOptionsManager;
                // Returning here also skips base.OnAcquireServices and the loading below, so with
                // no options manager nothing is read from the configuration.
                if (_optionManager == null)
                {
                    return;
                }
                // Fishery list, kept when the segment is fishery; the two segment branches below
                // replace it.
                string valueList = "No" +
                   ParamAttributes.ValueListSeparator +
                   "School" +
                   ParamAttributes.ValueListSeparator +
                   "Fish" +
                   ParamAttributes.ValueListSeparator +
                   "Targets" +
                   ParamAttributes.ValueListSeparator +
                   "TargetMix" +
                   ParamAttributes.ValueListSeparator +
                   "User";
                string defaultTvg = "School";
                _scientific = false;
                _hydrography = false;
                // Example: in the hydrography segment only three entries are offered and Log20TVG
                // is the default; any segment string other than hydrography or fishery gets the
                // five scientific entries with SvString as default.
                if (_optionManager.MarketSegment == OptionsManagerMarketSegments.MarketSegmentHydrographyString)
                {
                    _scientific = false;
                    _hydrography = true;
                    valueList = HydrographyTVG.NoTGV +
                        ParamAttributes.ValueListSeparator +
                        HydrographyTVG.Log20TVG +
                        ParamAttributes.ValueListSeparator +
                        HydrographyTVG.Log40TVG;
                    defaultTvg = HydrographyTVG.Log20TVG;
                }
                else if (_optionManager.MarketSegment == OptionsManagerMarketSegments.MarketSegmentFisheryString)
                {
                    _scientific = false;
                    _hydrography = false;
                }
                else
                {
                    _scientific = true;
                    _hydrography = false;
                    valueList = EKText.PrString +
                        ParamAttributes.ValueListSeparator +
                        EKText.SvString +
                        ParamAttributes.ValueListSeparator +
                        EKText.SpString +
                        ParamAttributes.ValueListSeparator +
                        EKText.TSString +
                        ParamAttributes.ValueListSeparator +
                        EKText.SpAndTSString;

                    defaultTvg = EKText.SvString;

                }
                // The segment flags are settled before SelectedTVG is loaded below; that matters
                // because the NoTvg setter reads them to decide which string to store.
                _selectedTVG.SetAttribute(ParamAttributes.ValueList, valueList);
                _selectedTVG.SetAttribute(ParamAttributes.Default, defaultTvg);


            }

            // Runs after the value list is attached and before the echogram fields are read, so
            // the base class has finished its own loading when this class reads the configuration.
            base.OnAcquireServices(parameters);
            if (parameters != null)
            {
                // Expects a BaseOutputConfiguration in the first element; any other type leaves
                // TheEchogramOutput null and nothing is loaded.
                BaseOutputConfiguration baseOutput = parameters[0] as BaseOutputConfiguration;
                TheEchogramOutput = baseOutput?.SpecificOutputConfiguration as EchogramOutputConfiguration;
                if (TheEchogramOutput != null)
                {
                    // Assigning through the property also sets the matching TVG flag; the count
                    // setters raise notifications and set HasChanges.
                    SelectedTVG = TheEchogramOutput.TVG;
                    SurfaceValues = TheEchogramOutput.EchogramSurfaceCount;
                    BottomValues = TheEchogramOutput.EchogramBottomCount;
                    // Channel selection is cleared only on this path, when the output arrives as a
                    // parameter.
                    SelectedChannels.Clear();
                }
            }
            else
            {
                // Without parameters the output already held by the base class is used.
                TheEchogramOutput = TheBaseOutput.SpecificOutputConfiguration as EchogramOutputConfiguration;
                if (TheEchogramOutput != null)
                {
                    SelectedTVG = TheEchogramOutput.TVG;
                    SurfaceValues = TheEchogramOutput.EchogramSurfaceCount;
                    BottomValues = TheEchogramOutput.EchogramBottomCount;
                }
            }
            // Clears the change flag that the setters above raised while loading, so a freshly
            // opened form does not report edits.
            HasChanges = false;
        }
        /// <summary>
        /// After the base class sets visibilities for the output type, this forces group, port and
        /// multiple-channel panels visible and hides the single-channel panel.
        /// </summary>
        protected override void CheckOutputType(string outputTypeName)
        {
            base.CheckOutputType(outputTypeName);
            GroupVisible = Visibility.Visible;
            ShowOneChannel = Visibility.Collapsed;
            ShowMultipleChannels = Visibility.Visible;
            PortConfigurationVisible = Visibility.Visible;
        }

        /// <summary>
        /// With no echogram configuration only the base class accepts; otherwise TVG and the two
        /// counts are copied back before the base call.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            if (TheEchogramOutput == null)
            {
                return base.OnAcceptChanges();
            }
            TheEchogramOutput.TVG = SelectedTVG;
            TheEchogramOutput.EchogramSurfaceCount = SurfaceValues;
            TheEchogramOutput.EchogramBottomCount = BottomValues;

            return base.OnAcceptChanges();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Stores the value, then sets the single flag whose group contains it, and that flag's
        /// setter clears the other flags. Example: in the scientific segment EKText.PrString
        /// selects NoTvg, which stores PrString again because _scientific is true. A value matched
        /// by no group leaves all flags as they were.
        /// </summary>
        public string SelectedTVG
        {
            get { return _selectedTVG.Value; }
            set
            {
                _selectedTVG.SetValue(value);
                // The first test reads the stored value while the remaining tests read the
                // incoming value; each group lists the fishery string, the scientific EKText
                // string and, where one exists, the hydrography string.
                if (_selectedTVG.Value == "School" ||
                    value == EKText.SvString ||
                    value == HydrographyTVG.Log20TVG)
                {
                    Tvg20 = true;
                }
                else if (value == "Fish" ||
                        value == EKText.SpString ||
                        value == HydrographyTVG.Log40TVG)
                {
                    Tvg40Sp = true;
                }
                else if (value == EKText.PrString ||
                        value == "No" ||
                        value == HydrographyTVG.NoTGV)
                {
                    NoTvg = true;
                }
                else if (value == EKText.SpAndTSString ||
                        value == "TargetMix")
                {
                    Tvg40SpTS = true;
                }
                else if (value == EKText.TSString ||
                        value == "Targets")
                {
                    Tvg40TS = true;
                }
                else if (value == EKText.UserTVGString ||
                    value == "User")
                {
                    TvgUser = true;
                }
            }
        }
        /// <summary>
        /// Radio-style flag: setting it true clears the other five flags, while setting it false
        /// touches nothing else. That is why the setters calling one another with false cannot
        /// recurse.
        /// </summary>
        public bool NoTvg
        {
            get { return _noTvg; }
            set
            {
                _noTvg = value;
                // Each false assignment below raises its own notification and sets HasChanges.
                if (value)
                {
                    Tvg20 = false;
                    Tvg40Sp = false;
                    Tvg40TS = false;
                    Tvg40SpTS = false;
                    TvgUser = false;
                    // Uses the segment-dependent value-list entry rather than a fixed string, so
                    // the stored value follows the current market segment.
                    _selectedTVG.SetValue(_scientific ? EKText.PrString : (_hydrography ? HydrographyTVG.NoTGV : "No"));
                }
                // The notification and HasChanges happen for false as well as true, so clearing a
                // flag from another setter also marks the form changed.
                OnPropertyChanged("NoTvg");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Same pattern as NoTvg, but the stored value is the fixed EKText.SvString whatever the
        /// segment.
        /// </summary>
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
                    // Written through the parameter directly instead of SelectedTVG, so the flag
                    // logic in SelectedTVG's setter is not run a second time.
                    _selectedTVG.SetValue(EKText.SvString);
                }
                OnPropertyChanged("Tvg20");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Same pattern as NoTvg, storing EKText.SpString.
        /// </summary>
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
                    _selectedTVG.SetValue(EKText.SpString);
                }
                OnPropertyChanged("Tvg40Sp");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Same pattern as NoTvg, storing EKText.TSString.
        /// </summary>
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
                    _selectedTVG.SetValue(EKText.TSString);
                }
                OnPropertyChanged("Tvg40TS");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Same pattern as NoTvg, storing EKText.SpAndTSString.
        /// </summary>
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
                    _selectedTVG.SetValue(EKText.SpAndTSString);
                }
                OnPropertyChanged("Tvg40SpTS");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Same pattern as NoTvg, storing the fixed string "User".
        /// </summary>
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
                    _selectedTVG.SetValue("User");
                }
                OnPropertyChanged("TvgUser");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Label for the no-TVG choice: a short localized text in scientific mode, the hydrography
        /// value itself in hydrography mode, and a generic localized text otherwise. The labels
        /// below follow the same three-way rule.
        /// </summary>
        public string NoTVG
        {
            get
            {
                if (_scientific)
                {
                    return Properties.Resources.Power_Short;
                }
                if (_hydrography)
                {
                    return HydrographyTVG.NoTGV;
                }
                return Properties.Resources.Power_Generic;
            }
        }

        public string SchoolTVG
        {
            get
            {
                if (_scientific)
                {
                    return Properties.Resources.Scatter_Volume_short;
                }
                if (_hydrography)
                {
                    return HydrographyTVG.Log20TVG;
                }
                return Properties.Resources.School_Generic;
            }
        }
        public string FishTVG
        {
            get
            {
                if (_scientific)
                {
                    return Properties.Resources.Scatter_Short;
                }
                if (_hydrography)
                {
                    return HydrographyTVG.Log40TVG;
                }
                return Properties.Resources.Fish_Generic;
            }
        }
        /// <summary>
        /// The hydrography value list has no targets entry, and the label is empty text in that
        /// segment; the same holds for TargetsSp.
        /// </summary>
        public string Targets
        {
            get
            {
                if (_scientific)
                {
                    return Properties.Resources.Target_Strength_Short;
                }
                if (_hydrography)
                {
                    return "";
                }
                return Properties.Resources.Targets_Generic;
            }
        }
        public string TargetsSp
        {
            get
            {
                if (_scientific)
                {
                    return Properties.Resources.TargetsAndScatter_Short;
                }
                if (_hydrography)
                {
                    return "";
                }
                return Properties.Resources.TargetMix;
            }
        }
        /// <summary>
        /// Visible only in the scientific segment.
        /// </summary>
        public Visibility Scientific
        {
            get
            {
                if (_scientific == false)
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
                if (_scientific == false && _hydrography == false)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible when the segment is not hydrography and collapsed when it is, so it shows in
        /// both the fishery and the scientific segments.
        /// </summary>
        public Visibility Hydrography
        {
            get
            {
                if (_hydrography == false)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        #region Surface and Bottom
        /// <summary>
        /// No clamping against the min and max values happens here; the setter stores whatever the
        /// view sends and marks the form changed.
        /// </summary>
        public int SurfaceValues
        {
            get { return _surfaceValues; }
            set
            {
                _surfaceValues = value;
                OnPropertyChanged("SurfaceValues");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Limit properties are only set in the constructor within this code and are not saved by
        /// OnAcceptChanges.
        /// </summary>
        public int MinSurfaceValues
        {
            get { return _minSurfaceValues; }
            set
            {
                _minSurfaceValues = value;
                OnPropertyChanged("MinSurfaceValues");
                HasChanges = true;
            }
        }
        public int MaxSurfaceValues
        {
            get { return _maxSurfaceValues; }
            set
            {
                _maxSurfaceValues = value;
                OnPropertyChanged("MaxSurfaceValues");
                HasChanges = true;
            }
        }
        public int BottomValues
        {
            get { return _bottomValues; }
            set
            {
                _bottomValues = value;
                OnPropertyChanged("BottomValues");
                HasChanges = true;
            }
        }
        public int MinBottomValues
        {
            get { return _minBottomValues; }
            set
            {
                _minBottomValues = value;
                OnPropertyChanged("MinBottomValues");
                HasChanges = true;
            }
        }
        public int MaxBottomValues
        {
            get { return _maxBottomValues; }
            set
            {
                _maxBottomValues = value;
                OnPropertyChanged("MaxBottomValues");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Lazily creates a command that ignores its parameter and opens the surface range form.
        /// </summary>
        public RelayCommand RangeSurfaceCommand
        {
            get
            {
                if (_rangeSurfaceCommand == null)
                {
                    _rangeSurfaceCommand = new RelayCommand(delegate (object param)
                    {
                        RangeCommand(EnumRangeType.Surface);
                    });
                }

                return _rangeSurfaceCommand;

            }
        }
        /// <summary>
        /// Same as RangeSurfaceCommand but opens the bottom range form.
        /// </summary>
        public RelayCommand RangeBottomCommand
        {
            get
            {
                if (_rangeBottomCommand == null)
                {
                    _rangeBottomCommand = new RelayCommand(delegate (object param)
                    {
                        RangeCommand(EnumRangeType.Bottom);
                    });
                }

                return _rangeBottomCommand;

            }

        }
        #endregion

        #endregion
        #region Private Methods

        /// <summary>
        /// Opens RangeFormControl, hosted by RangeFormControlViewModel, with the range type, the
        /// sounder output manager and this view's echogram configuration as parameters, titled for
        /// surface or bottom.
        /// </summary>
        private void RangeCommand(EnumRangeType rangeType)
        {
            string title = "";
            // The order of this array matters to the receiving view model, which gets it as its
            // parameters array.
            object[] objects = { rangeType, SounderOutputManager, TheEchogramOutput };
            if (rangeType == EnumRangeType.Bottom)
            {
                title = Properties.Resources.RangeBottom;
            }
            else if (rangeType == EnumRangeType.Surface)
            {
                title = Properties.Resources.RangeSurface;
            }

            const string rangeassembly = "SounderOutputHmi.dll";
            const string rangeviewType = "Lornevia.FormsAndControls.SounderOutputHmi.RangeFormControl";
            const string rangemodeType = "Lornevia.FormsAndControls.SounderOutputHmi.RangeFormControlViewModel";
            // Builds the node that describes which assembly, view type and view-model type the
            // form service should create.
            XmlNode rangeNode = FormControlViewModel.MakeUserControlXmlNode(title, rangeassembly, rangeviewType, rangemodeType);
            LaunchForm(rangeNode, null, false, objects);

            // Marked changed after the form is launched, whatever is done in it, because the range
            // form receives the same configuration object this view model saves.
            HasChanges = true;
        }
        #endregion
    }

    /// <summary>
    /// Dialog that edits the echo-trace thresholds of one EK500OutputConfiguration. It loads them
    /// into private fields on open and copies them back on accept.
    /// </summary>
    internal class EK500EchoTraceFormControlViewModel : FormControlViewModel
    {
        /// <summary>
        /// Set in OnAcquireServices; while it is null, accepting only runs the base class.
        /// </summary>
        public EK500OutputConfiguration TheEK500Output;

        public EK500EchoTraceFormControlViewModel(IFormService formService)
            : base(formService)
        {
            Name = "EK500EchoTraceFormControlViewModel";
            // The frame size is fixed to the content only when a form service with a frame view
            // model is present.
            if (formService != null && formService.FrameViewModel != null)
            {
                formService.FrameViewModel.ResizeMode = ResizeMode.NoResize;
                formService.FrameViewModel.SizeToContent = SizeToContent.WidthAndHeight;
            }
            UseKeyboard = false;
        }

        /// <summary>
        /// This reads the configuration from the first parameter itself or from its SpecificOutputConfiguration.
        /// EK500ElementViewModel passes its EK500 configuration in that first slot when it opens
        /// this form.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);
            if (parameters != null)
            {
                BaseOutputConfiguration baseOutput = parameters[0] as BaseOutputConfiguration;
                // The direct cast covers the array built by EchoTraceSetupCommandExecute, whose
                // first element is the EK500 configuration itself.
                TheEK500Output = parameters[0] as EK500OutputConfiguration ??
                    baseOutput?.SpecificOutputConfiguration as EK500OutputConfiguration;
            }
            // Backing fields are set directly, so loading raises no change notifications.
            if (TheEK500Output != null)
            {
                _echoTraceMinTsValue = TheEK500Output.EchoTraceMinTsValue;
                _echoTraceMinEchoLength = TheEK500Output.EchoTraceMinEchoLength;
                _echoTraceMaxEchoLength = TheEK500Output.EchoTraceMaxEchoLength;
                _echoTraceMaxGainComp = TheEK500Output.EchoTraceMaxGainComp;
                _echoTraceMaxPhaseDev = TheEK500Output.EchoTraceMaxPhaseDev;
                _echoTraceMinSpacing = TheEK500Output.EchoTraceMinSpacing;
                _echoTraceType = TheEK500Output.EchoTraceType;
            }
            // Cleared after loading so the dialog opens unchanged.
            HasChanges = false;
        }
        /// <summary>
        /// Copies all seven values back, including the trace type, before the base accept runs.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            if (TheEK500Output == null)
            {
                return base.OnAcceptChanges();
            }
            TheEK500Output.EchoTraceMinTsValue = _echoTraceMinTsValue;
            TheEK500Output.EchoTraceMinEchoLength = _echoTraceMinEchoLength;
            TheEK500Output.EchoTraceMaxEchoLength = _echoTraceMaxEchoLength;
            TheEK500Output.EchoTraceMaxGainComp = _echoTraceMaxGainComp;
            TheEK500Output.EchoTraceMaxPhaseDev = _echoTraceMaxPhaseDev;
            TheEK500Output.EchoTraceMinSpacing = _echoTraceMinSpacing;
            TheEK500Output.EchoTraceType = _echoTraceType;

            return base.OnAcceptChanges();
        }

        #region EchoTrace

        private double _echoTraceMinTsValue;
        private double _echoTraceMinEchoLength;
        private double _echoTraceMaxEchoLength;
        private double _echoTraceMaxGainComp;
        private double _echoTraceMaxPhaseDev;
        private double _echoTraceMinSpacing;
        /// <summary>
        /// Loaded and written back unchanged; this class exposes no property for it.
        /// </summary>
        private string _echoTraceType;

        /// <summary>
        /// Each threshold setter raises its notification and marks the dialog changed; no range
        /// checks are made.
        /// </summary>
        public double EchoTraceMinTsValue
        {
            get { return _echoTraceMinTsValue; }
            set
            {
                _echoTraceMinTsValue = value;
                OnPropertyChanged("EchoTraceMinTsValue");
                HasChanges = true;
            }
        }
        public double EchoTraceMinEchoLength
        {
            get { return _echoTraceMinEchoLength; }
            set
            {
                _echoTraceMinEchoLength = value;
                OnPropertyChanged("EchoTraceMinEchoLength");
                HasChanges = true;
            }
        }
        public double EchoTraceMaxEchoLength
        {
            get { return _echoTraceMaxEchoLength; }
            set
            {
                _echoTraceMaxEchoLength = value;
                OnPropertyChanged("EchoTraceMaxEchoLength");
                HasChanges = true;
            }
        }
        public double EchoTraceMaxGainComp
        {
            get { return _echoTraceMaxGainComp; }
            set
            {
                _echoTraceMaxGainComp = value;
                OnPropertyChanged("EchoTraceMaxGainComp");
                HasChanges = true;
            }
        }
        public double EchoTraceMaxPhaseDev
        {
            get { return _echoTraceMaxPhaseDev; }
            set
            {
                _echoTraceMaxPhaseDev = value;
                OnPropertyChanged("EchoTraceMaxPhaseDev");
                HasChanges = true;
            }
        }
        public double EchoTraceMinSpacing
        {
            get { return _echoTraceMinSpacing; }
            set
            {
                _echoTraceMinSpacing = value;
                OnPropertyChanged("EchoTraceMinSpacing");
                HasChanges = true;
            }
        }
        #endregion

    }

    /// <summary>
    /// EK500 variant of the echogram editor. It adds boolean switches read from and written to an
    /// EK500OutputConfiguration and a command that opens the single-target detection dialog.
    /// </summary>
    internal class EK500ElementViewModel : EchogramElementViewModel
    {
        /// <summary>
        /// Separate from the base class's TheEchogramOutput; both are cast from the same
        /// SpecificOutputConfiguration, so either may be null independently.
        /// </summary>
        public EK500OutputConfiguration TheEK500Output;
        #region Variables

        /// <summary>
        /// One flag per switch on the EK500 configuration, copied field by field in
        /// OnAcquireServices and OnAcceptChanges.
        /// </summary>
        private bool _parameter;
        private bool _vesselLog;
        private bool _navigation;
        private bool _motionSensor;
        private bool _depth;
        private bool _echogram;
        private bool _echoTrace;
        private bool _angle;
        private bool _power;
        private bool _sv;
        private bool _ts;

        #region Commands
        private RelayCommand _echoTraceSetupCommand;
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Runs after the base constructor, so these visibilities override the ones the echogram
        /// constructor set; output destination starts as file.
        /// </summary>
        public EK500ElementViewModel(IFormService formService)
            : base(formService)
        {
            Ek500ConfigurationVisibility = Visibility.Visible;
            FileConfigurationVisible = Visibility.Collapsed;
            ShowMultipleChannels = Visibility.Collapsed;
            PortConfigurationVisible = Visibility.Visible;
            GroupVisible = Visibility.Collapsed;
            OutputDestination = EnumOutputDestination.File;
        }
        #endregion
        #region Overridden Methods
        /// <summary>
        /// The base class runs first and loads the echogram gain and ranges. Here, as in the base
        /// class, SpecificOutputConfiguration is read from the first parameter.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            // The base call already ends with HasChanges false; the loads below set it again, so
            // it is cleared once more at the end.
            base.OnAcquireServices(parameters);
            if (parameters != null)
            {
                BaseOutputConfiguration baseOutput = parameters[0] as BaseOutputConfiguration;
                TheEK500Output = baseOutput?.SpecificOutputConfiguration as EK500OutputConfiguration;
                if (TheEK500Output != null)
                {
                    // Channel selection is cleared again here when an EK500 configuration arrives
                    // as a parameter.
                    SelectedChannels.Clear();
                }
            }
            else
            {
                // Without parameters the output the base class already holds is used.
                TheEK500Output = TheBaseOutput.SpecificOutputConfiguration as EK500OutputConfiguration;
            }
            // Every switch is assigned through its property, so each raises a change notification
            // for the view.
            if (TheEK500Output != null)
            {
                Parameter = TheEK500Output.Parameter;
                VesselLog = TheEK500Output.VesselLog;
                Navigation = TheEK500Output.Navigation;
                MotionSensor = TheEK500Output.MotionSensor;
                Depth = TheEK500Output.Depth;
                Echogram = TheEK500Output.Echogram;
                EchoTrace = TheEK500Output.EchoTrace;
                Angle = TheEK500Output.Angle;
                Power = TheEK500Output.Power;
                Sv = TheEK500Output.Sv;
                TS = TheEK500Output.TS;
            }
            // Resets the flag that the eleven assignments above set.
            HasChanges = false;
        }

        /// <summary>
        /// Writes the eleven switches, then the base class writes TVG and the counts, then the base
        /// chain continues.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            if (TheEK500Output == null)
            {
                return base.OnAcceptChanges();
            }
            TheEK500Output.Parameter = Parameter;
            TheEK500Output.VesselLog = VesselLog;
            TheEK500Output.Navigation = Navigation;
            TheEK500Output.MotionSensor = MotionSensor;
            TheEK500Output.Depth = Depth;
            TheEK500Output.Echogram = Echogram;
            TheEK500Output.EchoTrace = EchoTrace;
            TheEK500Output.Angle = Angle;
            TheEK500Output.Power = Power;
            TheEK500Output.Sv = Sv;
            TheEK500Output.TS = TS;
            return base.OnAcceptChanges();
        }

        /// <summary>
        /// Replaces the echogram base's visibilities: group and both channel panels are hidden, and
        /// only the port panel stays visible.
        /// </summary>
        protected override void CheckOutputType(string outputTypeName)
        {
            base.CheckOutputType(outputTypeName);
            GroupVisible = Visibility.Collapsed;
            ShowOneChannel = Visibility.Collapsed;
            ShowMultipleChannels = Visibility.Collapsed;
            PortConfigurationVisible = Visibility.Visible;
        }

        /// <summary>
        /// Opens EK500EchoTraceFormControl on the same EK500 configuration object; its view model
        /// saves the thresholds straight into that object when accepted.
        /// </summary>
        private void EchoTraceSetupCommandExecute()
        {

            string title = "Single Target Detection";
            // A single-element array whose first element is the EK500 configuration; the dialog
            // reads it with a direct cast.
            object[] objects = { TheEK500Output };
            const string assembly = "SounderOutputHmi.dll";
            const string viewType = "Lornevia.FormsAndControls.SounderOutputHmi.EK500EchoTraceFormControl";
            const string modelType = "Lornevia.FormsAndControls.SounderOutputHmi.EK500EchoTraceFormControlViewModel";
            XmlNode node = FormControlViewModel.MakeUserControlXmlNode(title, assembly, viewType, modelType);
            LaunchForm(node, null, false, objects);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Created once on first access and reused, so the binding keeps the same command.
        /// </summary>
        public RelayCommand EchoTraceSetupCommand
        {
            get
            {
                if (_echoTraceSetupCommand == null)
                    _echoTraceSetupCommand = new RelayCommand(delegate (object param)
                    {
                        EchoTraceSetupCommandExecute();
                    });

                return _echoTraceSetupCommand;
            }
        }

        /// <summary>
        /// This switch and the ten after it follow one pattern: store, notify, mark changed. They
        /// are loaded and saved only as a group.
        /// </summary>
        public bool Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                OnPropertyChanged("Parameter");
                HasChanges = true;
            }
        }
        public bool VesselLog
        {
            get { return _vesselLog; }
            set
            {
                _vesselLog = value;
                OnPropertyChanged("VesselLog");
                HasChanges = true;
            }
        }
        public bool Navigation
        {
            get { return _navigation; }
            set
            {
                _navigation = value;
                OnPropertyChanged("Navigation");
                HasChanges = true;
            }
        }
        public bool MotionSensor
        {
            get { return _motionSensor; }
            set
            {
                _motionSensor = value;
                OnPropertyChanged("MotionSensor");
                HasChanges = true;
            }
        }
        public bool Depth
        {
            get { return _depth; }
            set
            {
                _depth = value;
                OnPropertyChanged("Depth");
                HasChanges = true;
            }
        }
        public bool Echogram
        {
            get { return _echogram; }
            set
            {
                _echogram = value;
                OnPropertyChanged("Echogram");
                HasChanges = true;
            }
        }
        public bool EchoTrace
        {
            get { return _echoTrace; }
            set
            {
                _echoTrace = value;
                OnPropertyChanged("EchoTrace");
                HasChanges = true;
            }
        }
        public bool Angle
        {
            get { return _angle; }
            set
            {
                _angle = value;
                OnPropertyChanged("Angle");
                HasChanges = true;
            }
        }
        public bool Power
        {
            get { return _power; }
            set
            {
                _power = value;
                OnPropertyChanged("Power");
                HasChanges = true;
            }
        }
        public bool Sv
        {
            get { return _sv; }
            set
            {
                _sv = value;
                OnPropertyChanged("Sv");
                HasChanges = true;
            }
        }
        public bool TS
        {
            get { return _ts; }
            set
            {
                _ts = value;
                OnPropertyChanged("TS");
                HasChanges = true;
            }
        }
        #endregion
    }
}
