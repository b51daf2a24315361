#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.LanguageManagement;
using Lornevia.LanguageManagement.LanguageTexts;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;


#endregion


namespace Lornevia.FormsAndControls.CommonWpfForms.TransducerInstallation
{
    /// <summary>
    /// TransducerInstallation FormControlViewModel
    /// </summary>
    public class TransducerInstallationFormControlViewModel : FormControlViewModel
    {

        #region ComboBox class

        /// <summary>
        /// ComboBoxItemType class
        /// </summary>
        public class ComboBoxItemType
        {
            /// <summary>
            /// Combo box entry pairing display text with a key. For mountings and orientations,
            /// Name holds the localized text and Type holds the enum member's name, which is what
            /// gets written to a transducer's Mounting or Orientation. Transducer name entries
            /// leave Type empty. Both start as empty strings, so the Name and Type lookups compare
            /// against text and not null unless a caller assigns null.
            /// </summary>
            public ComboBoxItemType()
            {
                Name = string.Empty;
                Type = string.Empty;
            }

            public string Name { get; set; }
            public string Type { get; set; }
        }

        #endregion


        #region TransducerCollectionType class

        /// <summary>
        /// TransducerCollectionType class
        /// </summary>
        public class TransducerCollectionType : INotifyPropertyChanged
        {
            /// <summary>
            /// One row of the configured transducer list: the custom name, which SelectTransducer
            /// and the lookups use as the key to find the configured transducer, plus the catalogue
            /// name and the serial number. Each setter raises PropertyChanged even when the value
            /// is unchanged, so the bound row text refreshes on every assignment, including the
            /// ones made by the constructor.
            /// </summary>
            private string _customName = string.Empty;
            public string CustomName
            {
                get { return _customName; }
                set { _customName = value; NotifyPropertyChanged("CustomName"); }
            }

            private string _name = string.Empty;
            public string Name
            {
                get { return _name; }
                set { _name = value; NotifyPropertyChanged("Name"); }
            }

            private int _serialNumber = 0;
            public int SerialNumber
            {
                get { return _serialNumber; }
                set { _serialNumber = value; NotifyPropertyChanged("SerialNumber"); }
            }

