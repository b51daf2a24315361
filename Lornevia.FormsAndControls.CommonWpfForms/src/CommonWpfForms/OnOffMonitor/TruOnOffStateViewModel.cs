/*
 * View model for the TRU on/off monitor of one beamformer, fed by events from an on/off adapter
 * found through the service locator. Lamp group definitions from the adapter rebuild LampGroups in
 * the order given. Each later id change is looked up in a table keyed by major and minor id, and
 * the matched rule turns on every group before the target, turns off every group after it and sets
 * lamps inside the target. TRU state events pick a status lamp index and tooltip, and a one-second
 * timer blinks that lamp for the transitional states. Debug and error messages are kept in lists
 * of bounded length for display.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// Implements IScreenOpacity and is handed to a ScreenOpacity object in the constructor
    /// together with the locator.
    /// </summary>
    public class TruOnOffStateViewModel : INotifyPropertyChanged, IScreenOpacity
    {
        // ReSharper disable once InconsistentNaming
        private string _truStateToolTip = "TRU State: Off";
        /// <summary>
        /// Stays empty until beamformer info supplies an address; while it is empty, the state
        /// tooltip has no address suffix.
        /// </summary>
        private string _beamformerIpAddress = string.Empty;
        /// <summary>
        /// Shown as the id text until the adapter reports the first id change.
        /// </summary>
        private string _truId = "0:0";
        private string _beamformerName = "Beamformer";
        private bool _onOffStateVisibility;

        /// <summary>
        /// Keys are "Major,Minor" as built in UpdateStateLamps, so major 200 and minor 24 look up
        /// "200,24", which sets Tramsmit in sequence up to sub id 2. A null SubId means the sub id
        /// carried by the incoming id is used instead. Major 800 with minor 0 or 1 is handled
        /// before this table is consulted.
        /// </summary>
        private readonly Dictionary<string, StateToLampRule> _stateToLampRules = new Dictionary<string, StateToLampRule>
            {
                { "800,2", new StateToLampRule(LampGroup.Beamformer, false, null, true) },
                { "800,3", new StateToLampRule(LampGroup.RcuCir, false, null, true) },
                { "800,4", new StateToLampRule(LampGroup.TransmitReceiveChannel, false, null, true) },
                { "800,8", new StateToLampRule(LampGroup.ReceivingUnit, false, null, true) },
                { "0,0", new StateToLampRule(LampGroup.Tramsmit, true, 0, true) },
                { "100,0", new StateToLampRule(LampGroup.Tramsmit, true, 1, true) },
                { "200,24", new StateToLampRule(LampGroup.Tramsmit, true, 2, true) },
                { "300,24", new StateToLampRule(LampGroup.Tramsmit, true, 3, true) },
                { "400,0", new StateToLampRule(LampGroup.Tramsmit, true, 4, true) },
                { "400,1", new StateToLampRule(LampGroup.Tramsmit, true, 4, true) },
                { "800,6", new StateToLampRule(LampGroup.Tramsmit, true, null, false) },
                { "900,1", new StateToLampRule(LampGroup.TransmitReceiveChannel, false, null, false) }
            };

        private readonly ObservableCollection<string> _debugMessages = new ObservableCollection<string>();
        private readonly ObservableCollection<string> _errorMessages = new ObservableCollection<string>();
        private readonly ObservableCollection<ITruLampGroup> _lampGroups = new ObservableCollection<ITruLampGroup>();

        /// <summary>
        /// Fires every 1000 ms while the status lamp should blink. System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, so LampIndex changes and their notifications are raised
        /// from there.
        /// </summary>
        private readonly Timer _blinkTimer;
        private readonly IOnOffAdapter _onOffAdapter;
        private readonly IViewModelWrapperBeamformer _viewModelWrapperBeamformers;
        private ILanguageManager _languageManager;

        /// <summary>
        /// Limits for the two message lists; once a new message takes a list past its limit, the
        /// oldest entry is removed.
        /// </summary>
        private const int MaxErrorMessages = 500;
        private const int MaxDebugMessages = 500;
        private RelayCommand _restartCommand;
        private RelayCommand _startCommand;
        private RelayCommand _stopCommand;
        private RelayCommand _openTruMonitorDialogCommand;
        private RelayCommand _clearDebugMessagesCommand;
        private RelayCommand _clearErrorMessagesCommand;
        /// <summary>
        /// _currentLampIndex holds the chosen status lamp, while _lampIndex is the one displayed,
        /// which blinking alternates with 0.
        /// </summary>
        private int _currentLampIndex;
        private int _lampIndex;
        private double _screenCurtainOpacity;
        private readonly int _beamformerID;
        private string _openBeamformerDialogName;
        private int _debugSelectedIndex;
        private int _errorSelectedIndex;
        private string _transceiverName;

        public TruOnOffStateViewModel(XmlNode menuItemNode, IServiceLocator locator, int beamformerID,
            IViewModelWrapperBeamformer viewModelWrapperBeamformers)
        {
            _viewModelWrapperBeamformers = viewModelWrapperBeamformers;
            _beamformerID = beamformerID;

            // Default names until the adapter reports a real name: id 1 gives "Beamformer2" and
            // any other id gives "Beamformer1".
            BeamformerName = _beamformerID == 1 ? "Beamformer2" : "Beamformer1";
            TransceiverName = _beamformerID == 1 ? "Transceiver2" : "Transceiver1";


            // Created before the adapter events are attached, because the lamp group definition
            // handler builds its groups and lamps through this factory.
            Factory = new TruOnOffStateViewModelFactory();

            _blinkTimer = new Timer(1000);
            _blinkTimer.Elapsed += BlinkTimerElapsed;

            if (locator != null)
            {
                var processProxyManager = locator.LocateService(typeof(IProcessProxyManager)) as IProcessProxyManager;
                if (processProxyManager != null)
                {
                    // The adapter is requested by beamformer name, so the id-based default name
                    // set above decides which adapter this view model listens to.
                    _onOffAdapter = processProxyManager.OnOffAdapter(BeamformerName);
                    if (_onOffAdapter != null)
                    {
                        // All handlers are attached before PollState, so any event raised as a
                        // result of the poll has a receiver.
                        _onOffAdapter.OnOnOffStateObjectData += OnOnOffStateObjectData;
                        _onOffAdapter.OnBeamformerInfoData += OnBeamformerInfoData;
                        _onOffAdapter.OnIdChanged += OnIdChanged;
                        _onOffAdapter.OnDebugMessage += OnOffAdapterOnDebugMessage;
                        _onOffAdapter.OnErrorMessage += OnOffAdapterOnErrorMessage;
                        _onOffAdapter.OnLampGroupDefinition += OnOffAdapterOnLampGroupDefinition;
                        _onOffAdapter.PollState();
                    }
                }
                _languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            }
            else
            {
                // Without a locator the adapter stays null, so Start, Stop and Restart do nothing
                // and no lamps or messages arrive.
                MsgLog.LogDebugMessage("TruOnOffStateViewModel: argument locator may not be null");
            }
            new ScreenOpacity(locator, this);

            // Reads the Visible attribute of the first OnOffState child of the menu node, compared
            // after lowercasing; a missing attribute defaults to "false", which hides the control.
            if (menuItemNode != null)
            {
                XmlNode xmlOnOffState = menuItemNode.SelectSingleNode("OnOffState");

                // Visibility can be changed in the Config.xml
                string xmlAttribute = XmlUtilities.GetXmlAttribute(xmlOnOffState, "Visible", "false").ToLower();

                if (xmlAttribute == "true")
                    OnOffStateVisibility = true;
                else
                    OnOffStateVisibility = false;
            }
        }

        /// <summary>
        /// Internal and settable so that another factory can create the lamp groups and lamps; the
        /// constructor sets the default one.
        /// </summary>
        internal ITruOnOffStateViewModelFactory Factory { get; set; }

        /// <summary>
        /// Discards all groups and rebuilds them in definition order, which is the order the
        /// before/after lamp logic walks. Each definition's LampToolTips must hold at least
        /// NumberOfLamps entries.
        /// </summary>
        private void OnOffAdapterOnLampGroupDefinition(List<ILampGroupDefinition> stateLampsDefinitions)
        {
            _lampGroups.Clear();
            foreach (var groupDefinition in stateLampsDefinitions)
            {
                var newGroup = Factory.CreateTruLampGroup(groupDefinition.GroupName, _languageManager);

                for (int i = 0; i < groupDefinition.NumberOfLamps; i++)
                {
                    newGroup.AddLamp(Factory.CreateTruLampState(groupDefinition.LampToolTips[i], _languageManager));
                }
                _lampGroups.Add(newGroup);
            }
        }

        /// <summary>
        /// Past MaxErrorMessages the oldest entry is removed, and then the last item is selected so
        /// that the newest message is the selected one. For example, the 501st message leaves 500
        /// entries with index 499 selected.
        /// </summary>
        private void OnOffAdapterOnErrorMessage(string message)
        {
            ErrorMessages.Add(message);
            if (ErrorMessages.Count > MaxErrorMessages)
            {
                ErrorMessages.RemoveAt(0);
            }
            ErrorSelectedIndex = ErrorMessages.Count-1;
        }

        /// <summary>
        /// Same bounded append and select-newest handling as the error list, applied to debug
        /// messages.
        /// </summary>
        private void OnOffAdapterOnDebugMessage(string message)
        {
            DebugMessages.Add(message);
            if (DebugMessages.Count > MaxDebugMessages)
            {
                DebugMessages.RemoveAt(0);
            }
            DebugSelectedIndex = DebugMessages.Count-1;
        }

        /// <summary>
        /// Formats the id as text, so major 800, minor 3 and no sub id become "800 : 3 (null)", and
        /// then updates the lamps from the same id.
        /// </summary>
        private void OnIdChanged(ITruId truId)
        {
            TruId = string.Format("{0} : {1} ({2})",
                truId.MajorId, truId.MinorId, truId.SubId != null ? truId.SubId.Value.ToString(CultureInfo.InvariantCulture) : "null");
            UpdateStateLamps(truId);
        }

        // ReSharper disable once CyclomaticComplexity
        private void UpdateStateLamps(ITruId truId)
        {
            // Major 800 with minor 0 or 1 switches every lamp in every group off and bypasses the
            // rule table.
            if (truId.MajorId == 800 && (truId.MinorId == 0 || truId.MinorId == 1))
            {
                foreach (var lampGroup in _lampGroups)
                {
                    lampGroup.TurnOnAll(false);
                }
                return;
            }

            // An id with no rule, or whose rule targets a group the adapter never defined, leaves
            // all lamps unchanged.
            var key = truId.MajorId + "," + truId.MinorId;
            if (_stateToLampRules.ContainsKey(key))
            {
                var stateToLampRule = _stateToLampRules[key];

                if (stateToLampRule != null && LampGroupExist(stateToLampRule.LampGroup))
                {
                    // Groups listed before the target are switched fully on and groups after it
                    // off; only then is the target group itself set from the rule.
                    TurnOnLampsBeforeGroup(stateToLampRule.LampGroup);
                    TurnOffLampsAfterGroup(stateToLampRule.LampGroup);
                    UpdateCurrentLampGroup(stateToLampRule, truId);
                }
            }
        }

        private bool LampGroupExist(LampGroup lampGroup)
        {
            // Checks only that at least one defined group has the rule's type.
            return _lampGroups.Any(truLampGroup => truLampGroup.LampGroup == lampGroup);
        }

        /// <summary>
        /// Get lamp(s) for StateToLampRule and switch it on/off. If no lamp exists for the 
        /// major/minor id combination, then nothing will happen.
        /// </summary>
        /// <param name="stateToLampRule">Rule for making one or several lamps on</param>
        private void UpdateCurrentLampGroup(StateToLampRule stateToLampRule, ITruId truId)
        {
            // A fixed SubId in the rule takes priority over the id's own sub id. For example,
            // "300,24" always uses 3, while "900,1" uses whatever sub id arrived with the id.
            var subId = stateToLampRule.SubId ?? truId.SubId;
            foreach (var lampStates in _lampGroups.Where(lampState => lampState.LampGroup == stateToLampRule.LampGroup))
            {
                if (subId != null)
                {
                    if (stateToLampRule.SubItemsInSequence)
                    {
                        // In-sequence rules that have a sub id pass true here whatever TurnIdOn
                        // holds, so "800,6" arriving with sub id 5 calls TurnOnBelowOrEqual(5,
                        // true).
                        lampStates.TurnOnBelowOrEqual(subId.Value, true);
                    }
                    else
                    {
                        lampStates.TurnOnLamp(subId.Value, stateToLampRule.TurnIdOn);
                    }
                }
                // no subId part of the key for this LampGroup
                else
                {
                    // With no sub id from either source, index 0 is used: in-sequence rules pass
                    // false, and the others pass TurnIdOn.
                    if (stateToLampRule.SubItemsInSequence)
                    {
                        lampStates.TurnOnBelowOrEqual(0, false);
                    }
                    else
                    {
                        lampStates.TurnOnLamp(0, stateToLampRule.TurnIdOn);
                    }
                }
                // Only the first group of the rule's type is updated, because the loop ends here
                // after one pass.
                break;
            }
        }

        /// <summary>
        /// The flag is raised only after the target group has been visited, so the target itself is
        /// left alone and each later group is switched off. If no group matches, nothing changes.
        /// </summary>
        private void TurnOffLampsAfterGroup(LampGroup lampGroup)
        {
            var turnLampsOff = false;

            foreach (var lampStates in _lampGroups)
            {
                if (turnLampsOff)
                {
                    lampStates.TurnOnAll(false);
                }
                if (lampStates.LampGroup == lampGroup)
                    turnLampsOff = true;
            }
        }

        private void TurnOnLampsBeforeGroup(LampGroup lampGroup)
        {
            // TakeWhile stops at the first group of the target type, so only the groups listed
            // before it are switched fully on.
            foreach (var lampStates in _lampGroups.TakeWhile(lampStates => lampStates.LampGroup != lampGroup))
            {
                lampStates.TurnOnAll(true);
            }
        }

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;


        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion

        #region Properties
        /// <summary>
        /// A fixed value with no backing field, so it never raises a change notification.
        /// </summary>
        public double OnOffHeight { get { return 20; } }
        public int LampIndex
        {
            get { return _lampIndex; }
            set
            {
                _lampIndex = value;
                Notify("LampIndex");
            }
        }

        public string TruStateToolTip
        {
            get { return _truStateToolTip; }
            set
            {
                _truStateToolTip = value;
                Notify("TruStateToolTip");
            }
        }

        public double ScreenCurtainOpacity
        {
            get { return _screenCurtainOpacity; }
            set { _screenCurtainOpacity = value; Notify("ScreenCurtainOpacity"); }
        }

        public string BeamformerName
        {
            get { return _beamformerName; }
            set { _beamformerName = value; Notify("BeamformerName"); }
        }

        public string TransceiverName
        {
            get { return _transceiverName; }
            set { _transceiverName = value; Notify("TransceiverName"); }
        }

        public string TruId
        {
            get { return _truId; }
            set { _truId = value; Notify("TruId"); }
        }

        public ObservableCollection<string> DebugMessages
        {
            get { return _debugMessages; }
        }

        public ObservableCollection<string> ErrorMessages
        {
            get { return _errorMessages; }
        }

        public int DebugSelectedIndex
        {
            get { return _debugSelectedIndex; }
            set { _debugSelectedIndex = value; Notify("DebugSelectedIndex"); }
        }

        public int ErrorSelectedIndex
        {
            get { return _errorSelectedIndex; }
            set { _errorSelectedIndex = value; Notify("ErrorSelectedIndex"); }
        }

        #endregion

        #region Commands

        public RelayCommand RestartCommand
        {
            get
            {
                // Each command is created on first access and then cached, so every binding gets
                // the same instance.
                return _restartCommand ?? (_restartCommand = new RelayCommand(param => Restart()));
            }
        }

        public RelayCommand StartCommand
        {
            get
            {
                return _startCommand ?? (_startCommand = new RelayCommand(param => Start()));
            }
        }

        public RelayCommand StopCommand
        {
            get
            {
                return _stopCommand ?? (_stopCommand = new RelayCommand(param => Stop()));
            }
        }

        public RelayCommand OpenTruMonitorDialogCommand
        {
            get
            {
                return _openTruMonitorDialogCommand ??
                       (_openTruMonitorDialogCommand = new RelayCommand(param => OpenTruMonitorDialog()));
            }
        }

        public RelayCommand ClearDebugMessagesCommand
        {
            get
            {
                return _clearDebugMessagesCommand ??
                       (_clearDebugMessagesCommand = new RelayCommand(param => ClearDebugMessages()));
            }
        }

        public RelayCommand ClearErrorMessagesCommand
        {
            get
            {
                return _clearErrorMessagesCommand ??
                       (_clearErrorMessagesCommand = new RelayCommand(param => ClearErrorMessages()));
            }
        }

        private void ClearDebugMessages()
        {
            _debugMessages.Clear();
        }

        private void ClearErrorMessages()
        {
            _errorMessages.Clear();
        }

        private void Start()
        {
            // Each adapter call is skipped when no adapter was obtained in the constructor.
            if (_onOffAdapter != null)
                _onOffAdapter.Start();
        }

        private void Restart()
        {
            if (_onOffAdapter != null)
                _onOffAdapter.Restart();
        }

        private void Stop()
        {
            if (_onOffAdapter != null)
                _onOffAdapter.Stop();
        }

        public ObservableCollection<ITruLampGroup> LampGroups
        {
            get { return _lampGroups; }
        }

        public string OpenBeamformerDialogName
        {
            get { return _openBeamformerDialogName; }
            set { _openBeamformerDialogName = value; Notify("OpenBeamformerDialogName"); }
        }

        public bool OnOffStateVisibility
        {
            get { return _onOffStateVisibility; }
            set { _onOffStateVisibility = value; Notify("OnOffStateVisibility"); }
        }

        public void OpenTruMonitorDialog()
        {
            // Passes the beamformer id as an invariant-culture string, together with the wrapper
            // that holds the view models.
            LaunchTruMonitorDialog(new object[] { _beamformerID.ToString(CultureInfo.InvariantCulture), _viewModelWrapperBeamformers });
        }


        internal virtual void LaunchTruMonitorDialog(object[] objects)
        {
            // Works as a toggle: if the launcher is already running it is closed rather than
            // launched again. Being internal and virtual, this step can be replaced in a subclass.
            if (TruOnOffLauncher.IsRunning)
            {
                TruOnOffLauncher.Close();
                return;
            }
            TruOnOffLauncher.Launch();
        }
        #endregion

        private void OnOnOffStateObjectData(TruState onOffStateDataEventArgs)
        {
            // Adds the last reported IP address in parentheses only when one is known, giving for
            // example "Beamformer1: Off" when it is not.
            var beamformerInformation = BeamformerName +
                                        (string.IsNullOrEmpty(_beamformerIpAddress) ? "" : "(" + _beamformerIpAddress + ")");
            // Off shows lamp 0 steady, NotReady lamp 1 blinking, ContactWithBeamformer lamp 2
            // blinking and Ready lamp 2 steady. Any other state leaves the lamp and tooltip
            // unchanged.
            switch (onOffStateDataEventArgs)
            {
                case TruState.ContactWithBeamformer:
                    // The index is set before the timer is started or stopped, so stopping the
                    // timer leaves the chosen lamp displayed even if the last tick had shown 0.
                    SetLampIndex(2);
                    _blinkTimer.Start();
                    TruStateToolTip = beamformerInformation + ": Contact with Beamformer";
                    break;
                case TruState.NotReady:
                    SetLampIndex(1);
                    _blinkTimer.Start();
                    TruStateToolTip = beamformerInformation + ": Not ready";
                    break;
                case TruState.Off:
                    SetLampIndex(0);
                    _blinkTimer.Stop();
                    TruStateToolTip = beamformerInformation + ": Off";
                    break;
                case TruState.Ready:
                    SetLampIndex(2);
                    _blinkTimer.Stop();
                    TruStateToolTip = beamformerInformation + ": Ready";
                    break;
                default:
                    break;
            }
        }

        private void BlinkTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Alternates between 0 and the chosen index on each tick, so with index 1 the lamp
            // shows 1, 0, 1 and so on; when the chosen index is 0, it stays at 0.
            var oldIndex = LampIndex;
            if (oldIndex == 0)
                LampIndex = _currentLampIndex;
            else
                LampIndex = 0;
        }

        private void SetLampIndex(int lampIndex)
        {
            // Both fields are set so that blinking restores this index after each 0 phase.
            LampIndex = _currentLampIndex = lampIndex;
        }

        private void OnBeamformerInfoData(IBeamformerInfo beamformerInfo)
        {
            // Empty fields in the info keep the previous name or address. The stored address
            // appears only in the next state tooltip.
            if (!string.IsNullOrEmpty(beamformerInfo.Name))
            {
                BeamformerName = beamformerInfo.Name;
                TransceiverName = ExtractTransceiverName(beamformerInfo.Name);
            }
            if (!string.IsNullOrEmpty(beamformerInfo.IpAddress))
            {
                _beamformerIpAddress = beamformerInfo.IpAddress;
            }
        }

        private string ExtractTransceiverName(string name)
        {
            // Falls back to "Transceiver" when no language manager was located; otherwise the
            // localized "Transceiver_Generic" text is used.
            string transceiverName = "Transceiver";
            if (_languageManager!=null)
            {
                transceiverName = _languageManager.GetString("Transceiver_Generic");
            }

            // Both spellings are replaced, each matched case-sensitively, so "Beamformer2" becomes
            // "Transceiver2". A name containing neither spelling is returned unchanged.
            string baseName = name.Replace("BeamFormer", transceiverName);
            baseName = baseName.Replace("Beamformer", transceiverName);
            return baseName;
        }
    }
}
