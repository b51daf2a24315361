/*
 * Backs the form for one processed-data output. It loads the output's configuration, the
 * transceiver channels and the available ports into bindable properties, and writes the user's
 * choices back when changes are accepted. OnAcquireServices works in one of two ways. Given a
 * parameter array, it edits a configuration handed in by the caller and allows changes. Given
 * none, it looks up an existing configuration by Name in the output manager, disallows changes and
 * shows the remove control. Channels are shown by short name but stored in the configuration by
 * long name, so loading and accepting both translate through AvailableChannels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.CommHelpers;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using GalaSoft.MvvmLight.Command;
using RelayCommand = Lornevia.CommonAndInterfaces.ManagedInterfaces.RelayCommand;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.SensorIoManagement.SensorMMI;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    public class BaseOutputFormControlViewModel : FormControlViewModel
    {
        /// <summary>
        /// Filled in from the parameters or from the collector configuration; OnAcceptChanges here
        /// does not write it back.
        /// </summary>
        private string _filePath = string.Empty;
        private string _portName = string.Empty;
        private List<string> _portList = new List<string>();

        /// <summary>
        /// Resolved in OnAcquireServices; while it is null, the whole loading step there is
        /// skipped.
        /// </summary>
        public IOutputManager SounderOutputManager;
        public BaseOutputConfiguration TheBaseOutput;
        /// <summary>
        /// Created in OnAcquireServices before AvailablePorts is assigned, because the
        /// AvailablePorts setter calls UntranslateIO on it.
        /// </summary>
        private IPortListManager _portListManager;
        /// <summary>
        /// Options dialog group from the form service; RemoveOutput takes this form's entry out of
        /// it. It stays null when no form service was given.
        /// </summary>
        private readonly string _group;
        /// <summary>
        /// Backing store for SelectedChannel, which holds the short name of the single chosen
        /// channel.
        /// </summary>
        private readonly StringParameterProxy _selectedChannel = new StringParameterProxy();
        /// <summary>
        /// Short names of the checked channels, rebuilt from the IsSelected flags in
        /// OnAcceptChanges.
        /// </summary>
        private List<string> _selectedChannels = new List<string>();
        private List<Channel> _availableChannels = new List<Channel>();
        private List<string> _availableChannelNames = new List<string>();

        private RelayCommand<RoutedEventArgs> _handleOpenViewCommand;
        private RelayCommand _removeCommand;
        private EnumOutputDestination _outputDestination;
        /// <summary>
        /// Visibility fields without an initializer start as Visible, the enum's default, until the
        /// loading code or a subclass sets them.
        /// </summary>
        private Visibility _groupVisible;
        private string _outputTypeName;
        private bool _isChangeAllowed;
        private bool _changePortAllowed;
        private Visibility _removeVisibility;
        private Visibility _showOneChannel;
        private Visibility _showMultipleChannels;
        private Visibility _depthParametersOn;
        private string _talkerID;
        private Visibility _portConfigurationVisible;
        private Visibility _fileConfigurationVisible;
        /// <summary>
        /// These three sections start hidden, unlike the other visibility fields.
        /// </summary>
        private Visibility _echogramConfigurationVisibility = Visibility.Collapsed;
        private Visibility _ek500ConfigurationVisibility = Visibility.Collapsed;
        private Visibility _auditConfigurationVisibility = Visibility.Collapsed;
        private string _selectChannelText = Resources.SelectChannel;
         
        public BaseOutputFormControlViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "processed_data_output.html";
            Name = "BaseOutputFormControlViewModel";

            if (formService != null)
            {
                _group = formService.Group;
            }
            if (formService != null && formService.FrameViewModel != null)
            {
                // Gives the frame a fixed size that fits its content.
                formService.FrameViewModel.ResizeMode = ResizeMode.NoResize;
                formService.FrameViewModel.SizeToContent = SizeToContent.WidthAndHeight;
            }
            UseKeyboard = true;
        }
        
        public override void OnAcquireServices(object[] parameters)
        {
            // Must run first, so that the channel lookups below find AvailableChannels already
            // filled.
            InitializeChannels();
            // Defaults for an existing output; the branch that receives parameters overrides both.
            IsChangeAllowed = false;
            RemoveVisibility = Visibility.Visible;

            SounderOutputManager = ServiceProvider.GetService(typeof(IOutputManager)) as IOutputManager;
            _portListManager = new PortListManager(ServiceProvider);

            if (SounderOutputManager != null)
            {
                // The setter removes the entry that untranslates to "Lan Port 1", so the default
                // PortName is the first remaining port.
                AvailablePorts = _portListManager.GetAvailablePorts();
                if (AvailablePorts.Count > 0)
                {
                    PortName = AvailablePorts[0];
                }

                // A non-null array must hold at least two elements: [0] the configuration to edit
                // and [1] the output file path.
                if (parameters != null)
                {
                    TheBaseOutput = parameters[0] as BaseOutputConfiguration;
                    if (TheBaseOutput != null)
                    {
                        OutputTypeName = TheBaseOutput.OutputTypeName;
                        // Example: a configuration with an empty port takes the default first
                        // port. A configuration with a stored port replaces the default in
                        // PortName instead.
                        if (string.IsNullOrEmpty(TheBaseOutput.PortName))
                        {
                            TheBaseOutput.PortName = PortName;
                        }
                        else
                        {
                            PortName = TheBaseOutput.PortName;
                        }
                        // A new output starts with the first channel chosen as the single channel
                        // and no channels checked.
                        if (AvailableChannels.Count > 0)
                        {
                            SelectedChannel = AvailableChannels[0].Name;
                        }
                        else
                        {
                            SelectedChannel = string.Empty;
                        }

                        SelectedChannels.Clear();
                        // Reset because the PortName and SelectedChannel setters above marked
                        // changes while loading.
                        HasChanges = false;
                    }
                    
                    // second element in parameters list is OutputFilePath, null if not used
                    var filePath = parameters[1] as String;
                    if (filePath != null)
                    {
                        FilePath = filePath;
                    }
                    // Editing is enabled and the remove control hidden for an output being set up
                    // through parameters.
                    IsChangeAllowed = true;
                    RemoveVisibility = Visibility.Collapsed;
                }
                else
                {
                    // An existing output is looked up by this view model's Name, together with its
                    // collector configuration, which supplies FilePath.
                    TheBaseOutput = SounderOutputManager.GetBaseOutputConfiguration(Name);
                    var theCollectorOutput = SounderOutputManager.GetCollectorConfiguration(Name);
                    if (TheBaseOutput != null)
                    {
                        OutputDestination = TheBaseOutput.OutputDestination;
                        OutputTypeName = TheBaseOutput.OutputTypeName;
                        PortName = TheBaseOutput.PortName;

                        // The configuration stores a long name, which is mapped back to the short
                        // name. If several channels match, the last one wins; if none match,
                        // SelectedChannel keeps its previous value.
                        foreach (var channel in AvailableChannels.Where(channel => channel.LongName == TheBaseOutput.SelectedChannel))
                        {
                            SelectedChannel = channel.Name;
                        }

                        // Checks every channel whose long name appears in the stored list; stored
                        // names with no matching channel are ignored.
                        if (TheBaseOutput.SelectedChannels != null)
                            foreach (var selectedChannelFromManager in TheBaseOutput.SelectedChannels)
                            {
                                foreach (var channel in AvailableChannels)
                                {
                                    if (channel.LongName == selectedChannelFromManager)
                                    {
                                        channel.IsSelected = true;
                                    }
                                }
                            }

                        FilePath = theCollectorOutput.FilePath;
                    }
                    // Set after OutputDestination, because that setter turns ChangePortAllowed on
                    // for the Port destination.
                    IsChangeAllowed = false;
                    ChangePortAllowed = false;
                }
            }
            // Runs after all properties have been loaded.
            base.OnAcquireServices(parameters);
        }
        public override void OnReleaseServices()
        {
            base.OnReleaseServices();
        }

        public override bool OnAcceptChanges()
        {
            // Without a configuration there is nothing to write back.
            if (TheBaseOutput == null)
            {
                return base.OnAcceptChanges();
            }

            if (SelectedChannels != null)
            {
                var selectedChannelsEnglish = new List<string>();
                // With no available channels the old short names stay in SelectedChannels, while
                // the configuration still receives an empty long-name list.
                if (AvailableChannels.Count > 0)
                {
                    SelectedChannels.Clear();
                }
                // Example: channels (long "Alpha long", short "Alpha", checked) and (long "Beta
                // long", short "Beta", unchecked) give SelectedChannels ["Alpha"] and
                // configuration SelectedChannels ["Alpha long"].
                foreach (var channel in AvailableChannels)
                {
                    if (channel.IsSelected)
                    {
                        SelectedChannels.Add(channel.Name);
                        selectedChannelsEnglish.Add(channel.LongName);
                    }
                }
                // Converts the single short name back to its long name. If nothing matches, the
                // configuration keeps its old SelectedChannel, but ChannelShortName is still
                // overwritten.
                foreach (var channel in AvailableChannels.Where(channel => channel.Name == SelectedChannel))
                {
                    TheBaseOutput.SelectedChannel = channel.LongName;
                }
                TheBaseOutput.ChannelShortName = SelectedChannel;
                TheBaseOutput.SelectedChannels = selectedChannelsEnglish;
            }

            TheBaseOutput.OutputDestination = OutputDestination;
            // Fallback values, which hold only when there is no port list manager. After
            // OnAcquireServices has run, the block below replaces them.
            if (AvailablePorts.Count > 0)
            {
                TheBaseOutput.PortName = AvailablePorts[0];
                TheBaseOutput.OriginalPortName = AvailablePorts[0];
            }
            else
            {
                TheBaseOutput.PortName = string.Empty;
                TheBaseOutput.OriginalPortName = string.Empty;
            }
            if (_portListManager != null)
            {
                // PortName holds the form shown to the user. The configuration receives the
                // TranslateIO result as PortName and the UntranslateIO result as OriginalPortName.
                TheBaseOutput.PortName = _portListManager.TranslateIO(PortName);
                TheBaseOutput.OriginalPortName = _portListManager.UntranslateIO(PortName);
            }

            return base.OnAcceptChanges();
        }

        protected void InitializeChannels()
        {
            // Without the transceiver manager service, the channel lists keep whatever they
            // already contain.
            var transceiverManager = ServiceProvider.GetService(typeof(Lornevia.CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager)) as Lornevia.CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager;
            if (transceiverManager != null)
            {
                object regChannels;
                transceiverManager.EnumChannels(out regChannels);
                var regs = new ComEnumUnknown(regChannels);
                // The lists are replaced only when the COM enumeration succeeds; otherwise they
                // are left unchanged.
                if (regs.IsOK())
                {
                    // The current lists are emptied, then new lists are assigned through the
                    // setters so that bindings receive change notifications.
                    AvailableChannels.Clear();
                    AvailableChannelNames.Clear();
                    var channelShortNames = new List<string>();
                    var channels = new List<Channel>();
                    foreach (var channelObj in regs)
                    {
                        var channel = channelObj as Lornevia.CommonAndInterfaces.Interop.TransceiverManagement.IChannel;

                        // Enumerated objects that do not implement IChannel are skipped.
                        if (channel != null)
                        {
                            var shortName = channel.ChannelIdShort;
                            var channelViewModel = new Channel(channel.ChannelIdLong, shortName);
                            channels.Add(channelViewModel);
                            channelShortNames.Add(shortName);
                        }
                    }
                    AvailableChannels = channels;
                    AvailableChannelNames = channelShortNames;
                }
            }
        }

        #region --- Commands ---
        public RelayCommand<RoutedEventArgs> OpenViewCommand
        {
            get
            {
                // Created on first access; the same command is returned afterwards.
                return _handleOpenViewCommand ??
                       (_handleOpenViewCommand = new RelayCommand<RoutedEventArgs>(OnOpenViewClick));
            }
        }

        /// <summary>
        /// Opens a setup dialog for the port in PortName with editing disabled. It returns without
        /// showing anything when the manager or port list manager is missing or the port cannot be
        /// untranslated.
        /// </summary>
        private void OnOpenViewClick(RoutedEventArgs obj)
        {
            if (SounderOutputManager == null)
            {
                return;
            }
            // Translate port name
            if (_portListManager == null)
            {
                return;
            }
            var untranslatePortName = _portListManager.UntranslateIO(PortName);
            if (string.IsNullOrEmpty(untranslatePortName))
            {
                return;
            }
            // The untranslated name decides the dialog: a "Serial" prefix opens the serial form, a
            // "Lan" prefix opens the LAN form, and any other name shows nothing.
            if (untranslatePortName.StartsWith("Serial"))
            {
                var serialPortSetup = new SerialPortSetupForm();
                serialPortSetup.DisableEditing();
                // The serial form receives the untranslated name first and the displayed name
                // second.
                serialPortSetup.Initialize(ServiceProvider, null, new object[] { untranslatePortName, PortName });
                serialPortSetup.Show(ParentWindow, false);
            }
            else
            {
                if (!untranslatePortName.StartsWith("Lan"))
                {
                    return;
                }
                var lanPortSetup = new LanPortSetup();
                lanPortSetup.DisableEditing();
                lanPortSetup.Initialize(ServiceProvider, null, new object[] { untranslatePortName, true, true, null, PortName });
                lanPortSetup.Show(ParentWindow, false);
            }
        }
        public RelayCommand RemoveCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return _removeCommand ??
                       (_removeCommand =
                           new RelayCommand(param =>
                           {
                               RemoveOutput();
                           }));
            }
        }

        private void RemoveOutput()
        {
            // Removes the entry from the options dialog group and then from the output manager,
            // both keyed by this view model's Name.
            OptionsDialogManager.RemoveItemFromGroup(_group, Name);
            SounderOutputManager.RemoveOutput(Name);
        }
        #endregion

        /// <summary>
        /// Hook called by the OutputTypeName setter each time it is assigned, before the change
        /// notification; the base version does nothing.
        /// </summary>
        protected virtual void CheckOutputType(string outputTypeName)
        {
        }

        #region --- Properties ---

        public EnumOutputDestination OutputDestination
        {
            get { return _outputDestination; }
            set
            {
                _outputDestination = value;
                // Only the Port destination allows the port to be changed; every other destination
                // disables it.
                if (_outputDestination == EnumOutputDestination.Port)
                {
                    ChangePortAllowed = true;
                }
                else
                {
                    ChangePortAllowed = false;
                }
                OnPropertyChanged("OutputDestination");
                HasChanges = true;
            }
        }

        public Visibility GroupVisible
        {
            get { return _groupVisible; }
            set
            {
                _groupVisible = value;
                OnPropertyChanged("GroupVisible");
            }
        }

        public string OutputTypeName
        {
            get { return _outputTypeName; }
            set 
            { 
                // Unlike most setters here, this does not mark HasChanges.
                _outputTypeName = value;
                CheckOutputType(_outputTypeName);
                OnPropertyChanged("OutputTypeName");
            }
        }

        public string PortName
        {
            get { return _portName; }
            set
            {
                _portName = value;
                OnPropertyChanged("PortName");
                HasChanges = true;
            }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
            }

        }

        public bool IsChangeAllowed
        {
            get { return _isChangeAllowed; }
            set
            {
                _isChangeAllowed = value;
                OnPropertyChanged("IsChangeAllowed");
            }
        }

        public bool ChangePortAllowed
        {
            get { return _changePortAllowed; }
            set
            {
                _changePortAllowed = value;
                OnPropertyChanged("ChangePortAllowed");
            }
        }

        public Visibility RemoveVisibility
        {
            get { return _removeVisibility; }
            set
            {
                _removeVisibility = value;
                OnPropertyChanged("RemoveVisibility");
            }
        }

        public List<string> AvailablePorts
        {
            get { return _portList; }
            // Mutates the list that was passed in. The last port that untranslates to "Lan Port 1"
            // is recorded, and that string is removed once. If no port matches, Remove is called
            // with an empty string, which drops only an empty entry if one exists.
            set
            {
                _portList = value;
                var lanPortToBeRemoved = "";
                foreach (string port in _portList)
                {
                    if (_portListManager.UntranslateIO(port) == "Lan Port 1")
                    {
                        lanPortToBeRemoved = port;
                    }
                }
                _portList.Remove(lanPortToBeRemoved);
                
                OnPropertyChanged("AvailablePorts");
            }
        }

        public string SelectedChannel
        {
            get { return _selectedChannel.GetValue(); }
            // The setter marks HasChanges even during loading, which is why OnAcquireServices
            // resets the flag afterwards.
            set
            {
                _selectedChannel.SetValue(value);
                HasChanges = true;
                OnPropertyChanged("SelectedChannel");
            }
        }
        public List<string> SelectedChannels
        {
            get { return _selectedChannels; }
            set
            {
                _selectedChannels = value;
                OnPropertyChanged("SelectedChannels");
            }
        }
        public List<Channel> AvailableChannels
        {
            get{ return _availableChannels; }
            set
            {
                _availableChannels = value;
                OnPropertyChanged("AvailableChannels");
            }
        }
        public List<string> AvailableChannelNames
        {
            get { return _availableChannelNames; }
            set
            {
                _availableChannelNames = value;
                OnPropertyChanged("AvailableChannelNames");
            }
        }

        public Visibility ShowOneChannel
        {
            get { return _showOneChannel; }
            set
            {
                _showOneChannel = value;
                OnPropertyChanged("ShowOneChannel");
            }
        }

        public Visibility ShowMultipleChannels
        {
            get { return _showMultipleChannels; }
            set
            {
                _showMultipleChannels = value;
                OnPropertyChanged("ShowMultipleChannels");
            }
        }

        public Visibility DepthParametersOn
        {
            get { return _depthParametersOn; }
            set
            {
                _depthParametersOn = value;
                OnPropertyChanged("DepthParametersOn");
            }
        }

        /// <summary>
        /// Virtual, and its setter marks HasChanges; the depth form loads and saves it through
        /// DepthOutputConfiguration.
        /// </summary>
        public virtual string TalkerID
        {
            get { return _talkerID; }
            set
            {
                _talkerID = value;
                HasChanges = true;
                OnPropertyChanged("TalkerID");
            }
        }
        public Visibility PortConfigurationVisible
        {
            get { return _portConfigurationVisible; }
            set
            {
                _portConfigurationVisible = value;
                OnPropertyChanged("PortConfigurationVisible");
            }
        }

        public Visibility FileConfigurationVisible
        {
            get { return _fileConfigurationVisible; }
            set
            {
                _fileConfigurationVisible = value;
                OnPropertyChanged("FileConfigurationVisible");
            }
        }

        public Visibility EchogramConfigurationVisibility
        {
            get { return _echogramConfigurationVisibility; }
            set
            {
                _echogramConfigurationVisibility = value;
                OnPropertyChanged("EchogramConfigurationVisibility");
            }
        }

        public Visibility Ek500ConfigurationVisibility
        {
            get { return _ek500ConfigurationVisibility; }
            set
            {
                _ek500ConfigurationVisibility = value;
                OnPropertyChanged("Ek500ConfigurationVisibility");
            }
        }

        public Visibility AuditConfigurationVisibility
        {
            get { return _auditConfigurationVisibility; }
            set
            {
                _auditConfigurationVisibility = value;
                OnPropertyChanged("AuditConfigurationVisibility");
            }
        }

        public string SelectChannelText
        {
            get { return _selectChannelText; }
            set
            {
                _selectChannelText = value;
                OnPropertyChanged("SelectChannelText");
            }
        }
        /// <summary>
        /// Pairs the short name shown in the form (Name) with the long name stored in the
        /// configuration. It raises PropertyChanged so that bound views follow IsSelected.
        /// </summary>
        public class Channel : INotifyPropertyChanged
        {
            private string _shortName;
            private bool _isSelected;

            /// <summary>
            /// The constructor takes the long name first and the short name second.
            /// </summary>
            public Channel(string longName, string shortName)
            {
                Name = shortName;
                LongName = longName;
            }

            public string Name
            {
                get { return _shortName; }
                set
                {
                    _shortName = value; 
                    OnPropertyChanged("Name");
                }
            }

            /// <summary>
            /// Fixed at construction and raises no change notification.
            /// </summary>
            public string LongName { get; private set; }

            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
        #endregion

    }
}