            public TransducerCollectionType(string customName, string name, int serialNumber)
            {
                CustomName = customName;
                Name = name;
                SerialNumber = serialNumber;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(String propertyName)
            {
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        #endregion


        #region TransducerCollection class

        /// <summary>
        /// TransducerCollection class
        /// </summary>
        public class TransducerCollection : ObservableCollection<TransducerCollectionType>
        {
            /// <summary>
            /// Observable list that the view binds to for the configured transducers.
            /// PopulateConfiguredTransducers fills a fresh instance and swaps it in through the
            /// Transducers property rather than editing the bound one in place.
            /// </summary>
            public TransducerCollection()
            {
                Clear();
            }
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Own-ship configuration service, read only for its Transducers list. It is null until
        /// OnAcquireServices runs, and stays null if the provider lacks it. Every use is guarded by
        /// IsOwnshipConfigurationValid.
        /// </summary>
        protected IOwnShipManagerM _ownShipConfiguration;
        /// <summary>
        /// Transducer configuration service that adds, removes and persists transducers and
        /// supplies the mounting and orientation choices. It is also null until services are
        /// acquired, and each use is guarded by IsOwnshipTransducerConfigurationValid.
        /// </summary>
        protected IOwnShipTransducerConfiguration _ownShipTransducerConfiguration;
        /// <summary>
        /// Taken from the form service's Group in the constructor; it stays empty when no form
        /// service is passed.
        /// </summary>
        protected string _group = string.Empty;

        /// <summary>
        /// Flags the view binds to. The three mode methods assign every visibility and editability
        /// field, so the initial values here matter only until OnAcquireServices calls
        /// NewTransducer.
        /// </summary>
        Visibility _installationVisibility = Visibility.Collapsed;
        Visibility _translationVisibility = Visibility.Collapsed;
        Visibility _rotationVisibility = Visibility.Collapsed;
        Visibility _editVisibility = Visibility.Collapsed;
        Visibility _saveVisibility = Visibility.Collapsed;
        Visibility _removeVisibility = Visibility.Collapsed;
        string _customName = string.Empty;
        List<ComboBoxItemType> _transducerNames = new List<ComboBoxItemType>();
        List<ComboBoxItemType> _availableMountings = new List<ComboBoxItemType>();
        List<ComboBoxItemType> _availableOrientations = new List<ComboBoxItemType>();
        /// <summary>
        /// Starts at the 'none' placeholder, which PopulateAvailableTransducers also puts first in
        /// TransducerNames. The name combo box therefore has a matching item, and
        /// IsTransducerSelected starts false.
        /// </summary>
        string _selectedTransducerName = ParameterText.General.NoneString;
        /// <summary>
        /// Values entered for the transducer, copied onto it on add or save. The minimum and
        /// maximum fields that follow are only bounds published to the view; the constructor sets
        /// them.
        /// </summary>
        double _xOffset;
        double _yOffset;
        double _zOffset;
        double _xOffsetMinimum;
        double _yOffsetMinimum;
        double _zOffsetMinimum;
        double _xOffsetMaximum;
        double _yOffsetMaximum;
        double _zOffsetMaximum;
        double _xRotation;
        double _yRotation;
        double _zRotation;
        double _xRotationMinimum;
        double _yRotationMinimum;
        double _zRotationMinimum;
        double _xRotationMaximum;
        double _yRotationMaximum;
        double _zRotationMaximum;
        bool _translationEditable = true;
        bool _rotationEditable = true;
        bool _transducerNameEditable = true;
        bool _customNameEditable = true;
        TransducerCollection _transducers = new TransducerCollection();
        /// <summary>
        /// Starts as an empty row rather than null, so EditTransducer can read
        /// SelectedTransducer.CustomName before any row has been chosen.
        /// </summary>
        TransducerCollectionType _selectedTransducer = new TransducerCollectionType(string.Empty, string.Empty, 0);
        string _selectedMounting = string.Empty;
        string _selectedOrientation = string.Empty;
        /// <summary>
        /// _addVisibility and _editibleVisibility have no initializer, so they start as
        /// Visibility.Visible, the enum's default value, until NewTransducer sets them.
        /// </summary>
        Visibility _addVisibility;
        Visibility _editibleVisibility;
        Visibility _nonEditableVisibility = Visibility.Collapsed;
        int _serialNumber = 0;
        bool _serialNumberEditable = true;

        #endregion


        #region Properties

        public Visibility InstallationVisibility
        {
            get
            {
                return _installationVisibility;
            }

            set
            {
                _installationVisibility = value;
                OnPropertyChanged("InstallationVisibility");
            }
        }

        public Visibility TranslationVisibility
        {
            get
            {
                return _translationVisibility;
            }

            set
            {
                _translationVisibility = value;
                OnPropertyChanged("TranslationVisibility");
            }
        }

        public Visibility RotationVisibility
        {
            get
            {
                return _rotationVisibility;
            }

            set
            {
                _rotationVisibility = value;
                OnPropertyChanged("RotationVisibility");
            }
        }

        public Visibility EditVisibility
        {
            get
            {
                return _editVisibility;
            }

            set
            {
                _editVisibility = value;
                OnPropertyChanged("EditVisibility");
            }
        }

        public Visibility SaveVisibility
        {
            get
            {
                return _saveVisibility;
            }

            set
            {
                _saveVisibility = value;
                OnPropertyChanged("SaveVisibility");
            }
        }

        public Visibility RemoveVisibility
        {
            get
            {
                return _removeVisibility;
            }

            set
            {
                _removeVisibility = value;
                OnPropertyChanged("RemoveVisibility");
            }
        }

        public string CustomName
        {
            get
            {
                return _customName;
            }

            set
            {
                // Only a real change sets HasChanges and notifies. IsAddible is raised here too
                // because it depends on CustomName through IsTransducerUsed. Changes to the name
                // or the serial number reach IsAddible through this setter, but only when the
                // custom name they regenerate differs from the current one.
                if (value != _customName)
                {
                    _customName = value;
                    HasChanges = true;
                    OnPropertyChanged("CustomName");
                    OnPropertyChanged("IsAddible");
                }
            }
        }

        public List<ComboBoxItemType> TransducerNames
        {
            get
            {
                return _transducerNames;
            }

            set
            {
                _transducerNames = value;
                OnPropertyChanged("TransducerNames");
            }
        }

        public List<ComboBoxItemType> AvailableMountings
        {
            get
            {
                return _availableMountings;
            }

            set
            {
                _availableMountings = value;
                OnPropertyChanged("AvailableMountings");
            }
        }

        public List<ComboBoxItemType> AvailableOrientations
        {
            get
            {
                return _availableOrientations;
            }

            set
            {
                _availableOrientations = value;
                OnPropertyChanged("AvailableOrientations");
            }
        }

        public string SelectedTransducerName
        {
            get
            {
                return _selectedTransducerName;
            }

            set
            {
                if (value != _selectedTransducerName)
                {
                    _selectedTransducerName = value;
                    HasChanges = true;
                    OnPropertyChanged("SelectedTransducerName");
                    OnPropertyChanged("IsTransducerSelected");
                }

                // This runs even when the name is unchanged. Assigning the current name again
                // therefore replaces a custom name the user typed with the one MakeCustomName
                // builds from the name and the current serial number.
                CustomName = InstallationUtilities.MakeCustomName(_selectedTransducerName, SerialNumber, LanguageManager);
            }
        }

        public bool IsTransducerSelected
        {
            get
            {
                // False for null, for an empty string and for the 'none' placeholder, so picking
                // that first combo entry counts as no selection. This property has no setter;
                // SelectedTransducerName raises its notification on a change.
                return !string.IsNullOrEmpty(SelectedTransducerName) && SelectedTransducerName != ParameterText.General.NoneString;
            }
        }

        public double XOffset
        {
            get
            {
                return _xOffset;
            }

            set
            {
                // A change of 0.01 or less is ignored: it is not stored, not flagged in HasChanges
                // and not announced. For example, moving XOffset from 5.0 to 5.005 keeps 5.0,
                // while 5.02 is stored. The other offsets and the rotations use the same
                // tolerance.
                if (Math.Abs(_xOffset - value) > 0.01)
                {
                    _xOffset = value;
                    HasChanges = true;
                    OnPropertyChanged("XOffset");
                }
            }
        }

        public double YOffset
        {
            get
            {
                return _yOffset;
            }

            set
            {
                if (Math.Abs(_yOffset - value) > 0.01)
                {
                    _yOffset = value;
                    HasChanges = true;
                    OnPropertyChanged("YOffset");
                }
            }
        }

        public double ZOffset
        {
            get
            {
                return _zOffset;
            }

            set
            {
                if (Math.Abs(_zOffset - value) > 0.01)
                {
                    _zOffset = value;
                    HasChanges = true;
                    OnPropertyChanged("ZOffset");
                }
            }
        }

        public double XOffsetMinimum
        {
            get
            {
                return _xOffsetMinimum;
            }

            set
            {
                // Bounds only: the offset and rotation setters never clamp against them.
                _xOffsetMinimum = value;
                OnPropertyChanged("XOffsetMinimum");
            }
        }

        public double YOffsetMinimum
        {
            get
            {
                return _yOffsetMinimum;
            }

            set
            {
                _yOffsetMinimum = value;
                OnPropertyChanged("YOffsetMinimum");
            }
        }

        public double ZOffsetMinimum
        {
            get
            {
                return _zOffsetMinimum;
            }

            set
            {
                _zOffsetMinimum = value;
                OnPropertyChanged("ZOffsetMinimum");
            }
        }

        public double XOffsetMaximum
        {
            get
            {
                return _xOffsetMaximum;
            }

            set
            {
                _xOffsetMaximum = value;
                OnPropertyChanged("XOffsetMaximum");
            }
        }

        public double YOffsetMaximum
        {
            get
            {
                return _yOffsetMaximum;
            }

            set
            {
                _yOffsetMaximum = value;
                OnPropertyChanged("YOffsetMaximum");
            }
        }

        public double ZOffsetMaximum
        {
            get
            {
                return _zOffsetMaximum;
            }

            set
            {
                _zOffsetMaximum = value;
                OnPropertyChanged("ZOffsetMaximum");
            }
        }

        public double XRotation
        {
            get
            {
                return _xRotation;
            }

            set
            {
                if (Math.Abs(_xRotation - value) > 0.01)
                {
                    _xRotation = value;
                    HasChanges = true;
                    OnPropertyChanged("XRotation");
                }
            }
        }

        public double YRotation
        {
            get
            {
                return _yRotation;
            }

            set
            {
                if (Math.Abs(_yRotation - value) > 0.01)
                {
                    _yRotation = value;
                    HasChanges = true;
                    OnPropertyChanged("YRotation");
                }
            }
        }

        public double ZRotation
        {
            get
            {
                return _zRotation;
            }

            set
            {
                if (Math.Abs(_zRotation - value) > 0.01)
                {
                    _zRotation = value;
                    HasChanges = true;
                    OnPropertyChanged("ZRotation");
                }
            }
        }

        public double XRotationMinimum
        {
            get
            {
                return _xRotationMinimum;
            }

            set
            {
                _xRotationMinimum = value;
                OnPropertyChanged("XRotationMinimum");
            }
        }

        public double YRotationMinimum
        {
            get
            {
                return _yRotationMinimum;
            }

            set
            {
                _yRotationMinimum = value;
                OnPropertyChanged("YRotationMinimum");
            }
        }

        public double ZRotationMinimum
        {
            get
            {
                return _zRotationMinimum;
            }

            set
            {
                _zRotationMinimum = value;
                OnPropertyChanged("ZRotationMinimum");
            }
        }

        public double XRotationMaximum
        {
            get
            {
                return _xRotationMaximum;
            }

            set
            {
                _xRotationMaximum = value;
                OnPropertyChanged("XRotationMaximum");
            }
        }

        public double YRotationMaximum
        {
            get
            {
                return _yRotationMaximum;
            }

            set
            {
                _yRotationMaximum = value;
                OnPropertyChanged("YRotationMaximum");
            }
        }

        public double ZRotationMaximum
        {
            get
            {
                return _zRotationMaximum;
            }

            set
            {
                _zRotationMaximum = value;
                OnPropertyChanged("ZRotationMaximum");
            }
        }

        public bool TranslationEditable
        {
            get
            {
                return _translationEditable;
            }

            set
            {
                _translationEditable = value;
                OnPropertyChanged("TranslationEditable");
            }
        }

        public bool RotationEditable
        {
            get
            {
                return _rotationEditable;
            }

            set
            {
                _rotationEditable = value;
                OnPropertyChanged("RotationEditable");
            }
        }

        public bool IsAddible
        {
            get
            {
                // True only when a real transducer name is chosen and IsTransducerUsed finds no
                // clash with a configured row. AddSensor does not read this property.
                return IsTransducerSelected && !IsTransducerUsed();
            }
        }

        public bool TransducerNameEditable
        {
            get
            {
                return _transducerNameEditable;
            }

            set
            {
                _transducerNameEditable = value;
                OnPropertyChanged("TransducerNameEditable");
            }
        }

        public bool CustomNameEditable
        {
            get
            {
                return _customNameEditable;
            }

            set
            {
                _customNameEditable = value;
                OnPropertyChanged("CustomNameEditable");
            }
        }

        public TransducerCollection Transducers
        {
            get
            {
                return _transducers;
            }

            set
            {
                _transducers = value;
                OnPropertyChanged("Transducers");
            }
        }

        public TransducerCollectionType SelectedTransducer
        {
            get
            {
                return _selectedTransducer;
            }

            set
            {
                // Assigning a row switches mode at once through SelectTransducer. The New row
                // enters add mode, and any other row loads that transducer read-only. Save and
                // remove also assign fresh rows here to change mode. The value must be non-null,
                // because its CustomName is read straight away. The notification is raised only
                // after the fields have been reloaded.
                _selectedTransducer = value;
                SelectTransducer(_selectedTransducer.CustomName);
                OnPropertyChanged("SelectedTransducer");
            }
        }

        public string SelectedMounting
        {
            get
            {
                return _selectedMounting;
            }

            set
            {
                // Holds the localized display name, not the type; MountingToType converts it when
                // a transducer is written. Assigning the current value does nothing, and any other
                // value sets HasChanges. SelectedOrientation follows the same rule.
                if (value != _selectedMounting)
                {
                    _selectedMounting = value;
                    HasChanges = true;
                    OnPropertyChanged("SelectedMounting");
                }
            }
        }

        public string SelectedOrientation
        {
            get
            {
                return _selectedOrientation;
            }

            set
            {
                if (value != _selectedOrientation)
                {
                    _selectedOrientation = value;
                    HasChanges = true;
                    OnPropertyChanged("SelectedOrientation");
                }
            }
        }

        public Visibility AddVisibility
        {
            get
            {
                return _addVisibility;
            }

            set
            {
                _addVisibility = value;
                OnPropertyChanged("AddVisibility");
            }
        }

        public Visibility EditableVisibility
        {
            get
            {
                return _editibleVisibility;
            }

            set
            {
                _editibleVisibility = value;
                OnPropertyChanged("EditableVisibility");
            }
        }

        public Visibility NonEditableVisibility
        {
            get
            {
                return _nonEditableVisibility;
            }

            set
            {
                _nonEditableVisibility = value;
                OnPropertyChanged("NonEditableVisibility");
            }
        }

        public int SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            set
            {
                if (value != _serialNumber)
                {
                    _serialNumber = value;
                    HasChanges = true;
                    OnPropertyChanged("SerialNumber");
                }

                // As with SelectedTransducerName, CustomName is regenerated from the name and
                // serial number even when the serial number is unchanged.
                CustomName = InstallationUtilities.MakeCustomName(SelectedTransducerName, _serialNumber, LanguageManager);
            }
        }

        public bool SerialNumberEditable
        {
            get
            {
                return _serialNumberEditable;
            }

            set
            {
                _serialNumberEditable = value;
                OnPropertyChanged("SerialNumberEditable");
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public TransducerInstallationFormControlViewModel(IFormService formService)
            : base(formService)
        {
            // The form service may be null. In that case the group stays empty and the frame is
            // left as it is; otherwise the frame is made non-resizable and sized to its content.
            HelpId = "transducer.html";
            Name = "TransducerInstallationFormControlViewModel";

            if(null != formService)
            {
                _group = formService.Group;

                if (null != formService.FrameViewModel)
                {
                    formService.FrameViewModel.ResizeMode = ResizeMode.NoResize;
                    formService.FrameViewModel.SizeToContent = SizeToContent.WidthAndHeight;
                }
            }

            // Bounds published to the view: ±300 for the X and Y offsets, 0 to 1000 for Z, and
            // ±180 for each rotation axis.
            XOffsetMinimum = -300;
            XOffsetMaximum = 300;
            YOffsetMinimum = -300;
            YOffsetMaximum = 300;
            ZOffsetMinimum = 0;
            ZOffsetMaximum = 1000;
            XRotationMinimum = -180;
            XRotationMaximum = 180;
            YRotationMinimum = -180;
            YRotationMaximum = 180;
            ZRotationMinimum = -180;
            ZRotationMaximum = 180;

            base.UseKeyboard = true;
        }

        /// <summary>
        /// Acquire services
        /// </summary>
        /// <param name="parameters">Parameters</param>
        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);

            // The 'as' casts yield null when a service is missing or of another type. The form
            // then runs with only the New row and the 'none' name, and add, save and remove do
            // nothing.
            _ownShipConfiguration = ServiceProvider.GetService(typeof(IOwnShipManagerM)) as IOwnShipManagerM;
            _ownShipTransducerConfiguration = ServiceProvider.GetService(typeof(IOwnShipTransducerConfiguration)) as IOwnShipTransducerConfiguration;

            // Order matters. The mountings and orientations must be filled before NewTransducer,
            // whose defaults are the first entry of each list, and the configured list must exist
            // before IsAddible is queried.
            PopulateConfiguredTransducers();
            PopulateAvailableTransducers();
            PopulateAvailableMountings();
            PopulateAvailableOrientations();

            NewTransducer();
            // Cleared last because the population and defaulting steps go through setters that can
            // set HasChanges.
            HasChanges = false;
        }

        #region End form methods


        /// <summary>
        /// Release services
        /// </summary>
        public override void OnReleaseServices()
        {
            // Only defers to the base; the service fields are not cleared here.
            base.OnReleaseServices();
        }

        #endregion

        /// <summary>
        /// Add mode: only Add is shown, the editable field set is visible, and the name, serial
        /// number, custom name and offsets can be entered, while the rotations stay hidden and
        /// read-only. The fields are then reset: the name to 'none', the serial number to 0, the
        /// mounting and orientation to the first available entries, and the offsets and rotations
        /// to 0.
        /// </summary>
        public void NewTransducer()
        {
            AddVisibility = Visibility.Visible;
            EditVisibility = Visibility.Collapsed;
            SaveVisibility = Visibility.Collapsed;
            RemoveVisibility = Visibility.Collapsed;

            EditableVisibility = Visibility.Visible;
            NonEditableVisibility = Visibility.Collapsed;

            TransducerNameEditable = true;
            SerialNumberEditable = true;
            CustomNameEditable = true;

            InstallationVisibility = Visibility.Visible;
            RotationVisibility = Visibility.Collapsed;
            RotationEditable = false;

            TranslationVisibility = Visibility.Visible;
            TranslationEditable = true;

            PopulateAvailableTransducer();
            PopulateAvailableTransducerInstallation();
        }

        private RelayCommand _addCommand;
        public RelayCommand AddCommand
        {
            get
            {
                // The command is created on first read and cached, so the view always binds to the
                // same instance. The command parameter is ignored. The edit, remove and save
                // commands follow the same pattern.
                if (null == _addCommand)
                {
                    _addCommand = new RelayCommand(
                        param =>
                        {
                            AddSensor();
                        }
                    );
                }

                return _addCommand;
            }
        }

        /// <summary>
        /// Builds a new transducer from the form fields and converts the mounting and orientation
        /// display names to their type strings. A display name with no match in the available lists
        /// becomes an empty string. Only the transducer configuration service is required. The
        /// configured list is rebuilt before the mode switch so the new row is already in
        /// Transducers.
        /// </summary>
        public void AddSensor()
        {
            if (IsOwnshipTransducerConfigurationValid())
            {
                Transducer newTransducer = new Transducer
                {
                    Name = SelectedTransducerName,
                    SerialNumber = SerialNumber,
                    CustomName = this.CustomName,
                    Mounting = this.MountingToType(this.SelectedMounting),
                    Orientation = this.OrientationToType(this.SelectedOrientation),
                    XOffset = this.XOffset,
                    YOffset = this.YOffset,
                    ZOffset = this.ZOffset,
                    XRotation = this.XRotation,
                    YRotation = this.YRotation,
                    ZRotation = this.ZRotation
                };

                _ownShipTransducerConfiguration.AddTransducer(newTransducer, true);
                PopulateConfiguredTransducers();
                // Goes back to add mode with cleared fields after adding. As with save and remove,
                // add then calls UpdateTransceiverInstallation.
                SelectTransducer(LanguageManager.GetString("New_Generic"));
                UpdateTransceiverInstallation();
            }
        }

        public void SelectTransducer(string selectedTransducer)
        {
            // The key is compared with the localized New text. A match hands over to NewTransducer
            // and returns before any view-mode flag is set.
            if (selectedTransducer == LanguageManager.GetString("New_Generic"))
            {
                NewTransducer();
                return;
            }

            // View mode: Edit and Remove are shown and every field is read-only. The transducer
            // whose custom name or name equals the key is then loaded. If none matches, the mode
            // still switches but the fields keep their previous values.
            AddVisibility = Visibility.Collapsed;
            EditVisibility = Visibility.Visible;
            SaveVisibility = Visibility.Collapsed;
            RemoveVisibility = Visibility.Visible;

            EditableVisibility = Visibility.Collapsed;
            NonEditableVisibility = Visibility.Visible;

            TransducerNameEditable = false;
            SerialNumberEditable = false;
            CustomNameEditable = false;

            InstallationVisibility = Visibility.Visible;
            RotationVisibility = Visibility.Collapsed;
            RotationEditable = false;

            TranslationVisibility = Visibility.Visible;
            TranslationEditable = false;

            PopulateConfiguredTransducer(selectedTransducer);
        }

        private RelayCommand _editCommand;
        public RelayCommand EditCommand
        {
            get
            {
                if (null == _editCommand)
                {
                    _editCommand = new RelayCommand(
                        param =>
                        {
                            EditTransducer();
                        }
                    );
                }

                return _editCommand;
            }
        }

        /// <summary>
        /// Edit mode keeps the name, serial number and custom name locked and unlocks only the
        /// offsets; the rotations stay hidden. Only Save is shown. The fields are reloaded from the
        /// configuration for the selected row, so values left from earlier unsaved edits are
        /// dropped.
        /// </summary>
        public void EditTransducer()
        {
            AddVisibility = Visibility.Collapsed;
            EditVisibility = Visibility.Collapsed;
            SaveVisibility = Visibility.Visible;
            RemoveVisibility = Visibility.Collapsed;

            EditableVisibility = Visibility.Visible;
            NonEditableVisibility = Visibility.Collapsed;

            TransducerNameEditable = false;
            SerialNumberEditable = false;
            CustomNameEditable = false;

            InstallationVisibility = Visibility.Visible;
            RotationVisibility = Visibility.Collapsed;
            RotationEditable = false;

            TranslationVisibility = Visibility.Visible;
            TranslationEditable = true;

            PopulateConfiguredTransducer(SelectedTransducer.CustomName);
        }

        private RelayCommand _removeCommand;
        public RelayCommand RemoveCommand
        {
            get
            {
                if (null == _removeCommand)
                {
                    _removeCommand = new RelayCommand(
                        param =>
                        {
                            RemoveTransducer();
                        }
                    );
                }

                return _removeCommand;
            }
        }

        public void RemoveTransducer()
        {
            // Both services are required. The yes/no box is built from localized texts placed
            // around the current CustomName, and any answer other than Yes leaves everything
            // untouched.
            if (IsOwnshipConfigurationValid() == true && IsOwnshipTransducerConfigurationValid() == true)
            {
                IMessageBoxForm messageBox = Instantiator.CreateMessageBox();
                string text = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.DeleteTransducerText + CustomName + Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.DeleteLicenceText2;
                MessageBoxResult result = messageBox.Show(ParentWindow, text, Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.DeleteTransducerText2, MessageBoxButton.YesNo);
                if (MessageBoxResult.Yes == result)
                {
                    // Matches CustomName against each configured transducer's custom name or plain
                    // name. If several share the key, the first match is removed. If none matches,
                    // nothing is removed and the form stays in its current mode.
                    ITransducer2 transducer = _ownShipConfiguration.Transducers.OfType<ITransducer2>().ToList<ITransducer2>().Find(tr => tr.CustomName == CustomName || tr.Name == CustomName);
                    if (null != transducer)
                    {
                        _ownShipTransducerConfiguration.RemoveTransducer(transducer, true);
                        PopulateConfiguredTransducers();
                        // Assigning a fresh New row through SelectedTransducer puts the form back
                        // into add mode with cleared fields.
                        SelectedTransducer = new TransducerCollectionType(LanguageManager.GetString("New_Generic"), string.Empty, 0);
                        UpdateTransceiverInstallation();
                    }
                }
            }
        }

        private RelayCommand _saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                if (null == _saveCommand)
                {
                    _saveCommand = new RelayCommand(
                        param =>
                        {
                            SaveTransducer();
                        }
                    );
                }

                return _saveCommand;
            }
        }

