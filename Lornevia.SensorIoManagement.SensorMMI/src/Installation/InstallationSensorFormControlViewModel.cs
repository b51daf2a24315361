/*
 * Drives a form for installing sensors on the own ship: it lists the configured sensors, lets the
 * user build a new one from the available sensor types, and shows, edits, saves or removes an
 * existing one through IOwnShipConfiguration. Ports come from an IPortListManager and are filtered
 * by the chosen sensor's protocol. OnAcquireServices must run first: it fetches both services,
 * fills the lists and puts the form into new-sensor mode. NewSensor, SelectSensor and EditSensor
 * switch modes by setting bound visibility and editable flags, then refilling fields from either
 * the available sensor or the configured one. Changing SelectedSensorType triggers a chain of
 * refills, so the order of property assignments in these methods decides which values win.
 */
namespace Lornevia.SensorIoManagement.SensorMMI.Installation
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    using Lornevia.CommonAndInterfaces.Interop;
    using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.CommHelpers;
    using Lornevia.FormsAndControls.CommonWpfControls;
    using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
    using Lornevia.LanguageManagement.LanguageTexts;
    using Lornevia.TopsideApiInterfaces.OwnShip;

    #endregion

    /// <summary>
    /// The view model keeps two current records: _availableSensor, the catalogue entry for the
    /// chosen type, and _configuredSensor, the saved entry being shown. Most Populate methods read
    /// one of them, and they do nothing while it is null.
    /// </summary>
    public class InstallationSensorFormControlViewModel : FormControlViewModel
    {
        #region Public Classes

        /// <summary>
        /// Pairs the localized display text shown in the sensor type combo box (Name) with the raw
        /// type string stored in a ConfiguredSensor (Type); Name2SensorType and SensorType2Name
        /// convert between the two.
        /// </summary>
        public class ComboBoxItemType
        {
            public ComboBoxItemType()
            {
                Name = string.Empty;
                Type = string.Empty;
            }

            public string Name { get; set; }

            public string Type { get; set; }
        }

        /// <summary>
        /// One row of the telegram list; Enable marks the telegram for inclusion when AddSensor
        /// builds the sensor's telegram list.
        /// </summary>
        public class ListViewItemTelegram
        {
            public ListViewItemTelegram()
            {
                Name = "";
                Enable = true;
                EnableEditable = true;
            }

            public string Name { get; set; }

            public bool Enable { get; set; }

            /// <summary>
            /// Copied from TelegramEnableEditable when the row is created, so a later change to
            /// that flag reaches the rows only after the list is rebuilt.
            /// </summary>
            public bool EnableEditable { get; set; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Runs once the services are available; the port subscription and all list filling depend
        /// on it, and OnReleaseServices undoes the subscription.
        /// </summary>
        public override void OnAcquireServices(params object[] parameters)
        {
            base.OnAcquireServices(parameters);
            this._ownShipConfiguration =
                this.ServiceProvider.GetService(typeof(IOwnShipConfiguration)) as IOwnShipConfiguration;
            // The manager is built here rather than taken from the provider, so it exists even
            // when IOwnShipConfiguration is missing.
            this._portListManager = new PortListManager(this.ServiceProvider);

            // Subscribing keeps Ports current when the manager reports a change to its port list.
            if (this.IsPortListManagerValid())
            {
                this._portListManager.PortListChanged += this.PortListManagerOnPortListChanged;
            }

            // Order matters: SensorTypes must be filled by PopulateAvailableSensors before
            // NewSensor, because NewSensor and the SelectedSensorType setter look up types by
            // display name through that list.
            this.PopulateConfiguredSensors();
            this.PopulateAvailablePorts();
            this.PopulateAvailableSensors();

            this.NewSensor();

            // The populate calls above go through setters that mark the form as changed, so the
            // flag is cleared afterwards to start in an unmodified state.
            this.HasChanges = false;
        }

        /// <summary>
        /// Mirrors OnAcquireServices by unsubscribing from the port list event, so the manager no
        /// longer calls into this view model.
        /// </summary>
        public override void OnReleaseServices()
        {
            base.OnReleaseServices();

            if (this.IsPortListManagerValid())
            {
                this._portListManager.PortListChanged -= this.PortListManagerOnPortListChanged;
            }
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Sets up the help page, the name, a fixed-size frame that fits its content, and the
        /// numeric ranges the bound input fields use.
        /// </summary>
        public InstallationSensorFormControlViewModel(IFormService formService)
            : base(formService)
        {
            this.HelpId = "sensors.html";
            this.Name = "InstallationSensorFormControlViewModel";

            // The form service and its frame are both optional; without them the group stays empty
            // and the frame settings are skipped.
            if (formService != null)
            {
                this._group = formService.Group;

                if (formService.FrameViewModel != null)
                {
                    formService.FrameViewModel.ResizeMode = ResizeMode.NoResize;
                    formService.FrameViewModel.SizeToContent = SizeToContent.WidthAndHeight;
                }
            }

            // Offsets are limited to plus or minus 300 and rotations to plus or minus 180 on each
            // axis; these limits are exposed as bindable minimum and maximum properties, and the
            // setters below do not clamp to them.
            this.XOffsetMinimum = -300;
            this.XOffsetMaximum = 300;
            this.YOffsetMinimum = -300;
            this.YOffsetMaximum = 300;
            this.ZOffsetMinimum = -300;
            this.ZOffsetMaximum = 300;
            this.XRotationMinimum = -180;
            this.XRotationMaximum = 180;
            this.YRotationMinimum = -180;
            this.YRotationMaximum = 180;
            this.ZRotationMinimum = -180;
            this.ZRotationMaximum = 180;
            // Timeout may range from 0 to 60, although every mode shown here collapses the timeout
            // field.
            this.TimeoutMinimum = 0;
            this.TimeoutMaximum = 60;

            this.UseKeyboard = true;
            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created in OnAcquireServices; until then it is null, and the IsPortListManagerValid
        /// checks guard most of its uses.
        /// </summary>
        protected IPortListManager _portListManager;

        public Visibility InstallationVisibility
        {
            get
            {
                return this._installationVisibility;
            }

            set
            {
                this._installationVisibility = value;
                this.OnPropertyChanged("InstallationVisibility");
            }
        }

        public Visibility TranslationVisibility
        {
            get
            {
                return this._translationVisibility;
            }

            set
            {
                this._translationVisibility = value;
                this.OnPropertyChanged("TranslationVisibility");
            }
        }

        public Visibility RotationVisibility
        {
            get
            {
                return this._rotationVisibility;
            }

            set
            {
                this._rotationVisibility = value;
                this.OnPropertyChanged("RotationVisibility");
            }
        }

        public Visibility EditVisibility
        {
            get
            {
                return this._editVisibility;
            }

            set
            {
                this._editVisibility = value;
                this.OnPropertyChanged("EditVisibility");
            }
        }

        public Visibility SaveVisibility
        {
            get
            {
                return this._saveVisibility;
            }

            set
            {
                this._saveVisibility = value;
                this.OnPropertyChanged("SaveVisibility");
            }
        }

        public Visibility RemoveVisibility
        {
            get
            {
                return this._removeVisibility;
            }

            set
            {
                this._removeVisibility = value;
                this.OnPropertyChanged("RemoveVisibility");
            }
        }

        /// <summary>
        /// Editable name of the sensor; IsAddible depends on it, so a change also raises IsAddible
        /// for the Add button.
        /// </summary>
        public string CustomName  
        {
            get
            {
                return this._customName;
            }

            set
            {
                // Assigning the same text again leaves HasChanges untouched and raises no
                // notifications.
                if (value != this._customName)
                {
                    this._customName = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("CustomName");
                    this.OnPropertyChanged("IsAddible");
                }
            }
        }
       
        public List<ComboBoxItemType> SensorTypes
        {
            get
            {
                return this._sensorTypes;
            }

            set
            {
                this._sensorTypes = value;
                this.OnPropertyChanged("SensorTypes");
            }
        }

        /// <summary>
        /// Holds the display name of the chosen type, not the raw type string; Name2SensorType
        /// converts it back.
        /// </summary>
        public string SelectedSensorType
        {
            get
            {
                return this._selectedSensorType;
            }

            set
            {
                // An unchanged value skips the whole cascade below, so re-assigning the same type
                // does not reset the form.
                if (value != this._selectedSensorType)
                {
                    this._selectedSensorType = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("SelectedSensorType");
                    this.OnPropertyChanged("IsSensorSelected");

                    // PopulateAvailableSensor runs first because the port filter, telegram list
                    // and installation fields below all read the _availableSensor it picks.
                    // PopulateAvailableSensorPort then resets the port to the none entry, and
                    // PopulateAvailablePorts refilters the port list for the new sensor's
                    // protocol. The remaining calls rebuild the default name, enable every
                    // telegram, clear the talker and reset the offsets.
                    this.PopulateAvailableSensor();
                    this.PopulateAvailableSensorPort();
                    this.PopulateAvailablePorts();
                    this.PopulateAvailableSensorCustomName();
                    this.PopulateAvailableSensorTelegram();
                    this.PopulateAvailableSensorInstallation();
                }
            }
        }

        public bool IsSensorSelected
        {
            get
            {
                // Compares with the raw NoneString constant, the same value NewSensor writes into
                // _selectedSensorType before any real type is chosen.
                return !string.IsNullOrEmpty(this.SelectedSensorType) && !this.SelectedSensorType.Equals(ParameterText.General.NoneString);
            }
        }

        public List<string> Ports
        {
            get
            {
                return this._ports;
            }

            set
            {
                this._ports = value;
                this.OnPropertyChanged("Ports");
            }
        }

        /// <summary>
        /// Holds the port as shown to the user; SelectedPortInternal keeps the form returned by
        /// UntranslateIO, and that form is what gets stored and inspected.
        /// </summary>
        public string SelectedPort
        {
            get
            {
                return this._selectedPort;
            }

            set
            {
                if (value != this._selectedPort)
                {
                    // A null value, as a list control may send when its selection clears, falls
                    // back to the display form of the port already held in SelectedPortInternal.
                    if (value != null)
                    {
                        this._selectedPort = value;
                    }
                    else
                    {
                        this._selectedPort = this._portListManager.TranslateDisplayIO(this.SelectedPortInternal);  
                    }

                    // Every port change rebuilds the default name from the raw type and the port
                    // text; with a type whose Type is "GPS" and port text P, the name becomes "GPS
                    // From P". If the type name is not in SensorTypes, it becomes " From P".
                    this.CustomName = this.Name2SensorType(this.SelectedSensorType) + " From " + this._selectedPort;
                    // Keeps the internal port in step with the displayed one; if the port list
                    // manager is missing, that setter ignores the value.
                    this.SelectedPortInternal = this._selectedPort;

                    this.HasChanges = true;
                    this.OnPropertyChanged("SelectedPort");
                    this.OnPropertyChanged("IsPortSelected");
                }
            }
        }

        /// <summary>
        /// Compares with the localized none text, because PopulateAvailableSensorPort stores the
        /// GetString result, not the raw constant.
        /// </summary>
        public bool IsPortSelected
        {
            get
            {
                return !string.IsNullOrEmpty(this.SelectedPort) && !this.SelectedPort.Equals(LanguageManager.GetString(ParameterText.General.NoneString));
            }
        }

        public List<ListViewItemTelegram> Telegrams
        {
            get
            {
                return this._telegrams;
            }

            set
            {
                this._telegrams = value;
                this.OnPropertyChanged("Telegrams");
            }
        }

        /// <summary>
        /// Talker identifier copied into the ConfiguredSensor's TalkerID on add;
        /// PopulateAvailableSensorTelegram clears it and PopulateConfiguredSensorTelegram restores
        /// the saved one.
        /// </summary>
        public string SelectedTalker
        {
            get
            {
                return this._selectedTalker;
            }

            set
            {
                if (value != this._selectedTalker)
                {
                    this._selectedTalker = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("SelectedTalker");
                }
            }
        }

        public double XOffset
        {
            get
            {
                return this._xOffset;
            }

            set
            {
                // Changes of 0.01 or less are ignored: with the offset at 1.000, setting 1.005
                // keeps 1.000 and does not set HasChanges, while 1.02 is taken. The other offset
                // and rotation setters use the same threshold.
                if (Math.Abs(this._xOffset - value) > 0.01)
                {
                    this._xOffset = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("XOffset");
                }
            }
        }

        public double YOffset
        {
            get
            {
                return this._yOffset;
            }

            set
            {
                if (Math.Abs(this._yOffset - value) > 0.01)
                {
                    this._yOffset = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("YOffset");
                }
            }
        }

        public double ZOffset
        {
            get
            {
                return this._zOffset;
            }

            set
            {
                if (Math.Abs(this._zOffset - value) > 0.01)
                {
                    this._zOffset = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("ZOffset");
                }
            }
        }

        /// <summary>
        /// The offset and rotation limits only hold the ranges set in the constructor for binding;
        /// nothing here checks values against them.
        /// </summary>
        public double XOffsetMinimum
        {
            get
            {
                return this._xOffsetMinimum;
            }

            set
            {
                this._xOffsetMinimum = value;
                this.OnPropertyChanged("XOffsetMinimum");
            }
        }

        public double YOffsetMinimum
        {
            get
            {
                return this._yOffsetMinimum;
            }

            set
            {
                this._yOffsetMinimum = value;
                this.OnPropertyChanged("YOffsetMinimum");
            }
        }

        public double ZOffsetMinimum
        {
            get
            {
                return this._zOffsetMinimum;
            }

            set
            {
                this._zOffsetMinimum = value;
                this.OnPropertyChanged("ZOffsetMinimum");
            }
        }

        public double XOffsetMaximum
        {
            get
            {
                return this._xOffsetMaximum;
            }

            set
            {
                this._xOffsetMaximum = value;
                this.OnPropertyChanged("XOffsetMaximum");
            }
        }

        public double YOffsetMaximum
        {
            get
            {
                return this._yOffsetMaximum;
            }

            set
            {
                this._yOffsetMaximum = value;
                this.OnPropertyChanged("YOffsetMaximum");
            }
        }

        public double ZOffsetMaximum
        {
            get
            {
                return this._zOffsetMaximum;
            }

            set
            {
                this._zOffsetMaximum = value;
                this.OnPropertyChanged("ZOffsetMaximum");
            }
        }

        public double XRotation
        {
            get
            {
                return this._xRotation;
            }

            set
            {
                if (Math.Abs(this._xRotation - value) > 0.01)
                {
                    this._xRotation = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("XRotation");
                }
            }
        }

        public double YRotation
        {
            get
            {
                return this._yRotation;
            }

            set
            {
                if (Math.Abs(this._yRotation - value) > 0.01)
                {
                    this._yRotation = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("YRotation");
                }
            }
        }

        public double ZRotation
        {
            get
            {
                return this._zRotation;
            }

            set
            {
                if (Math.Abs(this._zRotation - value) > 0.01)
                {
                    this._zRotation = value;
                    this.HasChanges = true;
                    this.OnPropertyChanged("ZRotation");
                }
            }
        }

        public double XRotationMinimum
        {
            get
            {
                return this._xRotationMinimum;
            }

            set
            {
                this._xRotationMinimum = value;
                this.OnPropertyChanged("XRotationMinimum");
            }
        }

        public double YRotationMinimum
        {
            get
            {
                return this._yRotationMinimum;
            }

            set
            {
                this._yRotationMinimum = value;
                this.OnPropertyChanged("YRotationMinimum");
            }
        }

        public double ZRotationMinimum
        {
            get
            {
                return this._zRotationMinimum;
            }

            set
            {
                this._zRotationMinimum = value;
                this.OnPropertyChanged("ZRotationMinimum");
            }
        }

        public double XRotationMaximum
        {
            get
            {
                return this._xRotationMaximum;
            }

            set
            {
                this._xRotationMaximum = value;
                this.OnPropertyChanged("XRotationMaximum");
            }
        }

        public double YRotationMaximum
        {
            get
            {
                return this._yRotationMaximum;
            }

            set
            {
                this._yRotationMaximum = value;
                this.OnPropertyChanged("YRotationMaximum");
            }
        }

        public double ZRotationMaximum
        {
            get
            {
                return this._zRotationMaximum;
            }

            set
            {
                this._zRotationMaximum = value;
                this.OnPropertyChanged("ZRotationMaximum");
            }
        }

        /// <summary>
        /// The editable flags below are switched together by NewSensor, SelectSensor and EditSensor
        /// to lock or unlock the matching input fields.
        /// </summary>
        public bool TalkerEditable
        {
            get
            {
                return this._talkerEditable;
            }

            set
            {
                this._talkerEditable = value;
                this.OnPropertyChanged("TalkerEditable");
            }
        }

        public bool TranslationEditable
        {
            get
            {
                return this._translationEditable;
            }

            set
            {
                this._translationEditable = value;
                this.OnPropertyChanged("TranslationEditable");
            }
        }

        public bool RotationEditable
        {
            get
            {
                return this._rotationEditable;
            }

            set
            {
                this._rotationEditable = value;
                this.OnPropertyChanged("RotationEditable");
            }
        }

        public bool TelegramEnableEditable
        {
            get
            {
                return this._telegramEnableEditable;
            }

            set
            {
                this._telegramEnableEditable = value;
                this.OnPropertyChanged("TelegramEnableEditable");
            }
        }

        /// <summary>
        /// Enables adding only when a real type and a real port are chosen and the name is not
        /// already in Sensors.
        /// </summary>
        public bool IsAddible
        {
            get
            {
                return this.IsSensorSelected && this.IsPortSelected && !(this.IsCustomNameUsed());
            }
        }

        /// <summary>
        /// Stores the UntranslateIO result for the given port text; AddSensor saves this value as
        /// the sensor's Port, and InspectPort and MonitorPort test its prefix.
        /// </summary>
        public string SelectedPortInternal
        {
            get
            {
                return this._selectedPortInternal;
            }

            set
            {
                // Without a port list manager the value is dropped and the previous internal port
                // stays.
                if (this.IsPortListManagerValid())
                {
                    string translatedPort = this._portListManager.UntranslateIO(value);

                    this._selectedPortInternal = translatedPort;

                    this.OnPropertyChanged("SelectedPortInternal");
                }
            }
        }

        public bool SensorTypeEditable
        {
            get
            {
                return this._sensorTypeEditable;
            }

            set
            {
                this._sensorTypeEditable = value;
                this.OnPropertyChanged("SensorTypeEditable");
            }
        }

        public bool CustomNameEditable
        {
            get
            {
                return this._customNameEditable;
            }

            set
            {
                this._customNameEditable = value;
                this.OnPropertyChanged("CustomNameEditable");
            }
        }

        public bool TimeoutEditable
        {
            get
            {
                return this._timeoutEditable;
            }

            set
            {
                this._timeoutEditable = value;
                this.OnPropertyChanged("TimeoutEditable");
            }
        }

        public Visibility TimeoutVisibility
        {
            get
            {
                return this._timoutVisibility;
            }

            set
            {
                this._timoutVisibility = value;
                this.OnPropertyChanged("TimeoutVisibility");
            }
        }

        /// <summary>
        /// Unlike the other value setters, this one sets HasChanges even when the same value is
        /// assigned.
        /// </summary>
        public int Timeout
        {
            get
            {
                return this._timeout;
            }

            set
            {
                this._timeout = value;
                this.HasChanges = true;
                this.OnPropertyChanged("Timeout");
            }
        }

        public int TimeoutMinimum
        {
            get
            {
                return this._timeoutMinimum;
            }

            set
            {
                this._timeoutMinimum = value;
                this.OnPropertyChanged("TimeoutMinimum");
            }
        }

        public int TimeoutMaximum
        {
            get
            {
                return this._timeoutMaximum;
            }

            set
            {
                this._timeoutMaximum = value;
                this.OnPropertyChanged("TimeoutMaximum");
            }
        }

        /// <summary>
        /// The first entry is always the localized "New_Generic" text, followed by each configured
        /// sensor's custom name; see PopulateConfiguredSensors.
        /// </summary>
        public ObservableCollection<string> Sensors
        {
            get
            {
                return this._sensors;
            }

            set
            {
                this._sensors = value;
                this.OnPropertyChanged("Sensors");
            }
        }

        /// <summary>
        /// Selecting an entry in the list switches the form right away: SelectSensor either resets
        /// to new-sensor mode or loads the named configured sensor.
        /// </summary>
        public string SelectedSensor
        {
            get
            {
                return this._selectedSensor;
            }

            set
            {
                this._selectedSensor = value;
                this.SelectSensor(value);
                this.OnPropertyChanged("SelectedSensor");
            }
        }

        public Visibility AddVisibility
        {
            get
            {
                return this._addVisibility;
            }

            set
            {
                this._addVisibility = value;
                this.OnPropertyChanged("AddVisibility");
            }
        }

        public Visibility EditableVisibility
        {
            get
            {
                return this._editibleVisibility;
            }

            set
            {
                this._editibleVisibility = value;
                this.OnPropertyChanged("EditableVisibility");
            }
        }

        public Visibility NonEditableVisibility
        {
            get
            {
                return this._nonEditableVisibility ;
            }

            set
            {
                this._nonEditableVisibility = value;
                this.OnPropertyChanged("NonEditableVisibility");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Puts the form into add mode: Add is shown, Edit, Save and Remove are hidden, and all
        /// fields are unlocked.
        /// </summary>
        public void NewSensor()
        {
            this.AddVisibility = Visibility.Visible;
            this.EditVisibility = Visibility.Collapsed;
            this.SaveVisibility = Visibility.Collapsed;
            this.RemoveVisibility = Visibility.Collapsed;
            this.EditableVisibility = Visibility.Visible;
            this.NonEditableVisibility = Visibility.Collapsed;
            this.SensorTypeEditable = true;
            this.RotationVisibility = Visibility.Visible;
            this.RotationEditable = true;
            this.TranslationVisibility = Visibility.Visible;
            this.TranslationEditable = true;
            this.TalkerEditable = true;
            this.TelegramEnableEditable = true;
            this.CustomNameEditable = true;
            this.TimeoutVisibility = Visibility.Collapsed;
            this.TimeoutEditable = false;
            this.InstallationVisibility = Visibility.Visible;


            // Writes the backing field directly so the SelectedSensorType cascade does not run yet
            // and PopulateAvailableSensor sees the none value.
            this._selectedSensorType= ParameterText.General.NoneString;
            // With the none value set, PopulateAvailableSensor takes the first entry of the
            // available list, and PopulateAvailableSensorType then assigns that entry's display
            // name through the setter, which runs the full cascade. The calls after it repeat part
            // of that cascade on the new selection.
            this.PopulateAvailableSensor();
            this.PopulateAvailableSensorType();
            this.PopulateAvailableSensorPort();
            this.PopulateAvailableSensorCustomName();
            this.PopulateAvailableSensorTelegram();
            this.PopulateAvailableSensorInstallation();
        }
        
        /// <summary>
        /// The command is created on first access and the same instance is returned afterwards; the
        /// other commands follow this pattern.
        /// </summary>
        public RelayCommand AddCommand
        {
            get
            {
                if (this._addCommand == null)
                {
                    this._addCommand = new RelayCommand(param => this.AddSensor());
                }

                return this._addCommand;
            }
        }

        /// <summary>
        /// Builds a ConfiguredSensor from the current form values, together with the names of the
        /// telegram rows that are enabled, and hands both to IOwnShipConfiguration. Nothing happens
        /// when that service is missing.
        /// </summary>
        public void AddSensor()
        {
            if (this.IsOwnshipConfigurationValid())
            {
                List<string> telegrams = new List<string>();
                foreach (ListViewItemTelegram itemTelegram in this.Telegrams)
                {
                    if (itemTelegram.Enable)
                    {
                        telegrams.Add(itemTelegram.Name);
                    }
                }

                // The sensor type is converted back from the display name to the raw type string
                // before storing.
                ConfiguredSensor configuratedSensor = this._ownShipConfiguration.AddConfiguredSensor(
                    new ConfiguredSensor
                        {
                            SensorType = this.Name2SensorType(this.SelectedSensorType), 
                            CustomName = this.CustomName,
                            Port = this.SelectedPortInternal,
                            TalkerID = this.SelectedTalker,
                            XOffset = this.XOffset,
                            YOffset = this.YOffset,
                            ZOffset = this.ZOffset,
                            XRotation = this.XRotation,
                            YRotation = this.YRotation,
                            ZRotation = this.ZRotation,
                            Timeout = this.Timeout,
                        },
                        telegrams,
                        true);

                // Only a non-null result refreshes the sensor list and resets the form to
                // new-sensor mode; otherwise the form keeps the user's input.
                if (configuratedSensor != null)
                {
                    this.PopulateConfiguredSensors();
                    // Calls SelectSensor directly, so the _selectedSensor field and its
                    // notification are not updated here, unlike RemoveSensor, which goes through
                    // the SelectedSensor setter.
                    this.SelectSensor(LanguageManager.GetString("New_Generic"));
                }
            }
        }

        /// <summary>
        /// Loads a configured sensor, matched by custom name, into a read-only view with Edit and
        /// Remove shown. The "New_Generic" entry switches to add mode instead.
        /// </summary>
        public void SelectSensor(string selectedSensor)
        {
            if (selectedSensor == LanguageManager.GetString("New_Generic"))
            {
                this.NewSensor();

                return;
            }

            // The flags are set before the fields are filled, because the telegram rows built
            // below copy TelegramEnableEditable, here false.
            this.AddVisibility = Visibility.Collapsed;
            this.EditVisibility = Visibility.Visible;
            this.SaveVisibility = Visibility.Collapsed;
            this.RemoveVisibility = Visibility.Visible;
            this.EditableVisibility = Visibility.Collapsed;
            this.NonEditableVisibility = Visibility.Visible;
            this.SensorTypeEditable = false;
            this.RotationVisibility = Visibility.Visible;
            this.RotationEditable = false;
            this.TranslationVisibility = Visibility.Visible;
            this.TranslationEditable = false;
            this.TalkerEditable = false;
            this.TelegramEnableEditable = false;
            this.CustomNameEditable = false;
            this.TimeoutVisibility = Visibility.Collapsed;
            this.TimeoutEditable = false;

            this.InstallationVisibility = Visibility.Visible;

            // Order matters. The configured record is found first. Assigning its type then runs
            // the SelectedSensorType cascade, which picks the matching _availableSensor and fills
            // in defaults. The later calls overwrite those defaults with the saved port, telegrams
            // and installation values. The custom name comes last because the SelectedPort setter
            // rebuilds CustomName from the port.
            this.PopulateConfiguredSensor(selectedSensor);
            // If the saved type's name equals the currently selected one, the setter does nothing,
            // and _availableSensor keeps the value it already had.
            this.PopulateConfiguredSensorType();
            this.PopulateConfiguredSensorPort();
            // Reads _availableSensor, so it relies on the cascade above having found the matching
            // catalogue entry.
            this.PopulateConfiguredSensorTelegram();
            // Sets visibility for the sensor's offset and rotation support and resets the values
            // to zero; the next call then restores the saved values.
            this.PopulateAvailableSensorInstallation();
            this.PopulateConfiguredSensorInstallation();
            this.PopulateConfiguredSensorCustomName();
        }

        public RelayCommand EditCommand
        {
            get
            {
                if (this._editCommand == null)
                {
                    this._editCommand = new RelayCommand(param => this.EditSensor());
                }

                return this._editCommand;
            }
        }

        /// <summary>
        /// Unlocks the fields for the sensor being shown and swaps the Edit and Remove buttons for
        /// Save. _configuredSensor stays set, so SaveSensor can replace it.
        /// </summary>
        public void EditSensor()
        {
            this.AddVisibility = Visibility.Collapsed;
            this.EditVisibility = Visibility.Collapsed;
            this.SaveVisibility = Visibility.Visible;
            this.RemoveVisibility = Visibility.Collapsed;
            this.EditableVisibility = Visibility.Visible;
            this.NonEditableVisibility = Visibility.Collapsed;
            this.SensorTypeEditable = true;
            this.RotationVisibility = Visibility.Visible;
            this.RotationEditable = true;
            this.TranslationVisibility = Visibility.Visible;
            this.TranslationEditable = true;
            this.TalkerEditable = true;
            this.TelegramEnableEditable = true;
            this.CustomNameEditable = true;
            this.TimeoutVisibility = Visibility.Collapsed;
            this.TimeoutEditable = false;

            this.InstallationVisibility = Visibility.Visible;

            // The telegram rows are rebuilt because each row copied the editable flag when it was
            // created; without this, the checkboxes would stay locked from view mode.
            this.PopulateConfiguredSensorPort();
            this.PopulateConfiguredSensorTelegram();
            this.PopulateAvailableSensorInstallation();
            this.PopulateConfiguredSensorInstallation();
        }
        
        public RelayCommand RemoveCommand
        {
            get
            {
                if (this._removeCommand == null)
                {
                    this._removeCommand = new RelayCommand(param => this.RemoveSensor());
                }

                return this._removeCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, deletes the configured sensor currently shown, then
        /// returns to add mode. It needs both the configuration service and a loaded
        /// _configuredSensor.
        /// </summary>
        public void RemoveSensor()
        {
            if (this.IsOwnshipConfigurationValid() && this.IsConfiguredSensorValid())
            {
                IMessageBoxForm messageBoxForm = Instantiator.CreateMessageBox();

                // The question text is built from two resource strings with the sensor's custom
                // name between them.
                string query = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.DeleteSensorText + this._configuredSensor.CustomName + Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.DeleteLicenceText2;
                MessageBoxResult result = messageBoxForm.Show(this.ParentWindow, 
                    query, 
                    Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.DeleteSensorText2,  
                    MessageBoxButton.YesNo);

                if (result == MessageBoxResult.Yes)
                {
                    this._ownShipConfiguration.RemoveConfiguredSensor(this._configuredSensor, true);
                    this.PopulateConfiguredSensors();
                    // Cleared after the list refresh so that later Save or Remove commands have no
                    // record to act on until another sensor is selected.
                    this._configuredSensor = null;

                    // Going through the setter runs SelectSensor, which takes the "New_Generic"
                    // branch and calls NewSensor.
                    this.SelectedSensor = LanguageManager.GetString("New_Generic");
                }
            }
        }   
        
        public RelayCommand SaveCommand
        {
            get
            {
                if (this._saveCommand == null)
                {
                    this._saveCommand = new RelayCommand(param => this.SaveSensor());
                }

                return this._saveCommand;
            }
        }

        /// <summary>
        /// Replaces the shown sensor by removing the saved record and then adding a new one built
        /// from the current form values.
        /// </summary>
        public void SaveSensor()
        {
            if (this.IsOwnshipConfigurationValid() && this.IsConfiguredSensorValid())
            {
                // Removal happens first, so if AddConfiguredSensor then returns null the removed
                // entry is not put back and the sensor list is not refreshed.
                this._ownShipConfiguration.RemoveConfiguredSensor(this._configuredSensor, true);
                this._configuredSensor = null;

                // AddSensor clears the form to new-sensor mode on success, so the saved sensor is
                // no longer shown afterwards.
                this.AddSensor();
            }
        }

        public RelayCommand InspectPortCommand
        {
            get
            {
                if (this._inspectPortCommand == null)
                {
                    this._inspectPortCommand = new RelayCommand((param) => this.InspectPort());
                }

                return this._inspectPortCommand;
            }
        }

        /// <summary>
        /// Opens a read-only setup window for the selected port, chosen by the prefix of the
        /// internal port name; a port with neither prefix opens nothing.
        /// </summary>
        public void InspectPort()
        {
            if (this.IsPortListManagerValid())
            {
                if (this.SelectedPortInternal.StartsWith("Serial"))
                {
                    SerialPortSetupForm serialPortSetupForm = new SerialPortSetupForm();
                    serialPortSetupForm.DisableEditing();
                    // The element order must match what each setup form's Initialize reads: the
                    // internal name first, then the display text last.
                    object[] serialParameters = { this.SelectedPortInternal, this.SelectedPort };
                    serialPortSetupForm.Initialize(this.ServiceProvider, null, serialParameters);
                    serialPortSetupForm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    serialPortSetupForm.Show(this.ParentWindow, false);
                    
                    return;
                }

                // Reached only for non-serial ports because the serial branch returns.
                if (this.SelectedPortInternal.StartsWith("Lan"))
                {
                    LanPortSetup lanPortSetup = new LanPortSetup();
                    lanPortSetup.DisableEditing();
                    object[] lanParameters = { this.SelectedPortInternal, true, true, null, this.SelectedPort };
                    lanPortSetup.Initialize(this.ServiceProvider, null, lanParameters);
                    lanPortSetup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    lanPortSetup.Show(this.ParentWindow, false);
                }
            }
        }

        public RelayCommand MonitorPortCommand
        {
            get
            {
                if (this._monitorPortCommand == null)
                {
                    this._monitorPortCommand = new RelayCommand((param) => this.MonitorPort());
                }

                return this._monitorPortCommand;
            }
        }

        /// <summary>
        /// Opens a monitor window for serial or LAN ports only; the internal port name is passed in
        /// both array positions.
        /// </summary>
        public void MonitorPort()
        {
            if (this.IsPortListManagerValid())
            {
                if (this.SelectedPortInternal.StartsWith("Serial") || this.SelectedPortInternal.StartsWith("Lan"))
                {
                    PortMonitorForm portMonitor = new PortMonitorForm();
                    object[] monitorParameters = { this.SelectedPortInternal, this.SelectedPortInternal };
                    portMonitor.Initialize(this.ServiceProvider, null, monitorParameters);
                    portMonitor.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    portMonitor.Show(this.ParentWindow, false);
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Event handler for the port list manager; it refilters Ports against the current sensor's
        /// protocol.
        /// </summary>
        protected void PortListManagerOnPortListChanged(object sender, EventArgs e)
        {
            this.PopulateAvailablePorts();
        }

        /// <summary>
        /// Rebuilds the list bound to the sensor selector and replaces the collection instead of
        /// changing it in place, so bindings get a single Sensors notification. Without the
        /// configuration service, the list holds only the "New_Generic" entry.
        /// </summary>
        protected void PopulateConfiguredSensors()
        {
            ObservableCollection<string> sensors = new ObservableCollection<string>();
            sensors.Add(LanguageManager.GetString("New_Generic"));
            
            if (this.IsOwnshipConfigurationValid())
            {
                ConfiguredSensor[] configuratedSensors = this._ownShipConfiguration.GetConfiguredSensorList();
                if (configuratedSensors != null)
                {
                    foreach (ConfiguredSensor configuratedSensor in configuratedSensors)
                    {
                        sensors.Add(configuratedSensor.CustomName);
                    }
                }
            }

            this.Sensors = sensors;
        }

        /// <summary>
        /// Fills SensorTypes with a display name and raw type for each available sensor; if the
        /// service or its list is null, the previous SensorTypes are kept.
        /// </summary>
        protected void PopulateAvailableSensors()
        {
            if (this.IsOwnshipConfigurationValid())
            {
                AvailableSensor[] availableSensors = this._ownShipConfiguration.GetAvailableSensorList();
                if (availableSensors != null)
                {
                    List<ComboBoxItemType> sensorTypes = new List<ComboBoxItemType>();
                    foreach (AvailableSensor availableSensor in availableSensors)
                    {
                        // Types that SensorType2Name does not know keep their raw string as the
                        // display name.
                        string name = this.SensorType2Name(availableSensor.SensorType);
                        var item = new ComboBoxItemType { Name = name, Type = availableSensor.SensorType };
                        sensorTypes.Add(item);
                    }

                    this.SensorTypes = sensorTypes;
                }
            }
        }

        /// <summary>
        /// Lists the ports the manager reports, keeping those that pass both the allowed-port check
        /// and the protocol check.
        /// </summary>
        protected void PopulateAvailablePorts()
        {
            if (this.IsPortListManagerValid())
            {
                List<string> ports = this._portListManager.GetAvailablePorts();
                List<string> filteredPorts = new List<string>();

                foreach (string port in ports)
                {
                    // IsProtocolAvailable compares against _availableSensor's protocol, so the
                    // result depends on which sensor is current: with none chosen, the sensor
                    // protocol is empty and only ports whose own protocol is null or empty remain.
                    if (this.IsPortAllowed(port) && IsProtocolAvailable(port))
                    {
                        filteredPorts.Add(port);
                    }
                }

                this.Ports = filteredPorts;
            }
        }

        /// <summary>
        /// Finds the catalogue entry for SelectedSensorType, matching by display name, and stores
        /// it in _availableSensor; it is cleared first, so a name with no match leaves it null.
        /// </summary>
        protected void PopulateAvailableSensor()
        {
            this._availableSensor = null;

            if (this.IsOwnshipConfigurationValid())
            {
                AvailableSensor[] availableSensors = this._ownShipConfiguration.GetAvailableSensorList();
                if (availableSensors != null)
                {
                    // The none value selects the first catalogue entry, which NewSensor relies on
                    // to pick a default type.
                    if (ParameterText.General.NoneString.Equals(this.SelectedSensorType))
                    {
                        this._availableSensor = availableSensors[0];

                        return;
                    }

                    foreach (AvailableSensor availableSensor in availableSensors)
                    {
                        string name = this.SensorType2Name(availableSensor.SensorType);
                        // Compares display names, the same form SelectedSensorType holds; the
                        // first match wins.
                        if (name == this.SelectedSensorType)
                        {
                            this._availableSensor = availableSensor;

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the display name of _availableSensor into SelectedSensorType, which runs the
        /// setter cascade if the name differs.
        /// </summary>
        protected void PopulateAvailableSensorType()
        {
            if (this.IsAvailableSensorValid())
            {
                this.SelectedSensorType = this.SensorType2Name(this._availableSensor.SensorType);
            }
        }

        /// <summary>
        /// Resets the port to the localized none text; the SelectedPort setter also rebuilds
        /// CustomName and the internal port.
        /// </summary>
        protected void PopulateAvailableSensorPort()
        {
            this.SelectedPort = LanguageManager.GetString(ParameterText.General.NoneString);
        }

        /// <summary>
        /// Recomputes the default name in the same "type From port" form the SelectedPort setter
        /// uses, so the name is set even when the port did not change.
        /// </summary>
        protected void PopulateAvailableSensorCustomName()
        {
            this.CustomName = this.Name2SensorType(this.SelectedSensorType) + " From " + this.SelectedPort;
        }

        /// <summary>
        /// Lists every telegram of the available sensor with all rows enabled, for a new sensor,
        /// and clears the talker.
        /// </summary>
        protected void PopulateAvailableSensorTelegram()
        {
            if (this.IsAvailableSensorValid())
            {
                AvailableTelegram[] availableTelegrams = this._availableSensor.Telegrams;
                List<ListViewItemTelegram> telegrams = new List<ListViewItemTelegram>();

                // Iterates _availableSensor.Telegrams directly, so the sensor's telegram array
                // must be non-null.
                foreach (AvailableTelegram availableTelegram in availableTelegrams)
                {
                    var item = new ListViewItemTelegram
                                   {
                                       Name = availableTelegram.TelegramType, 
                                       Enable = true, 
                                       EnableEditable = this.TelegramEnableEditable
                                   };
                    telegrams.Add(item);
                }

                this.Telegrams = telegrams;
                this.SelectedTalker = string.Empty;
            }
        }

        /// <summary>
        /// Resets offsets and rotations to zero and shows only the groups the sensor supports: with
        /// HasOffset true and HasRotation false, translation is visible, rotation is collapsed and
        /// the installation section stays visible. Only when both are false is the whole section
        /// hidden.
        /// </summary>
        protected void PopulateAvailableSensorInstallation()
        {
            if (this.IsAvailableSensorValid())
            {
                // These go through setters with a 0.01 threshold, so a current value within 0.01
                // of zero is kept rather than reset.
                this.XOffset = 0.0;
                this.YOffset = 0.0;
                this.ZOffset = 0.0;

                this.XRotation = 0.0;
                this.YRotation = 0.0;
                this.ZRotation = 0.0;

                this.TranslationVisibility = Visibility.Visible;
                if (!Convert.ToBoolean(this._availableSensor.HasOffset))
                {
                    this.TranslationVisibility = Visibility.Collapsed;
                }

                this.RotationVisibility = Visibility.Visible;
                if (!Convert.ToBoolean(this._availableSensor.HasRotation))
                {
                    this.RotationVisibility = Visibility.Collapsed;
                }

                this.InstallationVisibility = Visibility.Visible;
                if (!Convert.ToBoolean(this._availableSensor.HasOffset) && !Convert.ToBoolean(this._availableSensor.HasRotation))
                {
                    this.InstallationVisibility = Visibility.Collapsed;
                }

                // Takes the catalogue default timeout; for an existing sensor,
                // PopulateConfiguredSensorInstallation overwrites it afterwards.
                this.Timeout = this._availableSensor.Timeout;
            }
        }

        /// <summary>
        /// Finds the configured sensor whose custom name matches the selector entry.
        /// _configuredSensor is cleared first, so "New_Generic" or an unknown name leaves it null
        /// and the later configured populate methods do nothing.
        /// </summary>
        protected void PopulateConfiguredSensor(string selectedSensor)
        {
            this._configuredSensor = null;

            if (this.IsOwnshipConfigurationValid())
            {
                ConfiguredSensor[] configuratedSensors = this._ownShipConfiguration.GetConfiguredSensorList();
                if (configuratedSensors != null)
                {
                    foreach (ConfiguredSensor configuratedSensor in configuratedSensors)
                    {
                        // Matching is by exact custom name, and the first match wins.
                        if (configuratedSensor.CustomName == selectedSensor)
                        {
                            this._configuredSensor = configuratedSensor;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the saved port in display form; the SelectedPort setter also rebuilds CustomName,
        /// which is why SelectSensor restores the custom name last.
        /// </summary>
        protected void PopulateConfiguredSensorPort()
        {
            if (this.IsConfiguredSensorValid())
            {
                this.SelectedPort = this._portListManager.TranslateDisplayIO(this._configuredSensor.Port);
            }
        }

        /// <summary>
        /// Converts the saved raw type to its display name and assigns it, running the
        /// SelectedSensorType cascade when the name differs.
        /// </summary>
        protected void PopulateConfiguredSensorType()
        {
            if (this.IsConfiguredSensorValid())
            {
                this.SelectedSensorType = this.SensorType2Name(this._configuredSensor.SensorType);
            }
        }

        protected void PopulateConfiguredSensorCustomName()
        {
            if (this.IsConfiguredSensorValid())
            {
                this.CustomName = this._configuredSensor.CustomName;
            }
        }

        /// <summary>
        /// Rebuilds the telegram rows from the catalogue entry, enabling only those the saved
        /// sensor has configured, then restores the saved talker and timeout. It needs both
        /// _configuredSensor and _availableSensor.
        /// </summary>
        protected void PopulateConfiguredSensorTelegram()
        {
            if (this.IsConfiguredSensorValid() && this.IsAvailableSensorValid())
            {
                AvailableTelegram[] availableTelegrams = this._availableSensor.Telegrams;
                List<ListViewItemTelegram> telegrams = new List<ListViewItemTelegram>();

                foreach (AvailableTelegram availableTelegram in availableTelegrams)
                {
                    // A telegram type is enabled when a configured telegram with the same type
                    // exists; catalogue telegrams not in the saved list appear unchecked.
                    bool telgramEnabled = this.IsConfiguredSensorTelgramEnabled(availableTelegram.TelegramType);
                    var item = new ListViewItemTelegram
                    {
                        Name = availableTelegram.TelegramType,
                        Enable = telgramEnabled,
                        EnableEditable = this.TelegramEnableEditable
                    };
                    telegrams.Add(item);
                }

                this.Telegrams = telegrams;
                this.SelectedTalker = this._configuredSensor.TalkerID;
                this.Timeout = this._configuredSensor.Timeout;
            }
        }

        /// <summary>
        /// Copies the saved offsets, rotations and timeout into the form, replacing the zeros and
        /// catalogue timeout set by PopulateAvailableSensorInstallation.
        /// </summary>
        protected void PopulateConfiguredSensorInstallation()
        {
            if (this.IsConfiguredSensorValid())
            {
                this.XOffset = this._configuredSensor.XOffset;
                this.YOffset = this._configuredSensor.YOffset;
                this.ZOffset = this._configuredSensor.ZOffset;

                this.XRotation = this._configuredSensor.XRotation;
                this.YRotation = this._configuredSensor.YRotation;
                this.ZRotation = this._configuredSensor.ZRotation;

                this.Timeout = this._configuredSensor.Timeout;
            }
        }

        /// <summary>
        /// Returns the protocol of the current available sensor, or an empty string when there is
        /// none.
        /// </summary>
        protected string GetSensorProtocol()
        {
            var protocol = string.Empty;

            if (this.IsAvailableSensorValid())
            {
                protocol = this._availableSensor.Protocol;
            }

            return protocol;
        }

        protected bool IsOwnshipConfigurationValid()
        {
            if (this._ownShipConfiguration == null)
            {
                return false;
            }

            return true;
        }

        protected bool IsPortListManagerValid()
        {
            if (this._portListManager == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports whether any configured sensor's port, in display form, equals the given port
        /// text. It starts from true, so it also answers true when either service is missing.
        /// </summary>
        protected bool IsPortUsed(string port)
        {
            bool isUsed = true;
            if (this.IsOwnshipConfigurationValid() && this.IsPortListManagerValid())
            {
                ConfiguredSensor[] configuratedSensors = this._ownShipConfiguration.GetConfiguredSensorList();
                if (configuratedSensors.Length != 0)
                {
                    foreach (ConfiguredSensor configuratedSensor in configuratedSensors)
                    {
                        string configuredPort = this._portListManager.TranslateDisplayIO(configuratedSensor.Port);
                        if (configuredPort == port)
                        {
                            // A match ends the loop with true; each non-matching sensor sets
                            // false, so the final value reflects whether any sensor matched.
                            isUsed = true;

                            break;
                        }

                        isUsed = false;
                    }
                }
                else
                {
                    // With no configured sensors, no port is in use.
                    isUsed = false;
                }
            }

            return isUsed;
        }

        /// <summary>
        /// Checks if port is allowed. Internal port etc. are not allowed.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns></returns>
        protected bool IsPortAllowed(string port)
        {
            // Returns false when the language manager or port list manager is missing; the
            // localized none entry is always allowed, so the port list keeps a "no port" choice.
            bool portIsAllowed = false;

            if (this.LanguageManager != null && this.IsPortListManagerValid())
            {
                if (this.LanguageManager.GetString(ParameterText.General.NoneString) == port)
                {
                    portIsAllowed = true;
                }
                else if (this.LanguageManager.GetString(Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.InternalSystemPortString) == port )
                {
                    portIsAllowed = false;
                }
                else
                {
                    portIsAllowed = true;
                }
            }

            return portIsAllowed;
        }

        /// <summary>
        /// A port passes when its protocol equals the current sensor's protocol, or when the port
        /// reports no protocol at all.
        /// </summary>
        protected bool IsProtocolAvailable(string port)
        {
            bool protocolIsAvailable = false;
            if (this.IsPortListManagerValid())
            {
                string protocol = this._portListManager.GetProtocol(port);
                string sensorProtocol = this.GetSensorProtocol();
                if (protocol == sensorProtocol || string.IsNullOrEmpty(protocol))
                {
                    protocolIsAvailable = true;
                }
            }
            return protocolIsAvailable;
        }

        /// <summary>
        /// An exact match against the selector entries, which include the "New_Generic" text, so
        /// that text also counts as a used name.
        /// </summary>
        protected bool IsCustomNameUsed()
        {
            return this.Sensors.Contains(this.CustomName); 
        }

        /// <summary>
        /// Maps a display name back to the raw type through SensorTypes; if no entry matches, it
        /// returns an empty string.
        /// </summary>
        protected string Name2SensorType(string sensorName)
        {
            ComboBoxItemType item = this.SensorTypes.Find(type => type.Name == sensorName);
            return item != null ? item.Type : string.Empty;
        }

        /// <summary>
        /// Maps each known raw sensor type to its localized display text.
        /// </summary>
        protected string SensorType2Name(string sensorType)
        {
            switch (sensorType)
            {
                case "GPS":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.GPS_Generic;
                    }
                case "SpeedLog":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.SpeedLog_Generic;
                    }
                case "MotionAscii":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.MotionTSS1_Generic;
                    }
                case "MotionBinary":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.MotionEM3000_Generic;
                    }
                case "Annotation":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.Annotation_Generic;
                    }
                case "RemoteControl":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.RemoteControl;
                    }
                case "Temperature":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.Temperature_Generic;
                    }
                case "SoundVelocity":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.SoundSpeed_Generic;
                    }
                case "Speed":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.Speed_Generic;
                    }
                case "Gyro":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.Gyro_Generic;
                    }
                case "CableCounter":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.CableCounter_Generic;
                    }
                case "WaterLevel":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.WaterLevel_Generic;
                    }
                case "DropKeel":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.DropKeel_Generic;
                    }
                case "EchoDepth":
                    {
                        return Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.EchoDepth_Generic;
                    }
                // Unknown types are shown as their raw string, for example "Foo" stays "Foo".
                default:
                    return sensorType;
            }
        }

        protected bool IsAvailableSensorValid()
        {
            if (this._availableSensor == null)
            {
                return false;
            }

            return true;
        }

        protected bool IsConfiguredSensorValid()
        {
            if (this._configuredSensor == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Callers check _configuredSensor for null first; this method dereferences it directly.
        /// </summary>
        protected bool IsConfiguredSensorTelgramEnabled(string telegramType)
        {
            bool enable = false;

            if (!string.IsNullOrEmpty(telegramType) && this._configuredSensor.ConfiguredTelegrams != null)
            {
                // The array is copied into a list to use Find; the first telegram with an equal
                // type decides the result.
                List<ConfiguredTelegram> configuredTelegramList = new List<ConfiguredTelegram>(this._configuredSensor.ConfiguredTelegrams);
                if (configuredTelegramList != null)
                {
                    ConfiguredTelegram configuredTelegram = configuredTelegramList.Find(ct => ct.TelegramType == telegramType);

                    if (configuredTelegram != null)
                    {
                        enable = true;
                    }
                }
            }

            return enable;
        }

        #endregion

        #region Fields

        private Visibility _addVisibility;

        /// <summary>
        /// The visibility and editable fields start with the state the form has before any mode
        /// method runs.
        /// </summary>
        private Visibility _installationVisibility = Visibility.Collapsed;

        private Visibility _editibleVisibility;

        private Visibility _translationVisibility = Visibility.Collapsed;

        private Visibility _rotationVisibility = Visibility.Collapsed;

        private Visibility _editVisibility = Visibility.Collapsed;

        private Visibility _saveVisibility = Visibility.Collapsed;

        private Visibility _removeVisibility = Visibility.Collapsed;

        private RelayCommand _addCommand;

        private RelayCommand _editCommand; 

        private RelayCommand _removeCommand; 

        private RelayCommand _saveCommand;

        private RelayCommand _inspectPortCommand;

        private RelayCommand _monitorPortCommand;

        private string _customName = string.Empty;

        /// <summary>
        /// Empty until PopulateAvailableSensors fills it; Name2SensorType returns empty strings
        /// until then.
        /// </summary>
        private List<ComboBoxItemType> _sensorTypes = new List<ComboBoxItemType>();

        /// <summary>
        /// Starts at the raw none value, so IsSensorSelected is false until a real type is chosen.
        /// </summary>
        private string _selectedSensorType = ParameterText.General.NoneString;

        private List<string> _ports = new List<string>();

        private string _selectedPort = string.Empty;

        private List<ListViewItemTelegram> _telegrams = new List<ListViewItemTelegram>();

        private string _selectedTalker = string.Empty;

        private bool _talkerEditable = true;
        private bool _translationEditable = true;
        private bool _rotationEditable = true;
        private bool _telegramEnableEditable = true;

        protected string _group = string.Empty;

        /// <summary>
        /// Obtained in OnAcquireServices; the IsOwnshipConfigurationValid checks treat null as "do
        /// nothing".
        /// </summary>
        protected IOwnShipConfiguration _ownShipConfiguration;

        /// <summary>
        /// Set by PopulateAvailableSensor; read for protocol, telegrams, offset and rotation
        /// support, and default timeout.
        /// </summary>
        private AvailableSensor _availableSensor;

        /// <summary>
        /// The saved sensor currently shown; set by PopulateConfiguredSensor and cleared by
        /// RemoveSensor and SaveSensor.
        /// </summary>
        private ConfiguredSensor _configuredSensor;

        private double _xOffset;

        private double _yOffset;

        private double _zOffset;

        private double _xOffsetMinimum;

        private double _yOffsetMinimum;

        private double _zOffsetMinimum;

        private double _xOffsetMaximum;

        private double _yOffsetMaximum;

        private double _zOffsetMaximum;

        private double _xRotation;

        private double _yRotation;

        private double _zRotation;

        private double _xRotationMinimum;

        private double _yRotationMinimum;

        private double _zRotationMinimum;

        private double _xRotationMaximum;

        private double _yRotationMaximum;

        private double _zRotationMaximum;
        /// <summary>
        /// Holds the value SelectedPortInternal got from UntranslateIO; this is the port string
        /// saved with a sensor.
        /// </summary>
        private string _selectedPortInternal = string.Empty;

        private bool _sensorTypeEditable = true;

        private bool _customNameEditable = true;

        private bool _timeoutEditable = true;

        private Visibility _timoutVisibility = Visibility.Collapsed;

        private int _timeout;

        private int _timeoutMinimum;

        private int _timeoutMaximum;

        /// <summary>
        /// Replaced as a whole by PopulateConfiguredSensors rather than changed in place.
        /// </summary>
        private ObservableCollection<string> _sensors = new ObservableCollection<string>();

        private string _selectedSensor = string.Empty;

        private Visibility _nonEditableVisibility = Visibility.Collapsed;

        #endregion
    }
}
