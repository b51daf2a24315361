/*
 * Base view model for the navigation set-up pages. It combines parameter-backed fields (source,
 * telegram, talker id) with values held locally (manual value, edited talker id, attitude) and a
 * live list of sensor ports. OnAcquireServices registers the source and telegram parameters only
 * for paths a derived page has already set. It then builds a PortListManager, fills the port
 * dictionary and subscribes to the sensor control's port updates, and OnReleaseServices undoes
 * that subscription. Port updates refill the dictionary and raise notifications for the port list.
 * OnAcceptChanges writes an edited talker id through its proxy before committing the parameter
 * set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.SensorIoManagement.SensorMMI.Navigation
{
    /// <summary>
    /// Base of the navigation set-up pages (speed, heading, depth, distance, attitude, sound
    /// velocity): the data source (Telegram), a manual value with its check box, the sensor port
    /// and the talker id. A page shows the parts it needs through the visibility properties. A
    /// manual value is kept in the base unit (ManualInternalValue) and shown multiplied by
    /// ManualScaleFactor (ManualValue).
    /// </summary>
    internal class NavigationBaseViewModel : FormControlViewModel, IPortUpdateSubscriber
    {
        private readonly WpfStringParameter _telegram = new WpfStringParameter();
        private readonly WpfStringParameter _source = new WpfStringParameter();
        private readonly WpfStringParameter _sensorPort = new WpfStringParameter();
        /// <summary>
        /// Single proxy that GetTalkerId points at a path. OnAcceptChanges writes through it only
        /// once it has a Path.
        /// </summary>
        private readonly StringParameterProxy _talkerId = new StringParameterProxy();
        /// <summary>
        /// Filled only by FillPortDictionary: each key is what PortListManager shows for a port,
        /// and each value is what UntranslateIO maps that back to.
        /// </summary>
        private readonly Dictionary<string, string> _portDictionary = new Dictionary<string, string>();
        private ISensorControl2 _sensorControl;
        private PortListManager _portListManager;
        private string _title;
        private string _manualValueLabel;
        private string _manualCheckLabel;
        /// <summary>
        /// The talker id as edited on the page, kept apart from the proxy's value and compared with
        /// it on accept.
        /// </summary>
        private string _talkerID;
        private double _manualInternalValue;
        private bool _isManualValue;
        private bool _hasConfiguredPort;
        /// <summary>
        /// True by default, so an edited talker id is written on accept unless a page turns this
        /// off.
        /// </summary>
        private bool _hasTalkerId = true;
        private Visibility _sourceVisibility = Visibility.Visible;
        private Visibility _nmeaSentenceVisibility = Visibility.Visible;
        private Visibility _manualValueVisibility = Visibility.Visible;
        private Visibility _telegramVisibility = Visibility.Visible;
        private Visibility _protocolVisibility = Visibility.Visible;
        /// <summary>
        /// These three parts start collapsed, while every other part starts visible; pages switch
        /// on what they need.
        /// </summary>
        private Visibility _distanceVisibility = Visibility.Collapsed;
        private Visibility _discardProfileVisibility = Visibility.Collapsed;
        private Visibility _attitudeValueVisibility = Visibility.Collapsed;
        private RelayCommand _discardProfileCommand;

        public NavigationBaseViewModel(IFormService formService)
            : base(formService)
        {
            // A factor of 1 makes ManualValue equal ManualInternalValue until a page sets another
            // factor. The factor must not be zero, because the ManualValue setter divides by it.
            ManualScaleFactor = 1;
            // Talker id reads go to the server application unless a page changes this before
            // calling GetTalkerId.
            ActiveDataSource = FormViewModel.ServerApplicationPrefix;
        }

        #region Texts and visibilities

        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        public string ManualValueLabel
        {
            get { return _manualValueLabel; }
            set { _manualValueLabel = value; OnPropertyChanged("ManualValueLabel"); }
        }

        public string ManualCheckLabel
        {
            get { return _manualCheckLabel; }
            set { _manualCheckLabel = value; OnPropertyChanged("ManualCheckLabel"); }
        }

        public Visibility SourceVisibility
        {
            get { return _sourceVisibility; }
            set { _sourceVisibility = value; OnPropertyChanged("SourceVisibility"); }
        }

        public Visibility NmeaSentenceVisibility
        {
            get { return _nmeaSentenceVisibility; }
            set { _nmeaSentenceVisibility = value; OnPropertyChanged("NmeaSentenceVisibility"); }
        }

        public Visibility ManualValueVisibility
        {
            get { return _manualValueVisibility; }
            set { _manualValueVisibility = value; OnPropertyChanged("ManualValueVisibility"); }
        }

        public Visibility TelegramVisibility
        {
            get { return _telegramVisibility; }
            set { _telegramVisibility = value; OnPropertyChanged("TelegramVisibility"); }
        }

        public Visibility ProtocolVisibility
        {
            get { return _protocolVisibility; }
            set { _protocolVisibility = value; OnPropertyChanged("ProtocolVisibility"); }
        }

        public Visibility DistanceVisibility
        {
            get { return _distanceVisibility; }
            set { _distanceVisibility = value; OnPropertyChanged("DistanceVisibility"); }
        }

        public Visibility DiscardProfileVisibility
        {
            get { return _discardProfileVisibility; }
            set { _discardProfileVisibility = value; OnPropertyChanged("DiscardProfileVisibility"); }
        }

        public Visibility AttitudeValueVisibility
        {
            get { return _attitudeValueVisibility; }
            set { _attitudeValueVisibility = value; OnPropertyChanged("AttitudeValueVisibility"); }
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The data source (telegram) chosen for the value; bound to NmeaSentencePath when a page
        /// sets one.
        /// </summary>
        public WpfStringParameter Telegram
        {
            get { return _telegram; }
        }

        /// <summary>
        /// The kind of source; bound to SourcePath when a page sets one.
        /// </summary>
        public WpfStringParameter Source
        {
            get { return _source; }
        }

        public WpfStringParameter SensorPort
        {
            get { return _sensorPort; }
        }

        /// <summary>
        /// Each path is optional: an empty one means the default talker id path is used, or the
        /// source or telegram parameter is not registered at all.
        /// </summary>
        protected string TalkerIdPath { get; set; }
        protected string NmeaSentencePath { get; set; }
        protected string SourcePath { get; set; }

        /// <summary>
        /// The data source the page's own parameters are read from.
        /// </summary>
        protected string ActiveDataSource { get; set; }

        protected IOwnShipSensorInfo OwnShipSensorInfo { get; private set; }

        /// <summary>
        /// Display name of each port to its port name.
        /// </summary>
        protected Dictionary<string, string> PortDictionary
        {
            get { return _portDictionary; }
        }

        #endregion

        #region Manual value

        public double ManualValueMin { get; set; }
        public double ManualValueMax { get; set; }
        public double ManualScaleFactor { get; set; }

        /// <summary>
        /// The manual value in the base unit.
        /// </summary>
        public double ManualInternalValue
        {
            get { return _manualInternalValue; }
            set
            {
                _manualInternalValue = value;
                OnPropertyChanged("ManualInternalValue");
                // ManualValue is derived from this field, so bindings to it must be told as well.
                OnPropertyChanged("ManualValue");
            }
        }

        /// <summary>
        /// The manual value as shown and entered: the base unit times ManualScaleFactor.
        /// </summary>
        public double ManualValue
        {
            // Example: an internal value of 10 with a factor of 0.5 shows as 5; entering 8 stores
            // 16.
            get { return _manualInternalValue * ManualScaleFactor; }
            set
            {
                ManualInternalValue = value / ManualScaleFactor;
                // Only entries through this setter mark the page changed, so a page can load
                // ManualInternalValue directly without that.
                HasChanges = true;
            }
        }

        public bool IsManualValue
        {
            get { return _isManualValue; }
            set
            {
                _isManualValue = value;
                OnPropertyChanged("IsManualValue");
                // Marks the page changed even when the same value is set again.
                HasChanges = true;
            }
        }

        #endregion

        #region Port and talker id

        public bool HasConfiguredPort
        {
            get { return _hasConfiguredPort; }
            // ChangePortAllowed defaults to this flag, so both are notified.
            set { _hasConfiguredPort = value; OnPropertyChanged("HasConfiguredPort"); OnPropertyChanged("ChangePortAllowed"); }
        }

        public bool HasTalkerId
        {
            get { return _hasTalkerId; }
            set { _hasTalkerId = value; OnPropertyChanged("HasTalkerId"); }
        }

        public string TalkerID
        {
            get { return _talkerID; }
            set
            {
                // Setting from null, the first load, does not mark a change. Example: null to "GP"
                // leaves HasChanges as it is, "GP" to "II" sets it, and "GP" to "GP" does not.
                if (_talkerID != null && _talkerID != value)
                {
                    HasChanges = true;
                }
                _talkerID = value;
                OnPropertyChanged("TalkerID");
            }
        }

        public ObservableCollection<string> AvailablePorts
        {
            // Each read builds a new collection, so after the AvailablePorts notification bindings
            // get a fresh snapshot of the dictionary keys.
            get { return GetAvailablePorts(); }
        }

        public bool ChangePortAllowed
        {
            get { return GetChangePortAllowed(); }
        }

        /// <summary>
        /// Virtual so that a page can narrow the list or change when port changes are allowed.
        /// </summary>
        protected virtual ObservableCollection<string> GetAvailablePorts()
        {
            return new ObservableCollection<string>(_portDictionary.Keys);
        }

        protected virtual bool GetChangePortAllowed()
        {
            return HasConfiguredPort;
        }

        /// <summary>
        /// The preferred talker id of the sensor (SpeedLog, Gyro, DistanceLog ...) from the sensor
        /// provider; TalkerIdPath when the page set one.
        /// </summary>
        protected string GetTalkerId(string sensor)
        {
            // Before a parameter set exists, nothing is registered and no talker id is returned.
            if (ParameterSet == null)
            {
                return null;
            }
            // Example: sensor "Gyro" with no TalkerIdPath gives
            // <SensorIOControlString>/<SensorProviderString>/Gyro/PreferedTalkerID.
            string path = string.IsNullOrEmpty(TalkerIdPath)
                ? EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + sensor + "/PreferedTalkerID"
                : TalkerIdPath;
            // Re-targets the one proxy, so the path from the latest call is the one
            // OnAcceptChanges writes to.
            ParameterSet.Add(_talkerId.Initialize(path));
            // Set before polling so the read goes to ActiveDataSource.
            _talkerId.DataSource = ActiveDataSource;
            _talkerId.PollValue();
            return _talkerId.GetValue();
        }

        #endregion

        #region Attitude

        public double CurrentRoll { get; set; }
        public double CurrentPitch { get; set; }
        public double CurrentHeading { get; set; }

        public double Roll
        {
            // CurrentRoll, CurrentPitch and CurrentHeading raise no notification, so bound Roll,
            // Pitch and Heading update only when a derived page notifies them.
            get { return CurrentRoll; }
        }

        public double Pitch
        {
            get { return CurrentPitch; }
        }

        public double Heading
        {
            get { return CurrentHeading; }
        }

        #endregion

        public RelayCommand DiscardProfileCommand
        {
            // Created on first access and then reused; the click arguments arrive as the command
            // parameter, or null if they are not RoutedEventArgs.
            get { return _discardProfileCommand ?? (_discardProfileCommand = new RelayCommand(p => OnDiscardProfileClick(p as RoutedEventArgs))); }
        }

        /// <summary>
        /// Does nothing here; pages that show the discard button override it.
        /// </summary>
        protected virtual void OnDiscardProfileClick(RoutedEventArgs obj)
        {
        }

        /// <summary>
        /// An edit of the data source makes the page changed.
        /// </summary>
        protected void Telegram_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the telegram parameter marks the page changed, not just a new
            // value.
            HasChanges = true;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // The paths must already be set, for example in a derived constructor, because these
            // parameters are only added here, before the base acquisition runs.
            OwnShipSensorInfo = LocateService<IOwnShipSensorInfo>();
            if (!string.IsNullOrEmpty(SourcePath))
            {
                ParameterSet.Add(_source.Initialize(SourcePath));
            }
            if (!string.IsNullOrEmpty(NmeaSentencePath))
            {
                ParameterSet.Add(_telegram.Initialize(NmeaSentencePath));
            }
            // FillPortDictionary reads from this manager, so it must exist first. Port updates
            // arriving before this point are ignored.
            _portListManager = new PortListManager(ServiceProvider);
            FillPortDictionary();
            _sensorControl = LocateService<ISensorControl2>();
            if (_sensorControl != null)
            {
                _sensorControl.SubscribeUpdates(this);
            }
            // The base acquisition runs last, after all of this page's parameters are in the set.
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            if (_sensorControl != null)
            {
                _sensorControl.UnsubscribeUpdates(this);
                _sensorControl = null;
            }
            if (Telegram != null)
            {
                // Detaches the handler a derived page may have attached to the telegram parameter.
                Telegram.PropertyChanged -= Telegram_PropertyChanged;
            }
            OwnShipSensorInfo = null;
            base.OnReleaseServices();
        }

        /// <summary>
        /// The page's parameters (source, telegram, talker id, port) are taken over.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            // The talker id is written only when the page uses one, the proxy has a path, an edit
            // exists and it differs from the stored value. Example: stored "GP" and edited "II"
            // writes "II".
            if (HasTalkerId && _talkerId.Path != null && _talkerID != null && _talkerID != _talkerId.GetValue())
            {
                _talkerId.SetValue(_talkerID);
            }
            if (ParameterSet != null)
            {
                // Committed after the talker id write, so that write is part of the same accept.
                ParameterSet.AcceptChanges();
            }
            return base.OnAcceptChanges();
        }

        #region IPortUpdateSubscriber

        public virtual void ComPortsUpdated(ComPortInfoList info)
        {
            // Updates before OnAcquireServices, when there is no manager yet, are dropped.
            if (_portListManager != null)
            {
                _portListManager.ComPortsUpdated(info);
                FillPortDictionary();
            }
        }

        public virtual void LanPortsUpdated(LanPortInfoList info)
        {
            if (_portListManager != null)
            {
                _portListManager.LanPortsUpdated(info);
                FillPortDictionary();
            }
        }

        /// <summary>
        /// Port traffic is ignored here; only changes to the port lists matter.
        /// </summary>
        public void NewTxString(int cookie, byte[] txText)
        {
        }

        public void NewRxString(int cookie, byte[] rxText)
        {
        }

        #endregion

        private void FillPortDictionary()
        {
            // Cleared first so that removed ports disappear. If two ports share a display name,
            // the indexer keeps the last one instead of throwing.
            _portDictionary.Clear();
            foreach (string port in _portListManager.GetAvailablePorts())
            {
                _portDictionary[port] = _portListManager.UntranslateIO(port);
            }
            // Both properties are derived from the dictionary, or from overrides that may use it,
            // so both bindings are refreshed.
            OnPropertyChanged("AvailablePorts");
            OnPropertyChanged("ChangePortAllowed");
        }
    }
}
