/*
 * Backs a dialog that either creates an integration layer or edits the layer currently selected in
 * the regions manager. SetSlides must hand over both range sliders before AcquireServices, which
 * loads unit-specific value tables into them only when both are present. AcquireServices picks the
 * mode from LaunchInfo, copies the selected layer into the bound properties in properties mode,
 * then subscribes to slider changes. Bound setters enable Apply; AcceptChanges copies everything
 * into _layer and either adds a region or writes back to the selected layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.LanguageManagement.LanguageTexts.Properties;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using LanguageTexts = Lornevia.LanguageManagement.LanguageTexts;

namespace Lornevia.EchoSounderViews.RegionsManager.LayerDialogs
{

    [Export(typeof (IViewModel))]
    [ExportViewModel("IntegrationLayerFormViewModel")]
    public class IntegrationLayerFormViewModel : FormViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Both sliders stay null until SetSlides runs; SetLayerType and the table setup in
        /// AcquireServices skip their work while they are null.
        /// </summary>
        private RangeSlider _startRangeControl;
        private RangeSlider _rangeControl;
        
        private IEngineeringUnit _depthUnit;
        private enum EnumLayerMode
        {
            NewLayer,
            LayerProperties
        }

        private StructIntegrationLayer _layer;
        /// <summary>
        /// Defaults to NewLayer, the first enum member, unless LaunchInfo contains "Properties".
        /// </summary>
        private EnumLayerMode LayerMode { get; set; }

        /// <summary>
        /// Language-independent type whose table is currently loaded in the start slider; starting
        /// at Surface means a first non-bottom selection causes no reload.
        /// </summary>
        private string _lastLayerType = CommonTexts.Common.Surface;

        private readonly DoubleParameterProxy _startRange = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _range = new DoubleParameterProxy();
        
        /// <summary>
        /// Start and range values offered for surface and pelagic layers, one table per depth unit;
        /// every entry is zero or positive.
        /// </summary>
        private readonly double[] _rangeSurfaceTableMeter = { 0.0, 1.0, 5.0, 10.0, 15.0, 25.0, 50.0, 75.0, 100.0, 150.0, 200.0, 250.0, 300.0, 400.0, 500.0, 750.0, 1000.0, 1500.0, 2500.0, 5000.0, 7500.0, 10000.0 };
        private readonly double[] _rangeSurfaceTableFeet = { 0.0, 5.0, 10.0, 15.0, 25.0, 50.0, 75.0, 100.0, 150.0, 250.0, 400.0, 600.0, 800.0, 1000.0, 1200.0, 1500.0, 2500.0, 5000.0, 7500.0, 10000.0, 15000.0, 25000.0, 50000.0 };
        private readonly double[] _rangeSurfaceTableFathom = { 0.0, 1.0, 2.0, 5.0, 7.0, 10.0, 15.0, 25.0, 50.0, 75.0, 100.0, 125.0, 150.0, 200.0, 250.0, 500.0, 750.0, 1000.0, 1500.0, 2500.0, 5000.0, 7500.0 };

        /// <summary>
        /// Start values offered for bottom layers, measured relative to the bottom, so they run
        /// from negative through 0 to positive.
        /// </summary>
        private readonly double[] _rangeBottomTableMeter = { -1000.0, -750.0, -500.0, -250.0, -200.0, -150.0, -125.0, -100.0, -75.0, -50.0, -25.0, -15.0, -10.0, -5.0, -2.0, -1.0, 0.0, 1.0, 5.0, 10.0, 15.0, 25.0, 50.0 };
        private readonly double[] _rangeBottomTableFeet = { -2000.0, -1500.0, -1000.0, -750.0, -500.0, -250.0, -200.0, -150.0, -125.0, -100.0, -75.0, -50.0, -25.0, -15.0, -10.0, -5.0, -2.0, -1.0, 0.0, 5.0, 10.0, 15.0, 25.0, 50.0, 75.0, 100.0 };
        private readonly double[] _rangeBottomTableFathom = { -500.0, -250.0, -200.0, -150.0, -100.0, -75.0, -50.0, -25.0, -15.0, -10.0, -5.0, -2.0, -1.0, 0.0, 1.0, 2.0, 5.0, 10.0, 15.0, 25.0};
        
        /// <summary>
        /// Maps each translated layer type shown in the list to the language-independent name
        /// stored in the layer.
        /// </summary>
        private readonly Dictionary<string, string> _valueDictionary = new Dictionary<string, string>();
        private IRegionsManager _regionsManager;
        private ObservableCollection<string> _layerTypeValueList;
        private string _layerType = LanguageTexts.Properties.Resources.Surface;
        private double _bottomMargin = 0.5;
        private double _svThreshold = -70;
        private double _svBinOverlap = EKDefaults.SvBinOverlapDefault;
        private string _formTitle = LanguageTexts.Properties.Resources.NewLayerDialog;
        private bool _targetsIntegration;
        private bool _svfEnabled = true;
        private bool _noiseSpectrumEnabled;

        public IntegrationLayerFormViewModel()
        {
            HelpId = "new_layer.html";
            LayerTypeValueList = new ObservableCollection<string>
                                     {
                                         LanguageTexts.Properties.Resources.Surface,
                                         LanguageTexts.Properties.Resources.Pelagic,
                                         LanguageTexts.Properties.Resources.Bottom_Generic
                                        };

            // The keys must match the LayerTypeValueList entries exactly, because LayerType and
            // AcceptChanges index this dictionary and throw KeyNotFoundException for any other
            // text.
            _valueDictionary.Add(LanguageTexts.Properties.Resources.Surface, CommonTexts.Common.Surface);
            _valueDictionary.Add(LanguageTexts.Properties.Resources.Pelagic, CommonTexts.Common.Pelagic);
            _valueDictionary.Add(LanguageTexts.Properties.Resources.Bottom_Generic, CommonTexts.Common.Bottom);
        }

        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            _regionsManager = serviceProvider.GetService(typeof (IRegionsManager)) as IRegionsManager;

            try
            {
                // Check Launch mode - New or Properties
                if (LaunchInfo != null && (LaunchInfo.Contains("Properties")))
                    LayerMode = EnumLayerMode.LayerProperties;

                // Check unit
                _depthUnit = new EngineeringUnit(ParameterText.General.DepthString, serviceProvider, "F0");

                // Tables are loaded only after SetSlides has run; the unit string selects feet for
                // "ft", fathoms for "fath" and meters for anything else.
                if (null != _startRangeControl && null != _rangeControl)
                {
                    _rangeControl.Initialize(LanguageTexts.Properties.Resources.Range_Generic, _range);
                    _startRangeControl.Initialize(LanguageTexts.Properties.Resources.StartSurface_Generic, _startRange);

                    // Select unit
                    if (_depthUnit.Unit == "ft")
                    {
                        _rangeControl.SetValues(_rangeSurfaceTableFeet, _depthUnit);
                        _startRangeControl.SetValues(_rangeSurfaceTableFeet, _depthUnit);
                    }
                    else if (_depthUnit.Unit == "fath")
                    {
                        _rangeControl.SetValues(_rangeSurfaceTableFathom, _depthUnit);
                        _startRangeControl.SetValues(_rangeSurfaceTableFathom, _depthUnit);
                    }
                    else
                    {
                        _rangeControl.SetValues(_rangeSurfaceTableMeter, _depthUnit);
                        _startRangeControl.SetValues(_rangeSurfaceTableMeter, _depthUnit);
                    }

                    // Set to default
                    _range.SetValue(50);
                    // Like the range default, this is set before the change events are subscribed,
                    // so neither default enables Apply.
                    _startRange.SetValue(50);

                }

                // new or properties layer?
                if (LayerMode == EnumLayerMode.LayerProperties)
                {
                    if (null != _regionsManager)
                    {
                        IDepthLayer dLayer = _regionsManager.GetSelectedLayer();
                        if (null != dLayer)
                        {
                            _layer = dLayer.LayerProperties;
                            // The stored type is language-independent and is translated back to
                            // match a list entry; without a language manager the stored text is
                            // used as is. If the result is not a _valueDictionary key, the
                            // LayerType setter throws, and the catch below logs it and skips the
                            // remaining steps, including the event subscriptions.
                            if (String.IsNullOrEmpty(_layer.LayerType))
                                LayerType = LanguageTexts.Properties.Resources.Surface;
                            else
                            {
                                // must translate text to current language here
                                var languageManager = serviceProvider.GetService(typeof (ILanguageManager)) as
                                                        ILanguageManager;
                                LayerType = languageManager != null
                                                ? languageManager.GetString(_layer.LayerType)
                                                : _layer.LayerType;
                            }

                            // Pushes the stored values into the proxies before the change events
                            // are attached, so loading them does not count as an edit.
                            _range.NotifyValueChanged(0, _layer.Range, 0, null);
                            _startRange.NotifyValueChanged(0, _layer.StartRange, 0, null);

                            SvThreshold = _layer.SvThreshold;
                            BottomMargin = _layer.BottomMargin;
                            TargetsIntegration = _layer.TargetsIntegration;
                            SvfEnabled = _layer.SvfEnabled;
                            NoiseSpectrumEnabled = _layer.NoiseSpectrumEnabled;
                            SvBinOverlap = _layer.SvBinOverlap;
                        }

                        FormTitle = LanguageTexts.Properties.Resources.LayerPropertiesDialog;
                        HelpId = "Layer_properties.html";
                        // The setters above set ApplyIsEnabled to true; it is reset so the dialog
                        // opens with no pending change.
                        ApplyIsEnabled = false;
                    }
                }

                // Subscribed last so that only slider changes after setup enable Apply.
                _startRange.ValueChangeEvent += StartRange_ValueChangeEvent;
                _range.ValueChangeEvent += Range_ValueChangeEvent;
            }
            catch (Exception exc)
            {
                MsgLog.LogDebugMessage("IntegrationLayerForm:Exception reading parameters. " + exc.Message);
            }
            // Runs whether or not the setup above threw.
            base.AcquireServices(serviceProvider, parameters);
        }

        private void Range_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only value changes enable Apply; other change types are ignored.
            if (args.changeType == ChangeType.Value)
                ApplyIsEnabled = true;
        }

        private void StartRange_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Value)
                ApplyIsEnabled = true;
        }

        /// <summary>
        /// Swaps the start slider's table only on a switch into or out of Bottom; moving between
        /// Surface and Pelagic, or choosing Bottom twice, returns early. Example in meters: Surface
        /// to Bottom loads _rangeBottomTableMeter, then Bottom to Pelagic reloads
        /// _rangeSurfaceTableMeter. The range slider keeps its table in every case.
        /// </summary>
        private void SetLayerType(string layerType)
        {
            // Before the depth unit and slider exist, nothing happens and _lastLayerType is not
            // updated.
            if (null == _depthUnit || null == _startRangeControl)
                return;

            // if not modified - don't change.
            if (layerType == CommonTexts.Common.Bottom)
            {
                if (_lastLayerType == CommonTexts.Common.Bottom)
                    return;
                // Bottom layer selected than change table - else do not change.
                _startRangeControl.Header = "Start re Bottom (m)";
                // Select unit
                if (_depthUnit.Unit == "ft")
                {
                    _startRangeControl.SetValues(_rangeBottomTableFeet, _depthUnit);
                }
                else if (_depthUnit.Unit == "fath")
                {
                    _startRangeControl.SetValues(_rangeBottomTableFathom, _depthUnit);
                }
                else
                {
                    _startRangeControl.SetValues(_rangeBottomTableMeter, _depthUnit);
                }
                _lastLayerType = layerType;
            }
            else
            {
                if (_lastLayerType != CommonTexts.Common.Bottom)
                    return;

                _startRangeControl.Header = LanguageTexts.Properties.Resources.StartSurface_Generic;
                // Select unit
                if (_depthUnit.Unit == "ft")
                {
                    _startRangeControl.SetValues(_rangeSurfaceTableFeet, _depthUnit);
                }
                else if (_depthUnit.Unit == "fath")
                {
                    _startRangeControl.SetValues(_rangeSurfaceTableFathom, _depthUnit);
                }
                else
                {
                    _startRangeControl.SetValues(_rangeSurfaceTableMeter, _depthUnit);
                }
                _lastLayerType = layerType;
            }
        }

        /// <summary>
        /// Without a regions manager nothing is written and only the base accept runs.
        /// </summary>
        protected  override bool AcceptChanges()
        {
            if (null != _regionsManager)
            {
                _layer.Range = _range.GetValue();
                _layer.StartRange = _startRange.GetValue();
                _layer.SvThreshold = SvThreshold;
                _layer.BottomMargin = BottomMargin;
                // Stores the language-independent name, not the displayed text.
                _layer.LayerType = _valueDictionary[LayerType];
                _layer.TargetsIntegration = TargetsIntegration;
                _layer.SvfEnabled = SvfEnabled;
                _layer.NoiseSpectrumEnabled = NoiseSpectrumEnabled;
                _layer.SvBinOverlap = SvBinOverlap;
                

                if (LayerMode == EnumLayerMode.NewLayer)
                {
                    _regionsManager.AddRegion(_layer);
                    // Switching mode makes a later accept in the same dialog take the else branch
                    // and update the selected layer instead of adding another region.
                    LayerMode = EnumLayerMode.LayerProperties;
                }
                else
                {
                    _regionsManager.GetSelectedLayer().LayerProperties = _layer;
                }
            }

            return base.AcceptChanges();
        }

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification; nothing is done once imports are
        /// satisfied.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }

        public StructIntegrationLayer Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
            }
        }

        /// <summary>
        /// Setting the type also swaps the start slider table through SetLayerType and enables
        /// Apply; the value must be one of the _valueDictionary keys or the setter throws.
        /// </summary>
        public string LayerType
        {
            get { return _layerType; }
            set
            {
                _layerType = value;
                SetLayerType(_valueDictionary[LayerType]);
                Notify("LayerType");
                ApplyIsEnabled = true;
            }
        }

        public ObservableCollection<string> LayerTypeValueList
        {
            get { return _layerTypeValueList; }
            set
            {
                _layerTypeValueList = value; 
                Notify("LayerTypeValueList");
            }
        }

        /// <summary>
        /// Must run before AcquireServices; otherwise the sliders never receive their proxies,
        /// tables or default values.
        /// </summary>
        internal void SetSlides(RangeSlider leftControl, RangeSlider rightControl)
        {
            _startRangeControl = leftControl;
            _startRangeControl.FollowTable = false;
            _rangeControl = rightControl;
            _rangeControl.FollowTable = false;
        }

        /// <summary>
        /// Like the other bound setters below, this notifies the view and enables Apply on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public double BottomMargin
        {
            get { return _bottomMargin; }
            set
            {
                _bottomMargin = value;
                Notify("BottomMargin");
                ApplyIsEnabled = true;
            }
        }

        public double SvThreshold
        {
            get { return _svThreshold; }
            set
            {
                _svThreshold = value;
                Notify("SvThreshold");
                ApplyIsEnabled = true;
            }
        }

        public double SvBinOverlap
        {
            get { return _svBinOverlap; }
            set
            {
                _svBinOverlap = value;
                Notify("SvBinOverlap");
                ApplyIsEnabled = true;
            }
        }
      
        /// <summary>
        /// Unlike the other setters, changing the title does not enable Apply.
        /// </summary>
        public string FormTitle
        {
            get { return _formTitle; }
            set
            {
                _formTitle = value;
                Notify("FormTitle");
            }
        }

        public bool TargetsIntegration
        {
            get { return _targetsIntegration; }
            set
            {
                _targetsIntegration = value;
                Notify("TargetsIntegration");
                ApplyIsEnabled = true;
            }
        }

        public bool SvfEnabled
        {
            get { return _svfEnabled; }
            set
            {
                _svfEnabled = value;
                Notify("SvfEnabled");
                ApplyIsEnabled = true;
            }
        }

        public bool NoiseSpectrumEnabled
        {
            get { return _noiseSpectrumEnabled; }
            set
            {
                _noiseSpectrumEnabled = value;
                Notify("NoiseSpectrumEnabled");
                ApplyIsEnabled = true;
            }
        }
    }

}