        /// <summary>
        /// Writes only the custom name, mounting, orientation, offsets and rotations back onto the
        /// configured transducer; the name and serial number stay as configured, matching edit mode
        /// where they are locked. Nothing happens if either service is missing or no transducer
        /// matches.
        /// </summary>
        public void SaveTransducer()
        {
            if (IsOwnshipConfigurationValid() && IsOwnshipTransducerConfigurationValid())
            {
                // Use custom name as index since this is also used for create a new transducer
                ITransducer2 transducer = _ownShipConfiguration.Transducers.OfType<ITransducer2>().ToList<ITransducer2>().Find(tr => tr.CustomName == CustomName || tr.Name == CustomName);
                if (null != transducer)
                {
                    transducer.CustomName = CustomName;
                    transducer.Mounting = MountingToType(SelectedMounting);
                    transducer.Orientation = OrientationToType(SelectedOrientation);
                    transducer.XOffset = XOffset;
                    transducer.YOffset = YOffset;
                    transducer.ZOffset = ZOffset;
                    transducer.XRotation = XRotation;
                    transducer.YRotation = YRotation;
                    transducer.ZRotation = ZRotation;

                    // Persisting comes after all the assignments so that the saved configuration
                    // contains them.
                    _ownShipTransducerConfiguration.SaveTransducersConfigurationToConfig();
                    UpdateTransceiverInstallation();
                    // Assigning a row with the saved custom name returns the form to view mode
                    // through SelectTransducer and reloads the values just saved. The Transducers
                    // list itself is not rebuilt here.
                    SelectedTransducer = new TransducerCollectionType(CustomName, SelectedTransducerName, SerialNumber);
                }
            }
        }

