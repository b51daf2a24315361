using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;
using XmlUtilities = Lornevia.CommonAndInterfaces.Utility.XmlUtilities;

namespace Lornevia.FormsAndControls.CommonWpfForms.CATATestSettings
{
    /// <summary>
    /// View model for controlling the tracker settings tool
    /// </summary>
    public abstract class TrackerSettingsViewModelBase : FormControlViewModel, IPingUsageConfigurationServiceClient, IPingAdministrationServiceClient
    {
        /// <summary>
        /// The display order of the detector modes. Each entry must also be a key in
        /// _detectorModeMap, or selecting it in the UI fails in the DetectorModeString setter.
        /// </summary>
        protected ObservableCollection<string> _detectorModes = new ObservableCollection<string>
                                                               {    
                                                                    Resources.SO_CFAR,
                                                                    Resources.GO_CFAR,
                                                                    Resources.CA_CFAR
                                                               };

        /// <summary>
        /// Maps the display text to the enum value. The keys must be unique, so the three resource
        /// strings must differ, or the initializer throws at construction.
        /// </summary>
        protected Dictionary<string, DetectorModes> _detectorModeMap = new Dictionary<string, DetectorModes>
                                                                       {
                                                                            { Resources.SO_CFAR, DetectorModes.SO_CFAR },
                                                                            { Resources.GO_CFAR, DetectorModes.GO_CFAR },
                                                                            { Resources.CA_CFAR, DetectorModes.CA_CFAR }
                                                                       };
        protected double _referanceCellParam;
        protected double _guardCellParam;
        protected double _cellUnderTestParam;
        protected double _blobAreaMaximumParam;
        protected double _blobAreaMinimumParam;
        protected double _detectorRangeMinimumParam;
        protected DetectorModes _detectorMode;
        protected double _detectorRangeMaximumParam;
        protected IPingUsage _pingUsage;
        private IPingAdministration _pingAdministration;
        protected Visibility _detectorRangeMaximumVisibility = Visibility.Collapsed;
        private Visibility _multiFanSectionVisibility = Visibility.Collapsed;
        private Visibility _singleFanSectionVisibility;
        private bool _pingUsageChanged;

        /// <summary>
        /// Holds the last usage received. It is reused when only the available fans change.
        /// </summary>
        private List<string> _dataSetUsage = new List<string>();
        /// <summary>
        /// Holds the last fan names received from ping administration. It is reused when only the
        /// usage changes.
        /// </summary>
        private List<string> _datasetNamesList = new List<string>();

        /// <summary>
        /// Engineering unit object to be used to get the unit for length
        /// </summary>
        protected EngineeringUnit _lengthEngineeringUnit;

        /// <summary>
        /// Engineering unit object to be used to get the unit for speed
        /// </summary>
        protected EngineeringUnit _speedEngineeringUnit;

        private string _lengthUnit = "m";
        private string _speedUnit = "m/s";
        protected Visibility _objectAlarmSettingsVisibility;
        protected Visibility _trackerSettingsVisibility;

        private double _probabilityOfFalseAlarmSliderMinValue;
        private double _probabilityOfFalseAlarmSliderMaxValue;
        private double _probabilityOfFalseAlarmSliderPos;
        private double _probabilityOfFalseAlarm;

        private List<CataDatasetName> _cataDatasetNames = new List<CataDatasetName>();

        private double _referenceCellMin;
        private double _referenceCellMax;
        private double _detectorRangeMinimumMin;
        private double _detectorRangeMinimumMax;
        private double _detectorRangeMaximumMin;
        private double _detectorRangeMaximumMax;
        private double _cellUnderTestMax;
        private double _cellUnderTestMin;
        private double _guardCellMax;
        private double _guardCellMin;
        private double _blobAreaMaximumMax;
        private double _blobAreaMaximumMin;
        private double _blobAreaMinimumMax;
        private double _blobAreaMinimumMin;

        /// <summary>
        /// Constructor
        /// </summary>
        protected TrackerSettingsViewModelBase(IFormService formService) : base(formService)
        {
        }

