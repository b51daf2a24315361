/*
 * A WPF user control holding one sensor value's display name, unit and high/low alarm limits. Each
 * limit is kept both as an internal value and as a display value, converted through an
 * engineering-unit object. The host must call AcquireServices first. That call stores the service
 * provider, finds the language manager and builds the visual tree that SensorGroupType changes.
 * Unit must then be set, because it creates the engineering unit that every limit setter converts
 * through. Setting the high limit caps the low limit's maximum, and setting the low limit raises
 * the high limit's minimum, with change notifications for the bound range properties.
 */
#pragma warning disable 1591

namespace Lornevia.EquipmentManagement {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.ComponentModel;
    using CommonAndInterfaces.ManagedInterfaces;
    using FormsAndControls.CommonWpfControls;
    using CommonAndInterfaces.Utility;
    
    
    /// <summary>
    /// SensorAlarmControl
    /// </summary>
    public partial class SensorValueAlarmControl : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged, IComponentRunControl, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Set by AcquireServices and cleared by ReleaseServices; LocateService reads it, and the
        /// Unit setter passes it to each EngineeringUnit it creates.
        /// </summary>
        private IServiceProvider Integrator;
        
        private ILanguageManager languageManager;

        private string sensorValueName;

        /// <summary>
        /// Created at most once, by the Unit setter; every limit setter dereferences it, so Unit
        /// must be set before any limit.
        /// </summary>
        protected IEngineeringUnit engUnit;

        /// <summary>
        /// An empty string means the user has not overridden the translated name.
        /// </summary>
        private string sensorValueNameUser = "";

        /// <summary>
        /// Replaced by the Unit setter with the engineering unit's symbol in brackets.
        /// </summary>
        private string unit = "[m]";

        private string sensorGroupType = "";
        
        /// <summary>
        /// Each limit is stored twice: the IntVal field in internal units and the plain field in
        /// display units, and a setter on either side recomputes the other through engUnit.
        /// </summary>
        private double alarmLimitHiIntVal;
        
        private double alarmLimitHi;
        
        private double alarmLimitHiMinIntVal;
        
        private double alarmLimitHiMin;

        /// <summary>
        /// Both maximums start at 100 until a caller sets them.
        /// </summary>
        private double alarmLimitHiMaxIntVal = 100;

        private double alarmLimitHiMax = 100;

        private double alarmLimitLoIntVal;
        
        private double alarmLimitLo;
        
        private double alarmLimitLoMinIntVal;
        
        private double alarmLimitLoMin;

        private double alarmLimitLoMaxIntVal = 100;

        private double alarmLimitLoMax = 100;
        
        private double screenCurtainOpacity;

		/// <summary>
		/// Accesss to services through locate
		/// </summary>
		public T LocateService<T>() {
			// Without a provider, before AcquireServices or after ReleaseServices, the result is
			// default(T), which is null for the interface types used here.
			if (this.Integrator != null) {
				return (T)this.Integrator.GetService(typeof(T));
			}
			return default(T);
		}

        public SensorValueAlarmControl() {
        }
        
        public string SensorValueNameUser {
            get {
                return this.sensorValueNameUser;
            }
            set {
                this.sensorValueNameUser = value;
                // A non-empty override also becomes the translated name, whose setter then keeps
                // it because it differs from the translation. Setting "Pump A" when the
                // translation is "Pressure" leaves both as "Pump A". An empty value leaves the
                // translated name unchanged.
                if (this.sensorValueNameUser.Length > 0) {
                    this.SensorValueNameTranslated = this.sensorValueNameUser;
                }
            }
        }

        private string sensorValueNameTranslated;

        public string SensorValueNameTranslated {
            get {
                return this.sensorValueNameTranslated;
            }
            set {
                this.sensorValueNameTranslated = value;
                // Text equal to the language manager's translation of the raw name is not an
                // override, so the user name is cleared.
                if (this.sensorValueNameTranslated != this.languageManager.GetString(this.sensorValueName)) {
                    this.sensorValueNameUser = this.sensorValueNameTranslated;
                }
                else {
                    this.sensorValueNameUser = "";
                }
            }
        }
        
