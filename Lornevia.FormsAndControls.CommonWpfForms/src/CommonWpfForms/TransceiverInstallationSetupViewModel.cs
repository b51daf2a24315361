/*
 * Drives a transceiver installation setup form. It browses for transceivers through the
 * transceiver manager and merges the installed and discovered units by Ethernet address. It links
 * their channels to the transducers registered with the own-ship manager and writes the result
 * back to the manager's configuration storage. Services are located in OnAcquireServices and
 * dropped in OnReleaseServices. While VerifyOptionState is rebuilding and saving, a release is
 * only recorded and is completed at the end of SaveConfiguration. Parameter proxies carry the
 * communication mode, IP addresses and the software version check flag. Their change events either
 * mark HasChanges for a local edit or re-raise the bound property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using RelayCommand = Lornevia.CommonAndInterfaces.ManagedInterfaces.RelayCommand;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// Registered as an option provider with the options manager on the first service acquisition
    /// and unregistered on release.
    /// </summary>
    public class TransceiverInstallationSetupViewModel : FormControlViewModel, IOptionProvider
    {
        private ITransceiverManager3 _transceiverManager;
        private ISounderOperationControl _sounderOperationControl;
        private IOptionsManager2 _optionManager;
        private IOwnShipManagerM _ownShipManager;
        private ISensorControl2 _sensorControl;
        /// <summary>
        /// Filled by BuildListOfTransducers and replaced on each call. While it is null,
        /// InstallTransducerIfMissing returns false and nothing is installed from chip info.
        /// </summary>
        private Dictionary<string, string> _transducerModelArticleNoDictionary;
        private readonly IFormService _formService;

        private bool _viewModelInitialized; // This is set to True the first time OnAcquireServices is called
        /// <summary>
        /// Set by VerifyOptionState before it rebuilds and saves. While it is true,
        /// OnReleaseServices only sets _pendingRelease and returns.
        /// </summary>
        private bool _suspendReleaseUntilSaveCompleted;
        /// <summary>
        /// Checked at the end of SaveConfiguration, which calls ReleaseServices to finish a release
        /// that was deferred.
        /// </summary>
        private bool _pendingRelease;

        private ILanguageManager _languageManager;

        /// <summary>
        /// The three string proxies are added to ParameterSet on the first InitializeParameters
        /// call only. Their values are later used for browsing and saving.
        /// </summary>
        private readonly StringParameterProxy _availableIPAddresses = new StringParameterProxy();
        private readonly StringParameterProxy _localIPAddress = new StringParameterProxy();
        private readonly StringParameterProxy _remoteIPAddress = new StringParameterProxy();

        /// <summary>
        /// Keeps the form service, which is handed to every Transceiver built and used for the
        /// parent window of the mux warning.
        /// </summary>
        public TransceiverInstallationSetupViewModel(IFormService formService)
            : base(formService)
        {
            _formService = formService;
            Initialize();
        }

        /// <summary>
        /// With this constructor _formService stays null and is passed to each Transceiver as null.
        /// </summary>
        public TransceiverInstallationSetupViewModel()
            : base((IFormService)null)
        {
            Initialize();
        }

        /// <summary>
        /// Locates services, binds parameters and browses for transceivers, then registers or
        /// re-verifies the option provider before the base class runs.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            // Services are located on the first acquisition and again after a release, which
            // leaves them null.
            if (!_viewModelInitialized || _transceiverManager == null)
            {
                // The as-casts give null when the located service lacks the newer interface, and
                // the null check above then repeats the lookup on the next acquisition.
                _transceiverManager = LocateService<ITransceiverManager>() as ITransceiverManager3;
                _sounderOperationControl = LocateService<ISounderOperationControl>();
                _optionManager = LocateService<IOptionsManager>() as IOptionsManager2;
                _ownShipManager = LocateService<IOwnShipManagerM>();
                _sensorControl = LocateService<ISensorControl2>();
                _languageManager = LocateService<ILanguageManager>();
            }

            // Runs on every acquisition. Only the first call registers the proxies, but every call
            // browses using the manager's stored mode and addresses.
            InitializeParameters();

            // Registration happens once. Later acquisitions instead call VerifyOptionState, which
            // rebuilds the lists and saves.
            if (!_viewModelInitialized)
            {
                _optionManager?.RegisterOptionProvider(this); // Verify this option provider the first time the view model is created
            }
            else
            {
                VerifyOptionState();  // Already registered as option provider, so only need to verify
            }

            base.OnAcquireServices(parameters);

            // Set only after the base call, so InitializeParameters and the branch above both saw
            // the first-time state during this call.
            _viewModelInitialized = true;
        }

        public override void OnReleaseServices()
        {
            // A save started by VerifyOptionState may still be queued on the dispatcher. Dropping
            // services now would leave it without a manager, so the release is postponed.
            if (_suspendReleaseUntilSaveCompleted)
            {
                _pendingRelease = true;
                return;
            }

            _sounderOperationControl = null;
            _optionManager?.UnRegisterOptionProvider(this);
            _optionManager = null;
            _transceiverManager = null;
            _sensorControl = null;
            _languageManager = null;
            _ownShipManager = null;
            OptionsDialogManager = null;
            // The lists are emptied so that the next acquisition rebuilds them from the newly
            // located services.
            _transceiverList.Clear();
            TransducerList.Clear();
            _transducerModelArticleNoDictionary?.Clear();
            _transducersAutomaticallyInstalled.Clear();

            base.OnReleaseServices();
            _pendingRelease = false;
        }

        /// <summary>
        /// Handler for when the parent OK button is pressed.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            // With nothing changed the base handler is skipped and false is returned.
            if (!HasChanges)
            {
                return false;
            }

            // Cleared before the question is shown, so answering No also discards the pending
            // change flag.
            HasChanges = false;

            IMessageBoxForm messageBox = new MessageBoxForm();
            var res = messageBox.Show(ParentWindow, Resources.TransceiverInstallationChange, Resources.TransceiverInstallationConfirmation, MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (res == MessageBoxResult.Yes)
            {
                // If the sounder control does not expose a parameter provider, the base handler
                // runs without any save.
                var parameterDN = _sounderOperationControl as IParameterProviderDN;
                if (parameterDN == null)
                {
                    return base.OnAcceptChanges();
                }

                int ekError;
                parameterDN.GetParameter_r(EKText.MainOperationString, out var temp, out ekError);
                var ms = (string)temp;
                // A sounder running in normal operation is switched to inactive before the
                // configuration is written and communication is reinitialised.
                if (ms == SounderOperation.NormalString)
                {
                    parameterDN.SetParameter_r(EKText.MainOperationString, SounderOperation.InactiveString, out ekError);
                }

                SaveConfiguration();
                MsgLog.LogDebugMessage("Transceiver Installation changed");

                // The list is rebuilt after the save so that it reflects what the manager now
                // reports as installed.
                UpdateTransceiverList();

                // Runs after the rebuild because LAN sensor ports are created or deleted from the
                // current transceivers and their channel transducers.
                CreateOrDeleteTransceiverSensorPort();
            }

            return base.OnAcceptChanges();
        }

        public override void OnActivationChanged(bool isActivated)
        {
            // Deactivation does nothing. Activation refreshes both lists.
            if (!isActivated)
            {
                return;
            }

            // Transducers come first because UpdateTransceiverList passes TransducerList and the
            // article number dictionary to each Transceiver it constructs.
            BuildListOfTransducers();
            UpdateTransceiverList();
        }

        private void broadcast_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A Self change is an edit made through this form and only marks HasChanges. Any other
            // change re-raises the bound property so that the view shows the new value.
            if (args.changeType == ChangeType.Self)
            {
                HasChanges = true;
            }
            else
            {
                OnPropertyChanged("CommunicationMode");
            }
        }

        private void localIPAddress_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Self)
            {
                HasChanges = true;
            }
            else
            {
                OnPropertyChanged("LocalIPAddress");
            }

            // The address is checked against the network interfaces on every change, whatever its
            // source.
            InstallationUtilities.CheckIPv4NetworkInterface(args.parameterValue.ToString());

            // HasChanges may also be true from earlier edits. Whenever it is set, transceivers are
            // re-browsed with all three current proxy values and the list is rebuilt.
            if(HasChanges)
            {
                _transceiverManager.BrowseAvailableTransceivers(_localIPAddress.GetValue(), _remoteIPAddress.GetValue(), _broadcast.GetValue());
                UpdateTransceiverList();
            }
        }

        private void remoteIPAddress_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Self)
            {
                HasChanges = true;
            }
            else
            {
                OnPropertyChanged("RemoteIPAddress");
            }
        }

        private void availableIPs_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The value is a comma-separated list. Empty pieces are skipped, so "a,,b," adds only
            // "a" and "b".
            var ips = args.parameterValue.ToString().Split(',');

            foreach (var ip in ips)
            {
                if (ip.Length != 0)
                {
                    _localIPAddresses.Add(ip);
                }
            }

            // The addresses are added before this check, so both a local edit and an external
            // change update the collection.
            if (args.changeType == ChangeType.Self)
            {
                HasChanges = true;
                return;
            }
            OnPropertyChanged("LocalIPAddresses");
        }

        private void CheckTransceiverSoftwareVersion_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Self)
            {
                HasChanges = true;
            }
            else
            {
                OnPropertyChanged("CheckTransceiverSoftwareVersionActive");
            }
        }

        private void transceiver_OnInstallationChanged(object sender, EventArgs e)
        {
            HasChanges = true;
        }

        /// <summary>
        /// A changed channel selection alters which transducers count as connected, so the
        /// connection flags are recomputed.
        /// </summary>
        private void transceiver_OnTransducerSelectionChanged(object sender, EventArgs e)
        {
            UpdateConnectedTransducers();
        }

        /// <summary>
        /// Bound to the view. Its order can be edited with the move commands, and each move sets
        /// HasChanges.
        /// </summary>
        private readonly ObservableCollection<Transceiver> _transceiverList = new ObservableCollection<Transceiver>();

        /// <summary>
        /// One list instance is shared by reference with every Transceiver and channel.
        /// BuildListOfTransducers clears and refills it in place, so those holders see the new
        /// contents.
        /// </summary>
        internal List<TransducerDescription> TransducerList = new List<TransducerDescription>();
        /// <summary>
        /// Custom names of transducers that InstallTransducerIfMissing added from chip data.
        /// BuildListOfTransducers uses them to flag the rebuilt descriptions, and they are cleared
        /// on release.
        /// </summary>
        private readonly List<string> _transducersAutomaticallyInstalled = new List<string>();

        public ObservableCollection<Transceiver> TransceiverList { get { return _transceiverList; } }

        /// <summary>
        /// Setting the selection also recomputes whether the up and down buttons are enabled.
        /// </summary>
        public Transceiver SelectedTransceiver
        {
            get { return _selectedTransceiver; }
            set
            {
                _selectedTransceiver = value;
                OnPropertyChanged("SelectedTransceiver");
                SetButtonUpDownEnable();
            }
        }

        /// <summary>
        /// The move commands locate the selection with IndexOf on SelectedTransceiver and do not
        /// read this index.
        /// </summary>
        public int SelectedTransceiverIndex
        {
            set {
                _selectedTransceiverIndex = value;
                OnPropertyChanged("SelectedTransceiverIndex");
                SetButtonUpDownEnable();
            }
            get { return _selectedTransceiverIndex; }
        }

        private List<string> _communicationModes = new List<string>();

        private readonly IntParameterProxy _broadcast = new IntParameterProxy();
        private readonly BoolParameterProxy _checkTransceiverSoftwareVersion = new BoolParameterProxy();
        private Transceiver _selectedTransceiver;
        private int _selectedTransceiverIndex;
        private Visibility _advancedBrowsingVisiblity;
        private readonly ObservableCollection<string> _localIPAddresses = new ObservableCollection<string>();
        private bool _buttonUpEnabled;
        private bool _buttonDownEnabled;
        private RelayCommand<RoutedEventArgs> _handleBrowseClick;
        private RelayCommand<RoutedEventArgs> _handleMoveTransceiverUpCommand;
        private RelayCommand<RoutedEventArgs> _handleMoveTransceiverDownCommand;
        private RelayCommand _editIpAddressCommand;
        private RelayCommand _downloadTransceiverSoftwareCommand;

        public List<string> CommunicationModes
        {
            get { return _communicationModes; }
            set
            {
                _communicationModes = value;
                OnPropertyChanged("CommunicationModes");
            }
        }

        /// <summary>
        /// Backed by the broadcast proxy. The value is passed as the mode argument of
        /// BrowseAvailableTransceivers.
        /// </summary>
        public int CommunicationMode
        {
            get { return _broadcast.GetValue(); }
            set
            {
                _broadcast.SetValue(value);
                OnPropertyChanged("CommunicationMode");
            }
        }

        public bool CheckTransceiverSoftwareVersionActive
        {
            get { return _checkTransceiverSoftwareVersion.GetValue(); }
            set
            {
                _checkTransceiverSoftwareVersion.SetValue(value);
                OnPropertyChanged("CheckTransceiverSoftwareVersionActive");
            }
        }

        public ObservableCollection<string> LocalIPAddresses
        {
            get { return _localIPAddresses; }
        }

        public string LocalIPAddress
        {
            get { return _localIPAddress.GetValue(); }
            set
            {
                _localIPAddress.SetValue(value);
                OnPropertyChanged("LocalIPAddress");
            }
        }

        public string RemoteIPAddress
        {
            get
            {
                return _remoteIPAddress.GetValue();
            }
            set
            {
                _remoteIPAddress.SetValue(value);
                OnPropertyChanged("RemoteIPAddress");
            }
        }

        public Visibility AdvancedBrowsingVisiblity
        {
            get { return _advancedBrowsingVisiblity; }
            set
            {
                _advancedBrowsingVisiblity = value;
                OnPropertyChanged("AdvancedBrowsingVisiblity");
            }
        }

        public bool ButtonUpEnabled
        {
            get { return _buttonUpEnabled; }
            set
            {
                _buttonUpEnabled = value;
                OnPropertyChanged("ButtonUpEnabled");
            }
        }

        public bool ButtonDownEnabled
        {
            get { return _buttonDownEnabled; }
            set
            {
                _buttonDownEnabled = value;
                OnPropertyChanged("ButtonDownEnabled");
            }
        }

        /// <summary>
        /// A NaN width lets WPF size the element automatically, while 0 hides it. The width is 0
        /// when no options manager is present or the Multiplexer option is off.
        /// </summary>
        public double MuxFeatureWidth
        {
            get
            {
                var optMgr = _optionManager;
                if (optMgr == null)
                {
                    return 0;
                }

                return optMgr.RequestOptionState("Multiplexer") ? double.NaN : 0;
            }
        }

        public RelayCommand<RoutedEventArgs> ButtonBrowseClickCommand
        {
            // The command is created on first access and then reused.
            get{ return _handleBrowseClick ?? (_handleBrowseClick = new RelayCommand<RoutedEventArgs>(ButtonBrowseClick));}
        }

        /// <summary>
        /// Browses with the proxy values, which may hold unsaved edits. InitializeParameters
        /// instead reads the values stored in the manager.
        /// </summary>
        public void ButtonBrowseClick(RoutedEventArgs obj)
        {
            _transceiverManager.BrowseAvailableTransceivers(_localIPAddress.GetValue(), _remoteIPAddress.GetValue(), _broadcast.GetValue());
            UpdateTransceiverList();
        }

        public RelayCommand<RoutedEventArgs> MoveTransceiverUpCommand
        {
            get { return _handleMoveTransceiverUpCommand ?? (_handleMoveTransceiverUpCommand = new RelayCommand<RoutedEventArgs>(MoveTransceiverUp)); }
        }

        /// <summary>
        /// Does nothing when no transceiver is selected, when the selection is already first, or
        /// when it is not in the list, since IndexOf then gives -1.
        /// </summary>
        internal void MoveTransceiverUp(RoutedEventArgs obj)
        {
            var selTransceiver = _selectedTransceiver;
            if (selTransceiver == null)
            {
                return;
            }
            var index = _transceiverList.IndexOf(selTransceiver);
            if (index <= 0)
            {
                return;
            }
            _transceiverList.Move(index, index - 1);

            // Re-raised after Move so that the view keeps the same item selected at its new
            // position.
            OnPropertyChanged("SelectedTransceiver");
            HasChanges = true;
            SetButtonUpDownEnable();
        }

        public RelayCommand<RoutedEventArgs> MoveTransceiverDownCommand
        {
            get { return _handleMoveTransceiverDownCommand ?? (_handleMoveTransceiverDownCommand = new RelayCommand<RoutedEventArgs>(MoveTransceiverDown)); }
        }

        /// <summary>
        /// Moves the selected transceiver one place toward the end and marks HasChanges.
        /// </summary>
        internal void MoveTransceiverDown(RoutedEventArgs obj)
        {
            var selTransceiver = _selectedTransceiver;
            if (selTransceiver == null)
            {
                return;
            }

            var index = _transceiverList.IndexOf(selTransceiver);
            // A selection that is not in the list is treated as index 0, so the first item is the
            // one moved down.
            if (index < 0 && _transceiverList.Count > 0)
            {
                index = 0;
            }

            // With 3 items, index 2 is already last (2 >= 2), so nothing moves.
            if (index >= _transceiverList.Count - 1)
            {
                return;
            }
            _transceiverList.Move(index, index + 1);

            OnPropertyChanged("SelectedTransceiver");
            HasChanges = true;
            SetButtonUpDownEnable();
        }

        public RelayCommand EditIPAddressCommand
        {
            get
            {
                return _editIpAddressCommand ?? (_editIpAddressCommand = new RelayCommand(param => EditIPAddress()));
            }
        }

        /// <summary>
        /// Opens an IP input form prefilled with the selected transceiver's address and writes the
        /// result back only if the user confirms with OK.
        /// </summary>
        private void EditIPAddress()
        {
            var transceiver = _selectedTransceiver;
            if (transceiver == null)
            {
                return;
            }
            IInputIPAddressForm inputForm = Instantiator.CreateInputIPAddressForm();
            inputForm.InputLabel = "";
            inputForm.InputString = transceiver.IPAddress;
            var isOK = inputForm.Show(ParentWindow, false);
            if(isOK)
            {
                transceiver.IPAddress = inputForm.InputString;
            }
        }

        public RelayCommand DownloadTransceiverSoftwareCommand
        {
            get
            {
                if (_downloadTransceiverSoftwareCommand == null)
                {
                    _downloadTransceiverSoftwareCommand = new RelayCommand(param => DownloadTransceiverSoftware());
                }
                return _downloadTransceiverSoftwareCommand;
            }
        }

        private void DownloadTransceiverSoftware()
        {
            // The downloader receives the manager and this view model and acts on the current
            // selection.
            var softwareDownloader = new SoftwareDownloader(_transceiverManager, this);
            softwareDownloader.DownloadTransceiverSoftware(_selectedTransceiver);
        }

        /// <summary>
        /// Rebuilds TransceiverList from scratch in several steps. It builds the installed units,
        /// then the discovered units, merges discovered data into matching installed units and
        /// appends the discovered units that have no match. It then hooks change events and sets a
        /// default selection.
        /// </summary>
        public void UpdateTransceiverList()
        {
            // The manager rebuilds its installed list before it is enumerated, so the enumeration
            // reflects the manager's current state.
            _transceiverManager.BuildListOfInstalledTransceivers();
            object transceivers;
            _transceiverManager.EnumInstalledTransceivers(out transceivers);

            // Every call builds new Transceiver objects. Event handlers are attached below only to
            // these new instances.
            _transceiverList.Clear();
            foreach (var transceiverInfo in new ComEnumUnknown(transceivers))
            {
                var transceiver = new Transceiver(transceiverInfo as ITransceiverAvailable, _transceiverManager, _optionManager, TransducerList, _transducerModelArticleNoDictionary, _formService);
                _transceiverList.Add(transceiver);
            }
            SetButtonUpDownEnable();

            // The same out variable is reused for the enumeration of discovered transceivers.
            _transceiverManager.EnumAvailableTransceivers(out transceivers);
            var availableTransceivers = new ObservableCollection<Transceiver>();
            foreach (var transceiverInfo in new ComEnumUnknown(transceivers))
            {
                // Items that do not implement ITransceiverAvailable are skipped here.
                var available = transceiverInfo as ITransceiverAvailable;
                if (available != null)
                {
                    var articleNoString = available.TransducerArticleNumber;                                                   // Article no. in transceiver chip
                    var transducerChipSerNoString = available.TransducerSerialNumber;                                          // Serial no. in transceiver chip
                    // When a transducer is installed from the chip's article and serial numbers,
                    // the transducer list is rebuilt first so that the Transceiver built next can
                    // see it.
                    if (InstallTransducerIfMissing(_transducerModelArticleNoDictionary, transducerChipSerNoString, articleNoString))
                    {
                        BuildListOfTransducers();
                    }
                    var transceiver = new Transceiver(transceiverInfo as ITransceiverAvailable, _transceiverManager, _optionManager, TransducerList, _transducerModelArticleNoDictionary, _formService);
                    availableTransceivers.Add(transceiver);
                }
            }

            // For every installed unit, each discovered unit with the same Ethernet address is
            // merged into it.
            foreach (var transceiver in _transceiverList)
            {
                foreach (var availTransceiver in availableTransceivers)
                {
                    if (DuplicateTransceiver(transceiver, availTransceiver))
                    {
                        transceiver.Merge(availTransceiver);
                    }
                }
            }

            // Discovered units with no installed match are appended, so they appear after all
            // installed units.
            foreach (var availTransceiver in availableTransceivers)
            {
                if (!ListContainsTransceiver(_transceiverList, availTransceiver))
                {
                    _transceiverList.Add(availTransceiver);
                }
            }

            foreach (var transceiver in _transceiverList)
            {
                transceiver.OnInstallationChanged += transceiver_OnInstallationChanged;
                transceiver.OnTransducerSelectionChanged += transceiver_OnTransducerSelectionChanged;
                foreach (var channel in transceiver.ChannelList)
                {
                    // A pending install change on any channel sets HasChanges once, and the flag
                    // is cleared so that the next rebuild does not count it again.
                    if (channel.IsInstallChangePending)
                    {
                        HasChanges = true;
                        channel.IsInstallChangePending = false;
                    }
                }
            }

            // The first transceiver is selected only when the list is non-empty and nothing is
            // selected yet.
            if (TransceiverList.Any() && SelectedTransceiver == null)
            {
                SelectedTransceiver = TransceiverList[0];
                SelectedTransceiverIndex = 0;
            }
            UpdateConnectedTransducers();
        }

        /// <summary>
        /// Returns true only when a new transducer was added to the own-ship manager. It returns
        /// false for an empty serial number, an empty article number, a missing dictionary or a
        /// missing own-ship manager.
        /// </summary>
        private bool InstallTransducerIfMissing(Dictionary<string, string> transducerModelArticleNoDictionary,
                                                string transducerChipSerNoString, string transducerChipArticleNo)
        {
            if (string.IsNullOrEmpty(transducerChipSerNoString))
            {
                return false;
            }
            if (string.IsNullOrEmpty(transducerChipArticleNo))
            {
                return false;
            }
            if (transducerModelArticleNoDictionary == null)
            {
                return false;
            }

            int serialNumber;
            try
            {
                // A non-numeric or out-of-range serial number makes Convert.ToInt32 throw. The
                // number then becomes -1, which blocks installation below.
                serialNumber = Convert.ToInt32(transducerChipSerNoString);
            }
            catch (Exception)
            {
                serialNumber = -1;
                MsgLog.LogDebugMessage("Transceiver Installation detected transducer with invalid serial no.: " + transducerChipSerNoString);
            }
            var customName = InstallationUtilities.FindTransducerCustomName(TransducerList, transducerChipArticleNo, serialNumber, out var automaticallyInstalledFromChipInfo);

            var transducerModel = InstallationUtilities.GetTransducerModelFromArticleNo(transducerModelArticleNoDictionary,
                                                                                       transducerChipArticleNo);
            // When the lookup returns the article number unchanged, it is treated as having found
            // no model, and only a debug message is logged.
            if (transducerModel == transducerChipArticleNo)
            {
                MsgLog.LogDebugMessage("Transceiver Installation detected tranducer article number (" +
                                       transducerChipArticleNo + ") not found in TrList.");
            }
            var installationChanged = false;
            // A transducer is added only when no custom name exists yet, the model is known and
            // the serial number is at least 0. For example, serial "123" with a known article
            // number is installed under a generated custom name.
            if (string.IsNullOrEmpty(customName) && transducerModel != transducerChipArticleNo && serialNumber >=0)
            {
                var td = new Transducer
                         {
                             SerialNumber = serialNumber,
                             Name = transducerModel,
                             CustomName = InstallationUtilities.MakeCustomName(transducerModel, serialNumber, LanguageManager)
                         };
                if (_ownShipManager != null)
                {
                    _ownShipManager.AddTransducer(td, true);
                    installationChanged = true;
                    _transducersAutomaticallyInstalled.Add(td.CustomName);

                    // An entry for the new transducer is put at the beginning of the
                    // Transducer_Generic group unless an item with that custom name is already
                    // there.
                    if (OptionsDialogManager != null)
                    {
                        if (!OptionsDialogManager.HasGroupItem("Transducer_Generic", td.CustomName))
                        {
                            var newNode = MakeUserControlXmlNode(td.CustomName, "CommonWpfForms.dll", "Lornevia.FormsAndControls.CommonWpfForms.TransducerFormControl", "Lornevia.FormsAndControls.CommonWpfForms.TransducerFormControlRemoveViewModel");
                            OptionsDialogManager.AddItemToGroup("Transducer_Generic", newNode, AddPosition.Beginning);
                        }
                    }
                }
            }
            return installationChanged;
        }

        private void Initialize()
        {
            Name = nameof(TransceiverInstallationSetupViewModel);

            HelpId = "transceiver_installation.html";

            // Point-to-point is added first and broadcast second.
            CommunicationModes.Add(Resources.CommunicationModePointToPoint);
            CommunicationModes.Add(Resources.CommunicationModeBroadcast);
        }
        /// <summary>
        /// Rebuilds TransducerList in place. Each installed transducer is matched by Name against
        /// the full catalog, given the catalog's default values and then given any calibration
        /// entries from the calibration file.
        /// </summary>
        private void BuildListOfTransducers()
        {
            TransducerList.Clear();
            List<TransducerDescription> completeTransducerList = InstallationUtilities.GetListOfTransducers(true);
            _transducerModelArticleNoDictionary = InstallationUtilities.GetTransducerModelArticleNoDictionary();

            List<TransducerDescription> installedTransducers = GetInstalledTransducers();
            
            foreach (var tdInstalled in installedTransducers)
            {
                // Installed transducers with no catalog entry of the same Name are logged and left
                // out of the list.
                var tdListed = completeTransducerList.Find(td => td.Name == tdInstalled.Name);
                
                if (tdListed != null)
                {
                    var td = new TransducerDescription(tdInstalled);
                    td.SetDefaultValues(tdListed);
                    // Transducers added automatically during this session are flagged again,
                    // because each rebuild creates new descriptions.
                    if (_transducersAutomaticallyInstalled.Contains(td.CustomName))
                    {
                        td.IsAutomaticallyInstalledFromChipInfo = true;
                    }
                    TransducerList.Add(td);
                }
                else
                {
                    MsgLog.LogMaintenanceMessage($"Installed transducer {tdInstalled.Name} not found in list of available transducers");

                }

            }
            var calibrationFileWithPath = ApplicationProperties.ApplicationDataRootPath + @"\ConfigSettings\TrList_calibration.xml";
            var calibrationListFromFile = InstallationUtilities.GetListOfTransducersFromFile(calibrationFileWithPath, "TransducerData", false);
            foreach (var td in TransducerList)
            {
                // Calibration entries are matched on both Name and SerialNumber, and every match
                // is added.
                var calibrationTds = calibrationListFromFile.FindAll(tdc => tdc.Name == td.Name && tdc.SerialNumber == td.SerialNumber);
                foreach (var calibrationTd in calibrationTds)
                {
                    td.AddCalibration(calibrationTd);
                }
            }
        }

        /// <summary>
        /// Returns an empty list when no own-ship manager is available. Only transducers that
        /// implement ITransducer2 are included.
        /// </summary>
        private List<TransducerDescription> GetInstalledTransducers()
        {
            var installedContainer = new List<TransducerDescription>();

            if (_ownShipManager == null)
            {
                return installedContainer;
            }
            foreach (var transducer in _ownShipManager.Transducers.OfType<ITransducer2>())
            {
                var td = new TransducerDescription()
                {
                    Name = transducer.Name,
                    CustomName = transducer.CustomName,
                    SerialNumber = transducer.SerialNumber
                };
                installedContainer.Add(td);
            }
            return installedContainer;
        }

        private void InitializeParameters()
        {
            var remoteCommandDispatcherId = EKText.RemoteCommandDispatcherString;
            var transceiverMgrId = EKText.TransceiverMgrString;

            // Proxies are bound and their events hooked only once, so that repeated acquisitions
            // do not add duplicate handlers or parameters.
            if (!_viewModelInitialized)
            {
                // Each proxy id is the manager's id, a slash and the parameter name. The available
                // addresses are the exception and use the remote command dispatcher's id.
                ParameterSet.Add(_broadcast.Initialize(transceiverMgrId + "/" + EKText.CommunicationModeString));
                _broadcast.ValueChangeEvent += broadcast_ValueChangeEvent;

                ParameterSet.Add(_availableIPAddresses.Initialize(remoteCommandDispatcherId + "/" + EKText.AvailableIPAddressesString));
                _availableIPAddresses.ValueChangeEvent += availableIPs_ValueChangeEvent;

                ParameterSet.Add(_localIPAddress.Initialize(transceiverMgrId + "/" + EKText.LocalIPAddressString));
                _localIPAddress.ValueChangeEvent += localIPAddress_ValueChangeEvent;

                ParameterSet.Add(_remoteIPAddress.Initialize(transceiverMgrId + "/" + EKText.RemoteIPAddressString));
                _remoteIPAddress.ValueChangeEvent += remoteIPAddress_ValueChangeEvent;

                ParameterSet.Add(_checkTransceiverSoftwareVersion.Initialize(transceiverMgrId + "/" + EKText.CheckTransceiverSoftwareVersionString));
                _checkTransceiverSoftwareVersion.ValueChangeEvent += CheckTransceiverSoftwareVersion_ValueChangeEvent;
            }

            // Without a parameter provider on the manager, no initial browse is made.
            var parameterDN = _transceiverManager as IParameterProviderDN;
            if (parameterDN == null)
            {
                return;
            }

            int ekError;
            parameterDN.GetParameter_r(EKText.CommunicationModeString, out var temp, out ekError);
            // The communication mode is unboxed as int and the two addresses are cast to string
            // from the returned objects.
            var com = (int)temp;

            parameterDN.GetParameter_r(EKText.LocalIPAddressString, out temp, out ekError);
            var local = (string)temp;

            parameterDN.GetParameter_r(EKText.RemoteIPAddressString, out temp, out ekError);
            var remoteIP = (string)temp;

            _transceiverManager.BrowseAvailableTransceivers(local, remoteIP, com);
        }

        /// <summary>
        /// Recomputes whether the up and down buttons are enabled. For example, with 3 items the
        /// first disables up, the last disables down and the middle enables both. With no
        /// selection, or one item or fewer, both are disabled.
        /// </summary>
        private void SetButtonUpDownEnable()
        {
            var up = true;
            var down = true;
            if (_selectedTransceiver == null)
            {
                down = false;
                up = false;
            }
            else if(_transceiverList.Count <= 1)
            {
                up = false;
                down = false;
            }
            else
            {
                var list = _transceiverList.ToList();
                // The index is taken from a copy of the list. A selection that is not in the list
                // gives -1 and falls into the index <= 0 case below.
                var index = list.LastIndexOf(_selectedTransceiver);
                if(index >= _transceiverList.Count - 1)
                    down = false;
                // This case is checked last and forces down on, so the first of several items can
                // always move down.
                if (index <= 0)
                {
                    down = true;
                    up = false;
                }
            }
            ButtonDownEnabled = down;
            ButtonUpEnabled = up;
        }

        /// <summary>
        /// Writes the local address, requests reinitialisation of communication and then saves the
        /// installed transceivers through the manager's configuration storage.
        /// </summary>
        internal void SaveConfiguration()
        {
            try
            {
                var parameterDN = _transceiverManager as IParameterProviderDN;
                if (parameterDN == null)
                {
                    return;
                }

                int ekError;
                parameterDN.SetParameter_r(EKText.LocalIPAddressString, _localIPAddress.GetValue(), out ekError);
                parameterDN.SetParameter_r(EKText.ReinitializeCommunicationString, 1, out ekError);

                object transceivers;
                var storage = _transceiverManager as IConfigurationStorage;
                if (storage == null)
                {
                    MsgLog.LogWarningMessage("No Transceiver Manager Configuration Storage");
                    return;
                }
                storage.InstalledTransceivers(out transceivers);
                var hierarchicalParameterStg = transceivers as IHierarchicalParameterStg3;
                if (hierarchicalParameterStg != null)
                {
                    // The configuration is saved only when every activated mux channel that can
                    // take a transducer has one. Otherwise the operator is warned and nothing is
                    // saved.
                    if (AllMuxChannelsConnectedToTransducers(_transceiverList))
                    {
                        DataStorage.SaveConfiguration(hierarchicalParameterStg, TransducerList, _transceiverList, _languageManager);
                    }
                    else
                    {
                        TellOperatorToInstallTransducer();
                    }
                }
                // Reached only after the storage cast succeeds. The early returns and the catch
                // leave the suspension flag as it was.
                _suspendReleaseUntilSaveCompleted = false;
                if (_pendingRelease)
                {
                    ReleaseServices();
                }

            }
            catch (Exception ex)
            {
                MsgLog.LogExMessage("Exception in SaveConfiguration", ex, MessageType.Maintenance, true);
            }
        }

        private void TellOperatorToInstallTransducer()
        {
            // Without a parent window from the form service the warning is not shown.
            var window = _formService.ParentWindow;
            if (window == null)
            {
                return;
            }
            IMessageBoxForm box = new MessageBoxForm();
            box.Show(window, Resources.InstallMuxTransducerMsgBoxLine, Resources.InstallTransducerMsgBoxTitle,
                     MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Returns true for an empty list. Only transceivers that support mux and have it activated
        /// are checked, and the first channel that can connect but has no transducer selected makes
        /// the result false.
        /// </summary>
        private bool AllMuxChannelsConnectedToTransducers(ObservableCollection<Transceiver> transceiverList)
        {
            // This installation is OK until proven wrong
            var muxChannelsConnected = true;

            foreach (var transceiver in transceiverList)
            {
                if (transceiver.TransceiverSupportMux && transceiver.TransceiverMuxActivated)
                {
                    foreach (var channel in transceiver.ChannelListForConfiguration)
                    {
                        if (!channel.TransducerSelected && channel.CanConnect2Transducer)
                        {
                            // Not connected
                            muxChannelsConnected = false;
                            break;
                        }
                    }
                    if (!muxChannelsConnected)
                    {
                        break;
                    }
                }
            }
            return muxChannelsConnected;
        }

        private bool ListContainsTransceiver(ObservableCollection<Transceiver> list, Transceiver transceiver)
        {
            var sameTransceiverFound = false;
            foreach (var currentItem in list)
            {
                if (DuplicateTransceiver(currentItem, transceiver))
                {
                    sameTransceiverFound = true;
                    break;
                }
            }
            return sameTransceiverFound;
        }

        private bool DuplicateTransceiver(Transceiver tr1, Transceiver tr2)
        {
            // Two transceivers count as the same unit when their Ethernet addresses compare equal.
            if (tr1.EthernetAddress == tr2.EthernetAddress)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each transceiver of the TIB type, makes sure a LAN sensor port whose display name is
        /// the transceiver's identity exists exactly when at least one of its channels has a
        /// transducer.
        /// </summary>
        internal void CreateOrDeleteTransceiverSensorPort()
        {
            foreach (var transceiver in _transceiverList)
            {
                if (transceiver.Type != EKText.TIBString)
                {
                    continue;
                }

                var identity = transceiver.Identity;
                var portNmeaName = "";

                // Ports are enumerated again for every transceiver, so a port created for one
                // transceiver is seen when the next is handled.
                var lanPorts = _sensorControl.EnumLanPorts();
                // Only entries that exist in the array and are counted as valid are scanned.
                var nPorts = Math.Min(lanPorts.Ports.Length, lanPorts.ValidPorts);

                int i;
                var portExists = false;
                var newPortNumber = 0;

                for (i = 0; i < nPorts; i++)
                {
                    var portName = lanPorts.Ports[i].PortName;

                    // Keeps the text from the last space onward, so "Lan Port 12" gives " 12".
                    // int.Parse accepts the leading space, but a name whose last word is not a
                    // number makes it throw.
                    var portNumberText = portName.Remove(0, portName.LastIndexOf(' '));
                    portNumberText.Trim();
                    var portNumber = int.Parse(portNumberText);
                    if (portNumber > newPortNumber)
                    {
                        newPortNumber = portNumber;
                    }
                    if (identity == lanPorts.Ports[i].DisplayName)
                    {
                        portExists = true;
                        portNmeaName = portName;
                    }
                }

                // newPortNumber becomes one more than the highest port number seen, so with ports
                // numbered 1, 2 and 5 the next name is "Lan Port 6". With no ports it is "Lan Port 1".
                newPortNumber += 1;

                // Connected to transducer ??
                var connectedToTransducers = false;
                foreach (Channel channel in transceiver.ChannelList)
                {
                    // A channel counts as connected when its transducer is anything other than the
                    // None text.
                    if (channel.Transducer != Lornevia.CommonAndInterfaces.Interop.ParameterText.General.NoneString)
                    {
                        connectedToTransducers = true;
                        break;
                    }
                }
                // An unconnected transceiver has its matching port deleted if one exists. A
                // connected transceiver gets a port created only when none exists.
                if (connectedToTransducers == false)
                {
                    if (portExists)
                    {
                        _sensorControl.DeleteLanPort(portNmeaName);
                    }
                }
                else
                {
                    // Port don't exist, so create it
                    if (!portExists)
                    {
                        _sensorControl.CreateLanPort("Lan Port " + newPortNumber);
                        lanPorts = _sensorControl.EnumLanPorts();
                        // The newly created port is taken to be the last valid entry. Its display
                        // name is set to the identity so that later passes find it.
                        lanPorts.Ports[lanPorts.ValidPorts - 1].DisplayName = identity;
                        lanPorts.Ports[lanPorts.ValidPorts - 1].Protocol = "Nmea";
                        _sensorControl.SetLanPort(lanPorts.Ports[lanPorts.ValidPorts - 1]);
                    }
                }
            }
        }

        /// <summary>
        /// Marks each transducer as connected when any channel names it, comparing channel
        /// transducer names with CustomName. It then gives every channel the current shared
        /// TransducerList.
        /// </summary>
        private void UpdateConnectedTransducers()
        {
            var connectedTransducers = new List<string>();
            foreach (var transceiver in _transceiverList)
            {
                foreach (var channel in transceiver.ChannelList)
                {
                    connectedTransducers.Add(channel.Transducer);
                }
            }

            foreach (var t in TransducerList)
            {
                t.IsConnectedToTransceiver = connectedTransducers.Contains(t.CustomName);
            }

            foreach (var t in _transceiverList)
            {
                foreach (var channel in t.ChannelList)
                {
                    channel.TransducerList = TransducerList;
                }
            }
        }

        public void VerifyOptionState()
        {
            // Set before any work so that a release arriving while the rebuild is queued is
            // deferred until SaveConfiguration finishes.
            _suspendReleaseUntilSaveCompleted = true;
            if (ParentWindow != null)
            {
                // The work is run on the window's dispatcher when called from another thread.
                ParentWindow.Dispatcher.InvokeAsynchronouslyIfRequired(() =>
                {
                    // The services may have been released before the queued work runs, in which
                    // case nothing is rebuilt or saved.
                    if (_transceiverManager == null)
                    {
                        return;
                    }
                    BuildListOfTransducers();
                    UpdateTransceiverList();
                    SaveConfiguration();
                });
            }
            else
            {
                // Without a parent window the rebuild and save run directly on the calling thread.
                BuildListOfTransducers();
                UpdateTransceiverList();
                SaveConfiguration();
            }
        }

        /// <summary>
        /// Rebuilds and saves using a supplied service provider outside the normal acquire and
        /// release cycle, then drops the provider, the three services and both lists again.
        /// </summary>
        public void UpdateConfiguration(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            
            _ownShipManager = LocateService<IOwnShipManagerM>();
            _transceiverManager = LocateService<ITransceiverManager>() as ITransceiverManager3;
            // Unlike OnAcquireServices, the options manager is located directly as
            // IOptionsManager2, and the sounder control, sensor control and language manager are
            // not located.
            _optionManager = LocateService<IOptionsManager2>();

            BuildListOfTransducers();
            UpdateTransceiverList();
            SaveConfiguration();

            ServiceProvider = null;
            _ownShipManager = null;
            _optionManager = null;
            _transceiverManager = null;
            // The lists are cleared so that no transceivers or transducers built with the
            // temporary services remain.
            _transceiverList.Clear();
            TransducerList.Clear();
        }
    }
}