        #endregion


        #region Implementation

        protected void PopulateConfiguredTransducers()
        {
            TransducerCollection newList = new TransducerCollection();
            // The New row is added first whether or not the service exists, so the list always
            // offers a way back to add mode.
            newList.Add(new TransducerCollectionType(LanguageManager.GetString("New_Generic"), string.Empty, 0));

            if (IsOwnshipConfigurationValid())
            {
                // OfType skips configured entries that do not implement ITransducer2, so they
                // never appear as rows.
                List<ITransducer2> list = _ownShipConfiguration.Transducers.OfType<ITransducer2>().ToList<ITransducer2>();
                foreach (ITransducer2 transducer in list)
                {
                    newList.Add(new TransducerCollectionType(transducer.CustomName, transducer.Name, transducer.SerialNumber));
                }
            }

            // Assigning the finished list raises a single property notification instead of one per
            // added row.
            Transducers = newList;
        }

        protected void PopulateAvailableTransducers()
        {
            TransducerNames.Clear();
            List<ComboBoxItemType> newList = new List<ComboBoxItemType>();

            // The 'none' entry comes first so that the initial SelectedTransducerName has a
            // matching item.
            newList.Add(new ComboBoxItemType { Name = Lornevia.CommonAndInterfaces.Interop.ParameterText.General.NoneString });
            // The catalogue itself comes from InstallationUtilities, but it is read only when the
            // transducer configuration service was found.
            if (IsOwnshipTransducerConfigurationValid())
            {
                List<TransducerDescription> list = InstallationUtilities.GetListOfTransducers(true);
                foreach (TransducerDescription description in list)
                {
                    newList.Add(new ComboBoxItemType { Name = description.Name });
                }
            }

            TransducerNames = newList;
        }

