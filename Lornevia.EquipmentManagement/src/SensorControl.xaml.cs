/*
 * Holds one sensor's configuration behind a WPF control. This covers its template name and
 * translation, a user-chosen name, its number, label id choices, and a data update rate picked
 * from a comma-separated list. It also keeps a list of SensorValueControl children whose
 * visibility depends on advanced configuration. Property setters raise PropertyChanged through
 * Notify so bindings refresh. Language translation, the XAML content (InitializeComponent) and the
 * services handed to children are available only after AcquireServices receives a non-null
 * provider. The copy constructor therefore acquires the model's provider before copying names and
 * rebuilding each sensor value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// Interaction logic for SensorControl.xaml
    /// </summary>
    public partial class SensorControl : UserControl, INotifyPropertyChanged, IComponentRunControl
    {
        /// <summary>
        /// Backing collection for the rate choices; InitializeUpdateRateSelectionValues clears and
        /// refills this same instance rather than replacing it.
        /// </summary>
        ObservableCollection<UpdateRateAlternative> dataUpdateRateAlternatives = new ObservableCollection<UpdateRateAlternative>();

        #region Services

        private IServiceProvider Integrator;
        private ILanguageManager languageManager;
        /// <summary>
        /// Backing field for DataUpdateRateAlternativesString; the default constructor writes it
        /// directly and then builds the list itself.
        /// </summary>
        public string dataUpdateRateAlternativesString;

        public T LocateService<T>()
        {
            // Returns default(T), null for interfaces, when no provider is held, so
            // languageManager can stay null and every setter using it checks for that.
            if (Integrator != null)   //Integrator is null if only one parameter is created
                return (T)Integrator.GetService(typeof(T)); // Locate Interface by its GUID

            return default(T);
        }
        #endregion

        #region Parameters

        public FishingGearConfiguration FGConfig { get; set; }

        string sensorNameUser = "";
        /// <summary>
        /// Setting a non-empty value routes through SensorNameTranslated, which decides whether the
        /// value is kept as the user name.
        /// </summary>
        public string SensorNameUser
        {
            get { return sensorNameUser; }
            set
            {
                sensorNameUser = value;
                if (sensorNameUser.Length > 0)  // Set new translation
                    SensorNameTranslated = sensorNameUser;
            }
        }

        string sensorNameTranslated = "";
        public string SensorNameTranslated
        {
            get { return sensorNameTranslated; }
            set
            {
                sensorNameTranslated = value;
                // The user name is kept only when a language manager exists and the text differs
                // from the template's translation. Otherwise it is emptied, so a name equal to the
                // translated template counts as not user-set.
                if (languageManager != null && sensorNameTranslated != languageManager.GetString(sensorName))  // Not from template
                    sensorNameUser = sensorNameTranslated;
                else
                    sensorNameUser = "";
                Notify("SensorNameTranslated");
            }
        }

        string sensorName;
        public string SensorName
        {
            get { return sensorName; }
            set
            {
                sensorName = value;
                // Precedence: translated template when no user name exists, then the user name,
                // then the raw name when there is no language manager. For example, the default
                // constructor's "No Sensor" with no services ends up as the translated name
                // unchanged.
                if (languageManager != null && SensorNameUser.Length == 0)   // Not already set
                    SensorNameTranslated = languageManager.GetString(sensorName);
                else if (SensorNameUser.Length > 0)
                    SensorNameTranslated = sensorNameUser;
                else SensorNameTranslated = sensorName;
                
            }
        }

        int sensorNumber;
        public int SensorNumber
        {
            get { return sensorNumber; }
            set
            {
                sensorNumber = value;
                Notify("SensorNumber");
            }
        }

        int maxLabelId = 1;
        List<int> labelIdAlternatives = new List<int>();
        /// <summary>
        /// Changing the maximum rebuilds the choices as 1..MaxLabelId, e.g. 3 gives [1, 2, 3]; zero
        /// or less gives an empty list.
        /// </summary>
        public int MaxLabelId
        {
            get { return maxLabelId; }
            set
            {
                maxLabelId = value;
                InitializeLabelIdSelectionValues();
                Notify("LabelIdAlternatives");
                Notify("LabelId");
            }
        }

        public List<int> LabelIdAlternatives
        {
            get { return labelIdAlternatives; }
            set
            {
                // The assigned list itself is then cleared and refilled with 1..MaxLabelId, so its
                // passed-in contents are not kept.
                labelIdAlternatives = value;
                InitializeLabelIdSelectionValues();
                Notify("LabelIdAlternatives");
                Notify("LabelId");
            }
        }

        int labelId;
        public int LabelId
        {
            get { return labelId; }
            set
            {
                labelId = value;
                Notify("LabelId");
                // After the id changes, the fishing gear configuration is asked to refresh its
                // external sensor values; nothing happens while FGConfig is unset.
                if (FGConfig != null)
                    FGConfig.UpdateExtSensorValuesWithExtSensorAlternatives("SetReadableExtSensorValFromExtSensorVal");
            }
        }

        UpdateRateAlternative selectedDataUpdateRate;

        public UpdateRateAlternative DataUpdateRate
        {
            get { return selectedDataUpdateRate; }

            set
            {
                selectedDataUpdateRate = value;

                // Matches by User string and selects the first equal entry in the combo box. With
                // no match, or before InitializeComponent creates the combo box, the selection is
                // left as it was.
                for (int i = 0; i < dataUpdateRateAlternatives.Count; i++)  // Need to find index due to we use the User string as number
                {
                    if (value.User == dataUpdateRateAlternatives[i].User)
                    {
                        if (comboBoxDataUpdateRate != null)
                            comboBoxDataUpdateRate.SelectedIndex = i;
                        break;
                    }
                }
                Notify("DataUpdateRate");
            }
        }
        public string DataUpdateRateAlternativesString
        {
            get { return dataUpdateRateAlternativesString; }
             set
            {
                dataUpdateRateAlternativesString = value;
                // Splits the new string, so "Fast,Normal,Slow" yields three alternatives, each
                // built with the current language manager.
                InitializeUpdateRateSelectionValues();
                Notify("DataUpdateRateAlternatives");
            }
        }
        public ObservableCollection<UpdateRateAlternative> DataUpdateRateAlternatives
        {
            get { return dataUpdateRateAlternatives; }
            set
            {
                dataUpdateRateAlternatives = value;
                Notify("DataUpdateRateAlternatives");
            }
        }

        public List<SensorValueControl> sensorValueList = new List<SensorValueControl>();
        public List<SensorValueControl> SensorValueList
        {
            get { return sensorValueList; }
            set { sensorValueList = value; }
        }

        public string FirstSensorValueInList
        {
            // Needs at least one sensor value; indexing an empty list throws. The setter ignores
            // its value.
            get { return sensorValueList[0].ToString(); }
            set { }
        }

        bool advancedConfig = false;
        public bool AdvancedConfiguration
        {
            get { return advancedConfig; }
            set
            {
                // Children with measurement type "IntSensorVal" stay visible in both modes; all
                // others show only in advanced configuration.
                if (advancedConfig != value) // Only act on changes
                {
                    advancedConfig = value;
                    foreach (SensorValueControl svc in sensorValueList)
                    {
                        // Additional fields only visible in advanced configuration
                        if (!advancedConfig && svc.MeasurementType != "IntSensorVal")
                            svc.Visibility = System.Windows.Visibility.Collapsed;
                        else
                            svc.Visibility = System.Windows.Visibility.Visible;
                    }

                    Notify("SensorValueList");
                }
            }
        }

        #endregion

        #region Constructor
        public SensorControl()
        {
            SensorName = "No Sensor";
            SensorNumber = 0;
            // Set before the alternatives exist, so the selection loop finds nothing to match
            // here.
            DataUpdateRate = new UpdateRateAlternative("N", null);  // default
            dataUpdateRateAlternativesString = "Fast,Normal,Slow"; //Default
            InitializeUpdateRateSelectionValues();
        }

        public SensorControl(SensorControl model)
        {
            // Shares the model's provider so translation and InitializeComponent are available
            // before the names are copied.
            AcquireServices(model.GetIntegrator()); // set services

            // Copy settings
            SensorNameTranslated = model.SensorNameTranslated; // switch to language of Simres.
            SensorName = model.SensorName;     // Cant set SensorNameTranslated, language is not loaded.
            SensorNameUser = model.SensorNameUser;//   Now, SensorNameTranslated is set
            SensorNumber = model.SensorNumber;
            // Rebuilds the alternatives first so that setting DataUpdateRate next can find the
            // matching entry and select it in the combo box.
            DataUpdateRateAlternativesString = model.DataUpdateRateAlternativesString;
            DataUpdateRate = model.DataUpdateRate;
            // Set before the sensor values are recreated so CreateSensorValue collapses the
            // non-advanced ones correctly.
            AdvancedConfiguration = model.AdvancedConfiguration;
            InitializeUpdateRateSelectionValues();

            // Copy sensor values
            foreach (SensorValueControl svc in model.sensorValueList)
            {
                // Builds new SensorValueControl objects, so the copy shares no child controls with
                // the model.
                CreateSensorValue(svc.SensorType, svc.Channel, svc.ChannelMin, svc.ChannelMax, svc.Offset, svc.SensorValueNameUser,
                    svc.SensorValueName, svc.MeasurementUnit, svc.SensorGroupType,
                    svc.MaxRange, svc.MinRange, svc.RangeStep, svc.ManualValue, svc.MeasurementType, svc.SensorText, svc.ExtSensorVal,
                    svc.Calibration, svc.AlarmLimitHi, svc.AlarmLimitLo, svc.AlarmMessage, svc.AlarmAudio, svc.SelectInstallationSide, svc.InstallationSide);
            }
        }
        #endregion

        #region Layout
        public double ScreenCurtainOpacity
        {
            get { return screenCurtainOpacity; }
            set
            {
                screenCurtainOpacity = value;
                Notify("ScreenCurtainOpacity");
            }
        }
        double screenCurtainOpacity;

        /// <summary>
        /// Adds a new child before configuring it, passing on this control's provider, which may be
        /// null if services were never acquired.
        /// </summary>
        public void CreateSensorValue(string sensorType, int channel, int channelMin, int channelMax, double offset, string valueNameUser, string valueName, string measurementUnit, string sensorGroupType, double maxRange, double minRange, double rangeStep, double manualValue,
            string measurementType, string sensorText, string extSensorVal, int calibration, double alarmLimitHi, double alarmLimitLo, int alarmMessage, int alarmAudio, int selectInstallationSide, string InstallationSide)
        {
            SensorValueControl svc = new SensorValueControl();
            sensorValueList.Add(svc);
            svc.AcquireServices(Integrator);    // Needed to show stuff on screen
            svc.SensorType = sensorType;
            svc.Channel = channel;
            svc.ChannelMin = channelMin;
            svc.ChannelMax = channelMax;
            svc.Offset = offset;
            svc.Calibration = calibration;
            svc.AlarmLimitHi = alarmLimitHi;
            svc.AlarmLimitLo = alarmLimitLo;
            svc.AlarmMessage = alarmMessage;
            svc.AlarmAudio = alarmAudio;
            svc.SensorValueNameUser = valueNameUser;
            svc.SensorValueName = valueName;
            svc.MeasurementUnit = measurementUnit;
            svc.SensorGroupType = sensorGroupType;
            svc.MaxRange = maxRange;
            svc.MinRange = minRange;
            svc.RangeStep = rangeStep;
            svc.ManualValue = manualValue;
            svc.SelectInstallationSide = selectInstallationSide;
            svc.InstallationSide = InstallationSide;
            svc.MeasurementType = measurementType;
            svc.SensorText = sensorText;
            svc.ExtSensorVal = extSensorVal;
            // Uses the same rule as AdvancedConfiguration, but only collapses; a new control is
            // otherwise left at its default visibility.
            if (!advancedConfig && measurementType != "IntSensorVal")                    // Dont show Advanced Config stuff
                svc.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        public override string ToString()
        {
            return SensorNameTranslated;
        } 

        // Utilities
        void InitializeUpdateRateSelectionValues()
        {
            // Cleared in place so bindings to the ObservableCollection see the removals and
            // additions. A Regex split of an empty string yields one empty alternative.
            DataUpdateRateAlternatives.Clear();

            Regex commaSplitter = new Regex(",");
            MakeUpdateRateList(commaSplitter.Split(dataUpdateRateAlternativesString));
        }

        void MakeUpdateRateList(string[] updateRateList)
        {
            foreach (string dur in updateRateList)
                DataUpdateRateAlternatives.Add(new UpdateRateAlternative(dur, languageManager));
        }

        void InitializeLabelIdSelectionValues()
        {
            // Mutates whichever list LabelIdAlternatives currently holds.
            LabelIdAlternatives.Clear();

            for (int l = 1; l <= MaxLabelId; l++)
                LabelIdAlternatives.Add(l);
        }

        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region "IComponent interface"
        /// <summary>
        /// LoadConfiguration, Start and Stop do no work and always report success.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            return true;
        }

        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            if (integrator != null)
            {
                // Stores the provider before looking up the language manager, because
                // LocateService reads this field.
                Integrator = integrator;
                languageManager = LocateService<ILanguageManager>();
                // Resets the rate to the "N" alternative, translated now that a language manager
                // may exist. The combo box selection is skipped because InitializeComponent has
                // not run yet.
                DataUpdateRate = new UpdateRateAlternative("N", languageManager);            // Now english ==> Normal can be translted = Normal
                // The XAML content is created only here, so a control that never receives a
                // provider has no loaded content.
                InitializeComponent(); // Completing setup
                return true;
            }
            else
            {
                // Without a provider, the rate falls back to an untranslated "N" alternative and
                // false is returned.
                DataUpdateRate = new UpdateRateAlternative("N", null);                       // Normal = Normal
                return false;
            }
        }

        public bool ReleaseServices()
        {
            // After release, LocateService returns default values and translation is skipped, but
            // existing translated names are left unchanged.
            Integrator = null;
            languageManager = null;
            return true;
        }

        internal IServiceProvider GetIntegrator()
        {
            return Integrator;
        }
        #endregion

    }
}