        /// <summary>
        /// Handle the menu config node
        /// </summary>
        /// <param name="menuNode"> Node for menu config</param>
        public override void OnLoadMenuConfig(System.Xml.XmlNode menuNode)
        {
            // With no menu node the visibility defaults stay as they are: the multi-fan section
            // collapsed and the single-fan section at the Visibility default, which is Visible.
            if (menuNode != null)
            {
                string multiFanSelection = XmlUtilities.GetXmlAttribute(menuNode, "MultiFanSelection");
                // Only the exact attribute value "1" switches to the multi-fan section. A missing
                // attribute or any other value keeps the single-fan defaults.
                if (multiFanSelection != null && multiFanSelection == "1")
                {   //Only available if /menu=SUBCTRLTYPE1,SUBCTRLTYPE0,IS_MULTISENSOR is given in the CommandLine
                    MultiFanSectionVisibility = Visibility.Visible;
                    SingleFanSectionVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Acquire services defined by the base class (FormControlViewModel)
        /// and set the script state id.
        /// </summary>
        /// <param name="parameters"> list of parameters, where first parameter is the scriptId </param>
        public override void OnAcquireServices(object[] parameters)
        {
            // _pingUsage is subscribed below without a null check. The later null check only
            // guards the read of the current usage.
            _pingUsage = (IPingUsage)ServiceProvider.GetService(typeof(IPingUsage));
            _pingAdministration = (IPingAdministration)ServiceProvider.GetService(typeof(IPingAdministration));
            // Subscribing before the initial reads means usage updates from this point on come
            // through the callbacks. If a callback arrives first, the reads below overwrite it
            // with the current state.
            _pingUsage.SubscribePingUsageConfiguration(this);
            if (_pingAdministration != null)
            {
                _pingAdministration.SubscribePingAdministration(this);
            }

            if (_pingUsage != null)
            {
                _dataSetUsage = PingUsageDataSetUsage.ToList();
            }

            if (_pingAdministration != null)
            {
                _datasetNamesList = _pingAdministration.DatasetNames.ToList();
            }
            // Runs even when one or both services are missing. The lists then stay empty, and the
            // fan section shows no entries.
            UpdateDataSetNames(_datasetNamesList, _dataSetUsage);

            _lengthEngineeringUnit = new EngineeringUnit("Length", ServiceProvider);
            _speedEngineeringUnit = new EngineeringUnit("Speed", ServiceProvider);
            // Replaces the "m" and "m/s" defaults with the units from the engineering unit service
            // before the base class finishes acquisition.
            LengthUnit = _lengthEngineeringUnit.Unit;
            SpeedUnit = _speedEngineeringUnit.Unit;

            // The base acquisition runs last, after the subscriptions and unit lookups.
            base.OnAcquireServices(parameters);
        }

        /// <summary>
        /// Handle release of services
        /// </summary>
        public override void OnReleaseServices()
        {
            // Detaches the handlers from the current items before unsubscribing from the services.
            UnsubcribeCataDataSetEvents();
            
            if (_pingAdministration != null)
            {
                _pingAdministration.UnsubscribePingAdministration(this);
            }
            
            // Called without a null check, unlike _pingAdministration, so it relies on
            // OnAcquireServices having obtained the service.
            _pingUsage.UnsubscribePingUsageConfiguration(this);
        }

        private void UnsubcribeCataDataSetEvents()
        {

            foreach (CataDatasetName cataDataset in CataDatasetNames)
            {
                cataDataset.SelectionChanged -= NewDatasetNameSelectionChanged;
            }
        }

        /// <summary>
        /// Accept the changes
        /// </summary>
        /// <returns> false - by convention </returns>
        public override bool OnAcceptChanges()
        {            
            // The usage array is written back only when a fan checkbox was toggled, so an accept
            // that changed only detector parameters leaves ping usage untouched. The flag is
            // cleared afterwards so the next accept does not resend it.
            if (_pingUsageChanged)
            {
                UpdatePingUsageWithNewSettings();
                _pingUsageChanged = false;
            }

            // The tracker parameters are always pushed on accept, whether or not any changed.
            UpdateCataWithNewSetting();

            HasChanges = false;

            // Returns false whatever the outcome.
            return false;
        }

        /// <summary>
        /// /// Update CataDatasetNames observable collection with new datasetnames and dataset usage
        /// </summary>
        /// <param name="datasetNamesList">List of dataset names handled by pingadministration</param>
        /// <param name="dataSetUsage">Different datasets used by pingUsage</param>
        protected void UpdateDataSetNames(List<string> datasetNamesList, List<string> dataSetUsage)
        {
            List<CataDatasetName> tmpDatasetNames = new List<CataDatasetName>();
            foreach (var datasetName in datasetNamesList)
            {
                CataDatasetName dn = new CataDatasetName { Name = datasetName, Selected = false };
                // An item is selected exactly when its name is in the usage list. A usage entry
                // with no matching available name produces no item and is left out.
                if (dataSetUsage.Contains(datasetName))
                {
                    dn.Selected = true;
                }
                // Hooked after Selected has been set, so the initial selection above does not
                // trigger NewDatasetNameSelectionChanged.
                dn.SelectionChanged += NewDatasetNameSelectionChanged;
                tmpDatasetNames.Add(dn);
            }
            // Saves and restores HasChanges around the swap, so a rebuild triggered by a service
            // update does not mark the form dirty by itself. Only user selection changes and
            // parameter edits set it.
            var hasChanges = HasChanges;
            // The whole list is replaced rather than edited in place, so the UI gets one
            // CataDatasetNames notification. The old items keep their SelectionChanged handlers,
            // because only OnReleaseServices unsubscribes, and it does so only for the current
            // list.
            CataDatasetNames = tmpDatasetNames;
            HasChanges = hasChanges;
        }

        /// <summary>
        /// Triggered when the selection is changes for any of the CataDatasets
        /// </summary>
        /// <param name="sender"> CataDatasetName object</param>
        /// <param name="e"> arguments </param>
        private void NewDatasetNameSelectionChanged(object sender, EventArgs e)
        {
            // Marks the fan selection as needing a write-back on the next accept.
            _pingUsageChanged = true;
            HasChanges = true;
        }

        /// <summary>
        /// /// Update PingUsageDatasetUsage with new selected
        /// </summary>
        private void UpdatePingUsageWithNewSettings()
        {
            List<string> selectedCataDatasetNames = new List<string>();
            foreach (CataDatasetName cataDatasetName in CataDatasetNames)
            {
                if (cataDatasetName.Selected)
                {
                    selectedCataDatasetNames.Add(cataDatasetName.Name);
                }
            }
            // Order follows CataDatasetNames, which keeps the order of the available fan names,
            // not the previous usage order. If nothing is checked, an empty array is sent.
            PingUsageDataSetUsage = selectedCataDatasetNames.ToArray();
        }

        /// <summary>
        /// Length unit to be displayed after tracker settings
        /// </summary>
        public string LengthUnit
        {
            get
            {
                return _lengthUnit;
            }
            private set
            {
                _lengthUnit = value;
                OnPropertyChanged("LengthUnit");
            }
        }

        /// <summary>
        /// Speed unit to be displayed after tracker settings
        /// </summary>
        public string SpeedUnit
        {
            get
            {
                return _speedUnit;
            }
            set
            {
                _speedUnit = value;
                OnPropertyChanged("SpeedUnit");
            }
        }

        /// <summary>
        /// //Property used to control the visibility of Object Alarm settings section
        /// </summary>
        public Visibility ObjectAlarmSettingsVisibility
        {
            get
            {
                return _objectAlarmSettingsVisibility;
            }
            set
            {
                _objectAlarmSettingsVisibility = value;
                OnPropertyChanged("ObjectAlarmSettingsVisibility");
            }
        }

        /// <summary>
        /// //Property used to control the visibility of CFAR & display settings section
        /// </summary>
        public Visibility TrackerSettingsVisibility
        {
            get
            {
                return _trackerSettingsVisibility;
            }
            set
            {
                _trackerSettingsVisibility = value;
                OnPropertyChanged("TrackerSettingsVisibility");
            }
        }

        /// <summary>
        /// Update the sliderpos parameter with the new value
        /// </summary>
        /// <param name="sliderPos">slider value</param>
        protected void UpdateSliderPos(double sliderPos)
        {
            // Used to load a value into the slider without going through the property setter. This
            // raises a notification but does not recompute ProbabilityOfFalseAlarm or set
            // HasChanges, so loading saved settings does not mark the form dirty.
            _probabilityOfFalseAlarmSliderPos = sliderPos;
            OnPropertyChanged("ProbabilityOfFalseAlarmSliderPos");
        }

        /// <summary>
        /// Convert the slider value to threshold value which will be used by CATA.
        /// Example: sliderPos value -1 will be 10^-1 which is 0.1
        /// </summary>
        /// <param name="sliderPos">slider value</param>
        private void UpdateThresholdParameter(double sliderPos)
        {
            // The slider works in decades, with the position as the exponent. For example, -3
            // gives 10^-3 = 0.001 and 0 gives 1. The probability therefore always stays above
            // zero.
            double thresholdVal =  Math.Pow(10, sliderPos);
            ProbabilityOfFalseAlarm = thresholdVal;
        }

        /// <summary>
        /// Minimum value of ProbabilityOfFalseAlarmSlider
        /// </summary>
        public double ProbabilityOfFalseAlarmSliderMinValue
        {
            get
            {
                return _probabilityOfFalseAlarmSliderMinValue;
            }
            set
            {
                _probabilityOfFalseAlarmSliderMinValue = value;
                OnPropertyChanged("ProbabilityOfFalseAlarmSliderMinValue");
            }
        }

        /// <summary>
        /// Maximum value of ProbabilityOfFalseAlarmSlider
        /// </summary>
        public double ProbabilityOfFalseAlarmSliderMaxValue
        {
            get
            {
                return _probabilityOfFalseAlarmSliderMaxValue;
            }
            set
            {
                _probabilityOfFalseAlarmSliderMaxValue = value;
                OnPropertyChanged("ProbabilityOfFalseAlarmSliderMaxValue");
            }
        }

        /// <summary>
        /// Slider value of ProbabilityOfFalseAlarmSliderPos
        /// Example: -1 means 10^-1 which is 0.1
        /// </summary>
        public double ProbabilityOfFalseAlarmSliderPos
        {
            get
            {
                return _probabilityOfFalseAlarmSliderPos;
            }
            set
            {
                _probabilityOfFalseAlarmSliderPos = value;
                // This does not raise a change notification for the slider position itself. Only
                // ProbabilityOfFalseAlarm notifies, and it sets HasChanges.
                UpdateThresholdParameter(_probabilityOfFalseAlarmSliderPos);
            }
        }

        /// <summary>
        /// Slider value after doing 10^sliderPos to get the actual Probability of False Alarm
        /// Example: -1 means 10^-1 which is 0.1
        /// </summary>
        public double ProbabilityOfFalseAlarm
        {
            get
            {
                return _probabilityOfFalseAlarm;
            }
            set
            {
                _probabilityOfFalseAlarm = value;
                OnPropertyChanged("ProbabilityOfFalseAlarm");
                // Every parameter setter marks the form dirty, including values loaded in code.
                // Derived classes that load settings must reset HasChanges afterwards if the form
                // should start clean.
                HasChanges = true;
            }
        }

        /// <summary>
        /// Reference cell for the tracker while doing slice thresholding
        /// </summary>
        public double ReferenceCell
        {
            get
            {
                return _referanceCellParam;
            }
            set
            {
                _referanceCellParam = value;
                OnPropertyChanged("ReferenceCell");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Minimum value for Reference cell
        /// </summary>
        public double ReferenceCellMin
        {
            get { return _referenceCellMin; }
            set
            {
                _referenceCellMin = value;
                OnPropertyChanged("ReferenceCellMin");
            }
        }

        /// <summary>
        /// Maximum value for Reference cell
        /// </summary>
        public double ReferenceCellMax
        {
            get { return _referenceCellMax; }
            set
            {
                _referenceCellMax = value;
                OnPropertyChanged("ReferenceCellMax");
            }
        }

        /// <summary>
        /// Detector Range Minimum (m) value for the tracker
        /// </summary>
        public double DetectorRangeMinimum
        {
            get
            {
                return _detectorRangeMinimumParam;
            }

            set
            {
                _detectorRangeMinimumParam = value;
                OnPropertyChanged("DetectorRangeMinimum");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Used to control the visibility of DetectorRangeMaximum control
        /// </summary>
        public Visibility DetectorRangeMaximumVisibility
        {
            get
            {
                return _detectorRangeMaximumVisibility;
            }
            set
            {
                _detectorRangeMaximumVisibility = value;
                OnPropertyChanged("DetectorRangeMaximumVisibility");
            }
        }

        /// <summary>
        /// Detector range maximum (m) value for the tracker
        /// </summary>
        public double DetectorRangeMaximum
        {
            get
            {
                return _detectorRangeMaximumParam;
            }

            set
            {
                _detectorRangeMaximumParam = value;
                OnPropertyChanged("DetectorRangeMaximum");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Minimum value for Detector range Minimum
        /// </summary>
        public double DetectorRangeMinimumMin
        {
            get { return _detectorRangeMinimumMin; }
            set
            {
                _detectorRangeMinimumMin = value;
                OnPropertyChanged("DetectorRangeMinimumMin");
            }
        }

        /// <summary>
        /// Maximum value for Detector range Minimum
        /// </summary>
        public double DetectorRangeMinimumMax
        {
            get { return _detectorRangeMinimumMax; }
            set
            {
                _detectorRangeMinimumMax = value;
                OnPropertyChanged("DetectorRangeMinimumMax");
            }
        }

        /// <summary>
        /// Minimum value for Detector Range Maximum
        /// </summary>
        public double DetectorRangeMaximumMin
        {
            get { return _detectorRangeMaximumMin; }
            set
            {
                _detectorRangeMaximumMin = value;
                OnPropertyChanged("DetectorRangeMaximumMin");
            }
        }

        /// <summary>
        /// Maximum value for DetectorRangeMaximum
        /// </summary>
        public double DetectorRangeMaximumMax
        {
            get { return _detectorRangeMaximumMax; }
            set
            {
                _detectorRangeMaximumMax = value;
                OnPropertyChanged("DetectorRangeMaximumMax");
            }
        }

        /// <summary>
        /// Number of cells for the tracker to perform the slice thresholding
        /// </summary>
        public double CellUnderTest
        {
            get
            {
                return _cellUnderTestParam;
            }

            set
            {
                _cellUnderTestParam = value;
                OnPropertyChanged("CellUnderTest");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Maximum value of CellUnderTest
        /// </summary>
        public double CellUnderTestMax
        {
            get { return _cellUnderTestMax; }
            set
            {
                _cellUnderTestMax = value;
                OnPropertyChanged("CellUnderTestMax");
            }
        }

        /// <summary>
        /// Minimum value of CellUnderTest
        /// </summary>
        public double CellUnderTestMin
        {
            get { return _cellUnderTestMin; }
            set
            {
                _cellUnderTestMin = value;
                OnPropertyChanged("CellUnderTestMin");
            }
        }

        /// <summary>
        /// Guard cell is the number of cells for the tracker to perform the slice thresholding
        /// </summary>
        public double GuardCell
        {
            get
            {
                return _guardCellParam;
            }

            set
            {
                _guardCellParam = value;
                OnPropertyChanged("GuardCell");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Maximum value of guard cell
        /// </summary>
        public double GuardCellMax
        {
            get { return _guardCellMax; }
            set
            {
                _guardCellMax = value;
                OnPropertyChanged("GuardCellMax");
            }
        }

        /// <summary>
        /// Minimum value of guard cell
        /// </summary>
        public double GuardCellMin
        {
            get { return _guardCellMin; }
            set
            {
                _guardCellMin = value;
                OnPropertyChanged("GuardCellMin");
            }
        }

        /// <summary>
        /// Blob area maximum value in meter2 for the tracker target
        /// </summary>
        public double BlobAreaMaximum
        {
            get
            {
                return _blobAreaMaximumParam;
            }

            set
            {
                _blobAreaMaximumParam = value;
                OnPropertyChanged("BlobAreaMaximum");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Maximum value of BlobAreaMaximum
        /// </summary>
        public double BlobAreaMaximumMax
        {
            get { return _blobAreaMaximumMax; }
            set
            {
                _blobAreaMaximumMax = value;
                OnPropertyChanged("BlobAreaMaximumMax");
            }
        }

        /// <summary>
        /// Minimum value of BlobAreaMaximum
        /// </summary>
        public double BlobAreaMaximumMin
        {
            get { return _blobAreaMaximumMin; }
            set
            {
                _blobAreaMaximumMin = value;
                OnPropertyChanged("BlobAreaMaximumMin");
            }
        }

        /// <summary>
        /// Blob area minimum in meter2 for the tracker target
        /// </summary>
        public double BlobAreaMinimum
        {
            get
            {
                return _blobAreaMinimumParam;
            }

            set
            {
                _blobAreaMinimumParam = value;
                OnPropertyChanged("BlobAreaMinimum");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Maximum value of BlobAreaMinimum
        /// </summary>
        public double BlobAreaMinimumMax
        {
            get { return _blobAreaMinimumMax; }
            set
            {
                _blobAreaMinimumMax = value;
                OnPropertyChanged("BlobAreaMinimumMax");
            }
        }

        /// <summary>
        /// Minimum value of BlobAreaMinimum
        /// </summary>
        public double BlobAreaMinimumMin
        {
            get { return _blobAreaMinimumMin; }
            set
            {
                _blobAreaMinimumMin = value;
                OnPropertyChanged("BlobAreaMinimumMin");
            }
        }

        /// <summary>
        /// Mode of detector used by the tracker
        /// SO_CFAR - Mode used when doing single fan
        /// GO_CFAR - Mode used                when doing 2 fans
        /// CA_CFAR - Mode used when doing more then 2 fans
        /// </summary>
        public DetectorModes DetectorMode
        {
            get
            {
                return _detectorMode;
            }

            set
            {
                _detectorMode = value;
                OnPropertyChanged("DetectorMode");
                // DetectorModeString is computed from _detectorMode, so it needs its own
                // notification whenever the mode changes.
                OnPropertyChanged("DetectorModeString");
                HasChanges = true;
            }
        }

        /// <summary>
        /// Get mapping from DetectorMode enum to string that is more readable for
        /// the user.
        /// </summary>
        public string DetectorModeString
        {
            get
            {
                // A reverse lookup by value. If the current mode has no entry in the map, this
                // yields null, the default key.
                return _detectorModeMap.FirstOrDefault(kvp => kvp.Value == _detectorMode).Key;
            }
            set
            {
                // The value must be one of the map's keys. Any other string, including null, makes
                // the indexer throw.
                DetectorMode = _detectorModeMap[value];
            }
        }

        /// <summary>
        /// Collection of detector names for display in UI
        /// </summary>
        public ObservableCollection<string> DetectorModesList
        {
            get { return _detectorModes; }
        }

        /// <summary>
        /// List of CataDatasetNames for the UI
        /// </summary>
        public List<CataDatasetName> CataDatasetNames
        {
            get { return _cataDatasetNames; }
            set
            {
                _cataDatasetNames = value;
                OnPropertyChanged("CataDatasetNames");
            }
        }

        /// <summary>
        /// Visibility to enable/disable the multifan section
        /// </summary>
        public Visibility MultiFanSectionVisibility
        {
            get { return _multiFanSectionVisibility; }
            set
            {
                _multiFanSectionVisibility = value;
                OnPropertyChanged("MultiFanSectionVisibility");
            }
        }

        /// <summary>
        /// Visibility to enable/disable the singlefan section
        /// </summary>
        public Visibility SingleFanSectionVisibility
        {
            get { return _singleFanSectionVisibility; }
            set
            {
                _singleFanSectionVisibility = value;
                OnPropertyChanged("SingleFanSectionVisibility");
            }
        }

        /// <summary>
        /// Call back method for IPingUsageConfigurationServiceClient.
        /// </summary>
        public void NotifyPingProfilingUsageUpdated(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations)
        {
        }

        /// <summary>
        /// Call back method for IPingUsageConfigurationServiceClient.
        /// </summary>
        public virtual void NotifyPingTrackingUsageUpdated(string[] pingTrackingUsageConfigurations)
        {
        }

        /// <summary>
        /// Call back method for ApiServices.IPingUsageConfigurationServiceClient.
        /// </summary>
        public virtual void NotifyPingObjectAlarmUsageUpdated(string[] pingObjectAlarmUsageConfigurations)
        {
        }

        /// <summary>
        /// Call back method for IPingUsageConfigurationServiceClient.
        /// </summary>
        protected void NotifyPingUsageUpdated(string[] pingUsageConfigurations)
        {
            // Stores the new usage and rebuilds the list against the last known fan names. The
            // current selections are discarded, but HasChanges is kept.
            _dataSetUsage = pingUsageConfigurations.ToList();
            UpdateDataSetNames(_datasetNamesList, _dataSetUsage);
        }

        /// <summary>
        /// Callback method from the interface IPingUsageConfigurationServiceClient
        /// </summary>
        /// <param name="pingTxConfigurations"></param>
        /// <param name="hint"></param>
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {
        }

        /// <summary>
        /// Callback method from the interface IPingAdministrationServiceClient
        /// </summary>
        /// <param name="availableFans">Array of fan names like Fan 0, Fan 1 etc</param>
        public void NotifyAvailableFansUpdated(string[] availableFans)
        {
            // Rebuilds the list against the last known usage. Selections that were not yet
            // accepted are lost, although _pingUsageChanged stays set.
            _datasetNamesList = availableFans.ToList();
            UpdateDataSetNames(_datasetNamesList, _dataSetUsage);
        }

        /// <summary>
        /// Callback method from the interface IPingAdministrationServiceClient
        /// </summary>
        public void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays)
        {
        }

        /// <summary>
        /// To get and set the PingUsages
        /// </summary>
        protected abstract string[] PingUsageDataSetUsage { get; set; }

        /// <summary>
        /// Called on every accept to push the current detector parameters to the tracker.
        /// </summary>
        protected abstract void UpdateCataWithNewSetting();
    }
}