        public string SensorValueName {
            get {
                return this.sensorValueName;
            }
            set {
                this.sensorValueName = value;
                // The language manager's translation is applied only when no user override exists,
                // so a user-set name survives a later change to the raw name.
                if (this.languageManager != null && this.SensorValueNameUser.Length == 0) {
                    this.SensorValueNameTranslated = this.languageManager.GetString(this.sensorValueName);
                }
                // Without a language manager the raw name is shown as is; the field is written
                // directly so the translated-name setter, which calls the language manager, is not
                // used.
                if (this.languageManager == null) {
                    this.sensorValueNameTranslated = value;
                }
            }
        }
 
        public string SensorName { get; set; }

        public int LabelId { get; set; }

        public int MeasurementNo { get; set; }

        public string MeasurementType { get; set; }
        
        public string Unit {
            get {
                return this.unit;
            }
            set {
                this.unit = value;
                // Only the first call builds the engineering unit and brackets its symbol; later
                // calls store the given string unchanged.
                if (this.engUnit == null) {
                    // "C" maps to Temperature, "E" to EquipDim, "D" to Angle and anything else to
                    // Depth, all with format "F1".
                    if (this.unit == "C") {
                        this.engUnit = new EngineeringUnit("Temperature", Integrator, "F1");
                        this.unit = "[" + this.engUnit.Unit + "]";
                    } else if (this.unit == "E") {
                        this.engUnit = new EngineeringUnit("EquipDim", Integrator, "F1");
                        this.unit = "[" + this.engUnit.Unit + "]";
                    } else if (this.unit == "D") {
                        this.engUnit = new EngineeringUnit("Angle", Integrator, "F1");
                        this.unit = "[" + this.engUnit.Unit + "]";
                    }
                    else {
                        this.engUnit = new EngineeringUnit("Depth", Integrator, "F1");
                        this.unit = "[" + this.engUnit.Unit + "]";
                    }
                }
            }
        }
        