        protected void PopulateAvailableTransducer()
        {
            // Each assignment regenerates CustomName, so it ends up as the value MakeCustomName
            // builds from 'none' and 0.
            SelectedTransducerName = ParameterText.General.NoneString;
            SerialNumber = 0;
        }

        protected void PopulateAvailableTransducerInstallation()
        {
            // With empty lists, the mounting and orientation become empty strings.
            SelectedMounting = TypeToMounting((AvailableMountings.Count > 0) ? AvailableMountings[0].Type : string.Empty);
            SelectedOrientation = TypeToOrientation((AvailableOrientations.Count > 0) ? AvailableOrientations[0].Type : string.Empty);
            // The zeroing goes through the setters and their tolerance, so a previous value within
            // 0.01 of zero is left as it was.
            XOffset = 0;
            YOffset = 0;
            ZOffset = 0;
            XRotation = 0;
            YRotation = 0;
            ZRotation = 0;
        }

        /// <summary>
        /// Does nothing if the own-ship service is missing or no transducer's custom name or name
        /// equals the key.
        /// </summary>
        protected void PopulateConfiguredTransducer(string selectedTransducer)
        {
            if (IsOwnshipConfigurationValid())
            {
                ITransducer2 transducer = _ownShipConfiguration.Transducers.OfType<ITransducer2>().ToList<ITransducer2>().Find(tr => tr.CustomName == selectedTransducer || tr.Name == selectedTransducer);

                if (null != transducer)
                {
                    // Order matters. SelectedTransducerName and SerialNumber each regenerate
                    // CustomName, so CustomName is assigned last to restore the configured custom
                    // name instead of the generated one.
                    SelectedTransducerName = transducer.Name;
                    SerialNumber = transducer.SerialNumber;
                    // The stored type is converted to its display name; a type missing from the
                    // available lists shows as an empty selection.
                    SelectedMounting = TypeToMounting(transducer.Mounting);
                    SelectedOrientation = TypeToOrientation(transducer.Orientation);
                    XOffset = transducer.XOffset;
                    YOffset = transducer.YOffset;
                    ZOffset = transducer.ZOffset;
                    XRotation = transducer.XRotation;
                    YRotation = transducer.YRotation;
                    ZRotation = transducer.ZRotation;
                    CustomName = transducer.CustomName;
                }
            }
        }

