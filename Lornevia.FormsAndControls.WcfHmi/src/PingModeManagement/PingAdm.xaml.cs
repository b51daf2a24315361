/*
 * Provides a WPF user control and its view model for administering pings on two arrays, SHH and
 * SHV. When services are acquired, the view model subscribes to the ping administration service,
 * fetches the ping transmit configuration and splits it into two selectable ping lists. It also
 * loads the ping types that can be added on each transceiver. Button commands forward add, delete
 * and reorder requests to the service, using the entries currently selected. The local lists are
 * rebuilt from the cached configuration whenever the service reports an update. OnAcquireServices
 * must run before any command is used, and OnReleaseServices unsubscribes again.
 */
using System;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Text;
using Lornevia.CommonAndInterfaces.Utility;
using GalaSoft.MvvmLight.Command;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// Interaction logic for PingAdm.xaml
    /// </summary>
    public partial class PingAdm : UserControl
    {
        /// <summary>
        /// Only loads the XAML-defined content; no logic sits in this code-behind.
        /// </summary>
        public PingAdm()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Receives configuration updates through IPingAdministrationServiceClient once
    /// OnAcquireServices has subscribed it to the ping administration service.
    /// </summary>
    public class PingAdmViewModel : FormControlViewModel, IPingAdministrationServiceClient
    {
        #region Private members
        /// <summary>
        /// Last known configuration, either fetched in BuildListOfPing or pushed through
        /// NotifyPingTxConfigurationUpdated; BuildListOfPing(false) relies on it already being set.
        /// </summary>
        private PingTxConfiguration[] _pingTxConfigurations;
        /// <summary>
        /// Null until OnAcquireServices finds the service; the click handlers assume it has been
        /// set.
        /// </summary>
        private IPingAdministration _iPingAdm;

        /// <summary>
        /// Backing fields for the commands below; each is created on first access and then reused.
        /// </summary>
        private RelayCommand<RoutedEventArgs> _handleAddShvPingClick;
        private RelayCommand<RoutedEventArgs> _handleAddShhPingClick;
        private RelayCommand<RoutedEventArgs> _handleDeleteShvPingClick;
        private RelayCommand<RoutedEventArgs> _handleDeleteShhPingClick;
        private RelayCommand<RoutedEventArgs> _handleMoveShvPingUpClick;
        private RelayCommand<RoutedEventArgs> _handleMoveShvPingDownClick;
        private RelayCommand<RoutedEventArgs> _handleMoveShhPingUpClick;
        private RelayCommand<RoutedEventArgs> _handleMoveShhPingDownClick;
        /// <summary>
        /// Stays null when formService or its FrameViewModel is null, so every use of it checks for
        /// null first.
        /// </summary>
        private IFormViewModel _frameViewModel;

        #endregion

        public PingAdmViewModel(IFormService formService)
            : base(formService)
        {
            EnablePingParameters = true;
            HelpId = "PingAdministration";
            Name = "PingAdmViewModel";

            // Apply and Cancel are hidden on the frame; the OK button is relabelled later, in
            // OnAcquireServices.
            if (formService != null)
            {
                _frameViewModel = formService.FrameViewModel;
                if (_frameViewModel != null)
                {
                    _frameViewModel.ApplyButtonVisibility = Visibility.Collapsed;
                    _frameViewModel.CancelButtonVisibility = Visibility.Collapsed;
                }
            }
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // Subscribing first means this instance receives NotifyPingTxConfigurationUpdated; the
            // ping lists and ping types are then loaded once from the service. If the service is
            // missing, only a debug message is logged and the lists stay empty.
            _iPingAdm = (IPingAdministration)ServiceProvider.GetService(typeof(IPingAdministration));

            if (_iPingAdm != null)
            {
                _iPingAdm.SubscribePingAdministration(this);

                BuildListOfPing();
                GetPingtypes();
            }
            else
            {
                MsgLog.LogDebugMessage("PingAdmViewModel: OnAcquireServices - Failed to get IPingConfiguration pointer");
            }

            // The OK label is changed only when both the language manager and the frame view model
            // exist; otherwise it keeps its default text.
            var lngMgr = ServiceProvider.GetService(typeof (ILanguageManager)) as ILanguageManager;

            if (lngMgr != null && _frameViewModel != null)
            {
                _frameViewModel.OkButtonName = lngMgr.GetString("Close_Generic");
            }

            base.OnAcquireServices(parameters);
        }

        /// <summary>
        /// Unsubscribes only if acquisition found the service, then lets the base class release the
        /// rest.
        /// </summary>
        public override void OnReleaseServices()
        {
            if (_iPingAdm != null)
            {
                _iPingAdm.UnsubscribePingAdministration(this);
            }

            base.OnReleaseServices();
        }

        /// <summary>
        /// Ping type to use for the next SHV add; GetPingtypes fills its value list and picks a
        /// default.
        /// </summary>
        private readonly WpfStringParameter _selectedShvPingType = new WpfStringParameter();
        public WpfStringParameter SelectedShvPingType
        {
            get { return _selectedShvPingType; }
        }

        private readonly WpfStringParameter _selectedShhPingType = new WpfStringParameter();
        public WpfStringParameter SelectedShhPingType
        {
            get { return _selectedShhPingType; }
        }

        /// <summary>
        /// Selectable list of configured SHH ping names; its Value is the ping that the SHH delete
        /// and move commands act on. The setter ignores null, so the binding always has an
        /// instance.
        /// </summary>
        private WpfStringParameter _shhPing = new WpfStringParameter();
        public WpfStringParameter ShhPing
        {
            get { return _shhPing; }
            set
            {
                if (value == null)
                {
                    return;
                }

                _shhPing = value;
                OnPropertyChanged("ShhPing");
            }
        }

        private WpfStringParameter _shvPing = new WpfStringParameter();
        public WpfStringParameter ShvPing
        {
            get { return _shvPing; }
            set
            {
                if (value == null)
                {
                    return;
                }
                _shvPing = value;
                OnPropertyChanged("ShvPing");
            }
        }

        /// <summary>
        /// Both arrays are always shown; neither visibility ever changes.
        /// </summary>
        public Visibility ShhVisibility { get { return Visibility.Visible; } }
        public Visibility ShvVisibility { get { return Visibility.Visible; } }

        /// <summary>
        /// The setter ignores null or empty input, so the last non-empty selection is kept.
        /// </summary>
        private string _lastPingSelectedShv = "";
        public string LastPingSelectedShv
        {
            get { return _lastPingSelectedShv; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                _lastPingSelectedShv = value;
                OnPropertyChanged("LastPingSelectedSHV");
            }
        }

        private string _lastPingSelectedShh = "";
        public string LastPingSelectedShh
        {
            get { return _lastPingSelectedShh; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                _lastPingSelectedShh = value;
                OnPropertyChanged("LastPingSelectedSHH");
            }
        }

        /// <summary>
        /// Set to true in the constructor and not changed anywhere else in this class.
        /// </summary>
        public bool EnablePingParameters { get; set; }

        #region Events /Button Action
        public RelayCommand<RoutedEventArgs> AddShvPingClickCommand
        {
            get
            {
                // The ??= pattern builds the command on the first read only; every later read
                // returns the same instance.
                return _handleAddShvPingClick ??
                       (_handleAddShvPingClick = new RelayCommand<RoutedEventArgs>(AddShvPingClick));
            }
        }

        public RelayCommand<RoutedEventArgs> AddShhPingClickCommand
        {
            get
            {
                return _handleAddShhPingClick ??
                       (_handleAddShhPingClick = new RelayCommand<RoutedEventArgs>(AddShhPingClick));
            }
        }

        public RelayCommand<RoutedEventArgs> DeleteShvPingClickCommand
        {
            get
            {
                return _handleDeleteShvPingClick ??
                       (_handleDeleteShvPingClick = new RelayCommand<RoutedEventArgs>(DeleteShvPingClick));
            }
        }

        public RelayCommand<RoutedEventArgs> DeleteShhPingClickCommand
        {
            get
            {
                return _handleDeleteShhPingClick ??
                       (_handleDeleteShhPingClick = new RelayCommand<RoutedEventArgs>(DeleteShhPingClick));
            }
        }

        public RelayCommand<RoutedEventArgs> MoveShvPingUpClickCommand
        {
            get
            {
                return _handleMoveShvPingUpClick ??
                       (_handleMoveShvPingUpClick = new RelayCommand<RoutedEventArgs>(MoveShvPingUpClick));
            }
        }

        public RelayCommand<RoutedEventArgs> MoveShhPingUpClickCommand
        {
            get
            {
                return _handleMoveShhPingUpClick ??
                       (_handleMoveShhPingUpClick = new RelayCommand<RoutedEventArgs>(MoveShhPingUpClick));
            }
        }

        public RelayCommand<RoutedEventArgs> MoveShvPingDownClickCommand
        {
            get
            {
                return _handleMoveShvPingDownClick ??
                       (_handleMoveShvPingDownClick = new RelayCommand<RoutedEventArgs>(MoveShvPingDownClick));
            }
        }

        public RelayCommand<RoutedEventArgs> MoveShhPingDownClickCommand
        {
            get
            {
                return _handleMoveShhPingDownClick ??
                       (_handleMoveShhPingDownClick = new RelayCommand<RoutedEventArgs>(MoveShhPingDownClick));
            }
        }

        /// <summary>
        /// Requests a new ping of the selected type on the SHV array. The local lists are not
        /// changed here; they change only when BuildListOfPing runs again, for example from
        /// NotifyPingTxConfigurationUpdated.
        /// </summary>
        public void AddShvPingClick(RoutedEventArgs e)
        {
            _iPingAdm.AddPing("SHV", SelectedShvPingType.Value);        
        }

        public void AddShhPingClick(RoutedEventArgs e)
        {
            _iPingAdm.AddPing("SHH", SelectedShhPingType.Value);        
        }

        /// <summary>
        /// Acts on the currently selected SHV ping name; the SHH handlers below mirror this using
        /// _shhPing.
        /// </summary>
        public void DeleteShvPingClick(RoutedEventArgs e)
        {  
            _iPingAdm.DeletePing(_shvPing.Value);          
        }       

        public void DeleteShhPingClick(RoutedEventArgs e)
        {   
            _iPingAdm.DeletePing(_shhPing.Value);          
        }

        /// <summary>
        /// Moving forward or back changes the ping's position in the service configuration;
        /// BuildListOfPing lists pings in the order of that configuration array.
        /// </summary>
        public void MoveShvPingUpClick(RoutedEventArgs e)
        {
            _iPingAdm.MovePingForward(_shvPing.Value);
        }

        public void MoveShhPingUpClick(RoutedEventArgs e)
        {
            _iPingAdm.MovePingForward(_shhPing.Value);
        }

        public void MoveShvPingDownClick(RoutedEventArgs e)
        {
            _iPingAdm.MovePingBack(_shvPing.Value);
        }

        public void MoveShhPingDownClick(RoutedEventArgs e)
        {
            _iPingAdm.MovePingBack(_shhPing.Value);         
        }
  
        #endregion

        /// <summary>
        /// Builds the lists of configured pings of the SHV and SHH arrays
        /// </summary>
        private void BuildListOfPing(Boolean getConfiguration = true)
        {
            // With getConfiguration set to false, the cached _pingTxConfigurations is reused,
            // because the update callback has already supplied it.
            if (getConfiguration)
            {
                _pingTxConfigurations = _iPingAdm.GetPingTxConfigurations().PingTxConfiguration;
            }
            
            string shhPingList = "";
            string shvPingList = "";

            // Entries whose ParentArray is "SHH" go to the SHH list, and every other entry,
            // whatever its array, goes to the SHV list. A separator is added only between names.
            // For example, entries A (SHH), B (SHV) and C (SHH) give an SHH list of A, separator,
            // C and an SHV list of B.
            foreach (PingTxConfiguration ptx in _pingTxConfigurations)
            {
                if (ptx.ParentArray == "SHH")
                {
                    if (shhPingList.Length > 0)
                    {
                        shhPingList += ParamAttributes.ValueListSeparator;
                    }
                    shhPingList += ptx.PingName;
                }
                else
                {
                    if (shvPingList.Length > 0)
                    {
                        shvPingList += ParamAttributes.ValueListSeparator;
                    }
                    shvPingList += ptx.PingName;
                }
            }

            _shhPing.UpdateValueList(shhPingList);
            _shvPing.UpdateValueList(shvPingList);

            // If the selected ping is no longer listed, for example after a delete, the selection
            // falls back to the first entry without a notification. An empty list leaves the old
            // value in place. The two notifications below then refresh both bindings once.
            if ((!_shhPing.ValueList.Contains(_shhPing.Value)) && (_shhPing.ValueList.Count > 0))
            {
                _shhPing.SetValueNoNotify(_shhPing.ValueList[0]);
            }
            if ((!_shvPing.ValueList.Contains(_shvPing.Value)) && (_shvPing.ValueList.Count > 0))
            {
                _shvPing.SetValueNoNotify(_shvPing.ValueList[0]);
            }

            OnPropertyChanged("ShhPing");
            OnPropertyChanged("ShvPing");

        }

        /// <summary>
        /// Adds each transceiver's ping names to the matching ping type list; transceivers other
        /// than SHH and SHV are ignored. Names are appended to the existing value lists rather than
        /// replacing them.
        /// </summary>
        private void GetPingtypes()
        {
            var pingTypes = _iPingAdm.GetPingTypes();

            foreach (TransceiverPingInfo transceiverPingInfo in pingTypes)
            {

                string transceiver = transceiverPingInfo.TransceiverName;

                switch (transceiver)
                {
                    case "SHH":
                        {
                            foreach (string s in transceiverPingInfo.PingNames)
                            {
                                _selectedShhPingType.ValueList.Add(s);
                            }
                        }
                        break;

                    case "SHV":
                        {
                            foreach (string s in transceiverPingInfo.PingNames)
                            {
                                _selectedShvPingType.ValueList.Add(s);
                            }
                        }
                        break;

                    default:
                        break;
                }
            }

            // A type that is already chosen is kept; otherwise the first available type is
            // selected silently before the notification.
            if (String.IsNullOrEmpty(_selectedShhPingType.Value) && _selectedShhPingType.ValueList.Count > 0)
            {
                _selectedShhPingType.SetValueNoNotify(_selectedShhPingType.ValueList[0]);
            }
            OnPropertyChanged("SelectedShhPingType");

            if (String.IsNullOrEmpty(_selectedShvPingType.Value) && _selectedShvPingType.ValueList.Count > 0)
            {
                _selectedShvPingType.SetValueNoNotify(_selectedShvPingType.ValueList[0]);
            }
            OnPropertyChanged("SelectedShvPingType");
        }

        #region IPingAdministrationServiceClient implementation

        /// <summary>
        /// Stores the pushed configuration and rebuilds the lists from it without another service
        /// call; the hint is not used.
        /// </summary>
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {   
            _pingTxConfigurations = pingTxConfigurations.PingTxConfiguration;                    
            BuildListOfPing(false);
        }

        #endregion

        #region IPingAdministrationServiceClient not implemented

        /// <summary>
        /// Fan and transmit delay updates belong to the client interface but are ignored here.
        /// </summary>
        public void NotifyAvailableFansUpdated(string[] availableFans)
        {
            
        }

        public void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays)
        {
            
        }

        #endregion

    }
}