        public string SensorGroupType {
            get {
                return this.sensorGroupType;
            }
            set {
                this.sensorGroupType = value;
                // "Digital" hides both limit fields and the unit label; any other value leaves
                // visibility as it is.
                if (this.sensorGroupType == "Digital") {
                    this.AlarmLimHi.Visibility = System.Windows.Visibility.Hidden;
                    this.AlarmLimLo.Visibility = System.Windows.Visibility.Hidden;
                    this.UnitName.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        public double AlarmLimitHiIntVal {
            get {
                return this.alarmLimitHiIntVal;
            }
            set {
                this.alarmLimitHiIntVal = value;
                // Writes the field directly, so unlike the AlarmLimitHi setter it neither moves
                // AlarmLimitLoMax nor raises a notification.
                this.alarmLimitHi = this.engUnit.DisplayValue(value);
            }
        }

        public double AlarmLimitHi {
            get {
                return this.alarmLimitHi;
            }
            set {
                this.alarmLimitHi = value;
                this.alarmLimitHiIntVal = this.engUnit.InternalValue(value);
                // The high limit becomes the top of the low limit's range. For example, Hi = 80
                // sets LoMax = 80 and notifies "AlarmLimitLoMax".
                this.AlarmLimitLoMax = value;
            }
        }
        public double AlarmLimitHiMinIntVal {
            get {
                return this.alarmLimitHiMinIntVal;
            }
            set {
                this.alarmLimitHiMinIntVal = value;
                // Goes through the display property, so the internal value is recomputed from the
                // converted display value and bound views are notified.
                this.AlarmLimitHiMin = this.engUnit.DisplayValue(value);
            }
        }

        public double AlarmLimitHiMin {
            get {
                return this.alarmLimitHiMin;
            }
            set {
                this.alarmLimitHiMin = value;
                this.alarmLimitHiMinIntVal = this.engUnit.InternalValue(value);
                this.Notify("AlarmLimitHiMin");
            }
        }

        public double AlarmLimitHiMaxIntVal {
            get {
                return this.alarmLimitHiMaxIntVal;
            }
            set {
                this.alarmLimitHiMaxIntVal = value;
                this.AlarmLimitHiMax = this.engUnit.DisplayValue(value);
            }
        }

        public double AlarmLimitHiMax {
            get {
                return this.alarmLimitHiMax;
            }
            set {
                this.alarmLimitHiMax = value;
                // No notification is raised here, unlike the other range properties.
                this.alarmLimitHiMaxIntVal = this.engUnit.InternalValue(value);
            }
        }

        public double AlarmLimitLoIntVal {
            get {
                return this.alarmLimitLoIntVal;
            }
            set {
                this.alarmLimitLoIntVal = value;
                this.alarmLimitLo = this.engUnit.DisplayValue(value);
            }
        }

        public double AlarmLimitLo {
            get {
                return this.alarmLimitLo;
            }
            set {
                this.alarmLimitLo = value;
                this.alarmLimitLoIntVal = this.engUnit.InternalValue(value);
                // The low limit becomes the bottom of the high limit's range. For example, Lo = 20
                // sets HiMin = 20 and notifies "AlarmLimitHiMin".
                this.AlarmLimitHiMin = value;
            }
        }

        public double AlarmLimitLoMinIntVal {
            get {
                return this.alarmLimitLoMinIntVal;
            }
            set {
                this.alarmLimitLoMinIntVal = value;
                this.AlarmLimitLoMin = this.engUnit.DisplayValue(value);
            }
        }

        public double AlarmLimitLoMin {
            get {
                return this.alarmLimitLoMin;
            }
            set {
                this.alarmLimitLoMin = value;
                this.alarmLimitLoMinIntVal = this.engUnit.InternalValue(value);
                this.Notify("AlarmLimitLoMin");
            }
        }

        public double AlarmLimitLoMaxIntVal {
            get {
                return this.alarmLimitLoMaxIntVal;
            }
            set {
                this.alarmLimitLoMaxIntVal = value;
                this.AlarmLimitLoMax = this.engUnit.DisplayValue(value);
            }
        }

        public double AlarmLimitLoMax {
            get {
                return this.alarmLimitLoMax;
            }
            set {
                this.alarmLimitLoMax = value;
                this.alarmLimitLoMaxIntVal = this.engUnit.InternalValue(value);
                this.Notify("AlarmLimitLoMax");
            }
        }

        public double ScreenCurtainOpacity {
            get {
                return this.screenCurtainOpacity;
            }
            set {
                this.screenCurtainOpacity = value;
				this.Notify("ScreenCurtainOpacity");
            }
        }
        
        protected void Notify(string propName) {
            // Raises the event only when a handler is subscribed.
            if ((PropertyChanged != null)) {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int AlarmMessage { get; set; }

        public int AlarmAudio { get; set; }

        /// <summary>
        /// Reads nothing from the storage and always reports success.
        /// </summary>
        public System.Boolean LoadConfiguration(IHierarchicalParameterStg stg)
        {
            return true;
        }

        public System.Boolean AcquireServices(IServiceProvider integrator)
        {
			// The provider is stored before the lookup so LocateService can use it.
			// InitializeComponent runs here rather than in the constructor, so the named elements
			// exist only after this call.
			Integrator = integrator;
			languageManager = this.LocateService<ILanguageManager>();
            InitializeComponent();
            return true;
        }

        /// <summary>
        /// Nothing to start; always reports success.
        /// </summary>
        public System.Boolean Start()
        {
            return true;
        }

        /// <summary>
        /// Nothing to stop; always reports success.
        /// </summary>
        public System.Boolean Stop()
        {
            return true;
        }

        public System.Boolean ReleaseServices()
        {
			// After this, LocateService returns default and SensorValueName falls back to the raw
			// name. The engineering unit already created is kept.
			Integrator = null;
			languageManager = null;
            return true;
        }
    }
}
#pragma warning restore 1591