        /// <summary>
        /// Maps each mounting the service offers to a localized display name and keeps the enum
        /// member's name as Type. Values outside the four handled members are left out of the list.
        /// Without the service, the list and the selection stay as they were.
        /// </summary>
        protected void PopulateAvailableMountings()
        {
            if (IsOwnshipTransducerConfigurationValid())
            {
                List<System.Enum> list = _ownShipTransducerConfiguration.GetAvailableTransducerMountings();

                List<ComboBoxItemType> newList = new List<ComboBoxItemType>();

                foreach (System.Enum element in list)
                {
                    switch ((enumTransducerMounting)element)
                    {
                        case enumTransducerMounting.HullMounted:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerHullMounted_Generic, Type = element.ToString() });
                            break;

                        case enumTransducerMounting.Towed:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerTowed_Generic, Type = element.ToString() });
                            break;

                        case enumTransducerMounting.DropKeel:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerDropKeel_Generic, Type = element.ToString() });
                            break;

                        case enumTransducerMounting.Subsea:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerSubsea_Generic, Type = element.ToString() });
                            break;
                    }
                }

                AvailableMountings = newList;
                // Selecting the first entry's Name gives the same text that
                // PopulateAvailableTransducerInstallation later reaches through TypeToMounting.
                // With an empty list, the selection becomes an empty string.
                SelectedMounting = (AvailableMountings.Count > 0) ? AvailableMountings[0].Name : string.Empty;
            }
        }

        /// <summary>
        /// Works like PopulateAvailableMountings, for the four handled orientation members, and
        /// selects the first entry's display name.
        /// </summary>
        protected void PopulateAvailableOrientations()
        {
            if (IsOwnshipTransducerConfigurationValid())
            {
                List<System.Enum> list = _ownShipTransducerConfiguration.GetAvailableTransducerOrientations();

                List<ComboBoxItemType> newList = new List<ComboBoxItemType>();
                foreach (System.Enum element in list)
                {
                    switch ((enumTransducerOrientation)element)
                    {
                        case enumTransducerOrientation.Port:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerOrientationPort_Generic, Type = element.ToString() });
                            break;

                        case enumTransducerOrientation.Starboard:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerOrientationStarboard_Generic, Type = element.ToString() });
                            break;

                        case enumTransducerOrientation.Vertical:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerOrientationVertical_Generic, Type = element.ToString() });
                            break;

                        case enumTransducerOrientation.Horizontal:
                            newList.Add(new ComboBoxItemType { Name = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.TransducerOrientationHorizontal_Generic, Type = element.ToString() });
                            break;
                    }
                }

                AvailableOrientations = newList;
                SelectedOrientation = (AvailableOrientations.Count > 0) ? AvailableOrientations[0].Name : string.Empty;
            }
        }

        /// <summary>
        /// A new transceiver setup view model is created on each call and told to update its
        /// configuration from this form's service provider.
        /// </summary>
        protected void UpdateTransceiverInstallation()
        {
                TransceiverInstallationSetupViewModel transceiverInstallation = new TransceiverInstallationSetupViewModel();
                if (null != transceiverInstallation)
                {
                    transceiverInstallation.UpdateConfiguration(ServiceProvider);

                    // Set the sounder to inactive if it is running in normal mode
                    IParameterProviderDN sounderOperation = LocateService<ISounderOperationControl>() as IParameterProviderDN;
                    if (null != sounderOperation)
                    {
                        int status;
                        object value;
                        sounderOperation.GetParameter_r(EKText.MainOperationString, out value, out status);
                        // A null parameter value casts to a null string, which never equals the
                        // normal text, so no change is made.
                        string currentState = (string)value;
                        // Only a sounder reporting the normal operation text is set to inactive;
                        // any other state is left alone.
                        if (ParameterText.SounderOperation.NormalString == currentState)
                        {
                            sounderOperation.SetParameter_r(EKText.MainOperationString, ParameterText.SounderOperation.InactiveString, out status);
                        }
                    }
                }
        }

        /// <summary>
        /// Checks only that the service was found, not its contents.
        /// </summary>
        protected bool IsOwnshipConfigurationValid()
        {
            if (null == _ownShipConfiguration)
            {
                return false;
            }

            return true;
        }

        protected bool IsOwnshipTransducerConfigurationValid()
        {
            if (null == _ownShipTransducerConfiguration)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A clash is either a configured row with the same custom name or, when no custom name
        /// matches, a row with both the same catalogue name and the same serial number. Example:
        /// with a row whose custom name is "Aft", name "A" and serial 12, choosing name "A", serial
        /// 12 and custom name "Mine" is a clash, while serial 13 is not.
        /// </summary>
        protected bool IsTransducerUsed()
        {
            bool result = false;

            List<TransducerCollectionType> transducers = Transducers.Where(transducer => transducer.CustomName == CustomName).ToList<TransducerCollectionType>();
            if (0 == transducers.Count)
            {
                // No custom name found. Check that the name and serial number is not used,
                // If that is the case, then a transducer of this type is already installed
                transducers = Transducers.Where(transducer => transducer.Name == SelectedTransducerName).ToList<TransducerCollectionType>();
                if (transducers.Count > 0)
                {
                    transducers = transducers.Where(transducer => transducer.SerialNumber == SerialNumber).ToList<TransducerCollectionType>();
                    if (transducers.Count > 0)
                    {
                        result = true;
                    }
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Converts a display name to its type over the current AvailableMountings. An unknown name
        /// yields an empty string, which AddSensor and SaveTransducer then write as the mounting.
        /// </summary>
        protected string MountingToType(string mounting)
        {
            ComboBoxItemType item = AvailableMountings.Find(m => m.Name == mounting);
            if (null == item)
            {
                return string.Empty;
            }

            return item.Type;
        }

        /// <summary>
        /// Converts a stored type back to its display name. It is used when loading a configured
        /// transducer and when defaulting to the first list entry.
        /// </summary>
        protected string TypeToMounting(string mounting)
        {
            ComboBoxItemType item = AvailableMountings.Find(m => m.Type == mounting);
            if (null == item)
            {
                return string.Empty;
            }

            return item.Name;
        }

        /// <summary>
        /// Same conversions as for mountings, over AvailableOrientations; the result is an empty
        /// string when nothing matches.
        /// </summary>
        protected string OrientationToType(string orientation)
        {
            ComboBoxItemType item = AvailableOrientations.Find(o => o.Name == orientation);
            if (null == item)
            {
                return string.Empty;
            }

            return item.Type;
        }

        protected string TypeToOrientation(string orientation)
        {
            ComboBoxItemType item = AvailableOrientations.Find(o => o.Type == orientation);
            if (null == item)
            {
                return string.Empty;
            }

            return item.Name;
        }

        #endregion
    }
}
