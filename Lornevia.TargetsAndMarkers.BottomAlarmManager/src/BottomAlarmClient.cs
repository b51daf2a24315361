using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.TargetsAndMarkers.BottomAlarmManager
{
    #region Class AlarmItem 
    /// <summary>
    /// Class that sores relevant info for bottom profile alarms.
    /// </summary>
    public class AlarmItem
    {



        /// <summary>
        /// Id of profile causing alarm
        /// </summary>
        public string ProfileId;

        /// <summary>
        /// Ping number of alarming ping.
        /// </summary>
        public ulong PingNo;

        /// <summary>
        /// Range value.
        /// </summary>
        public string Range;

        /// <summary>
        /// Depth value
        /// </summary>
        public string Depth;

        /// <summary>
        /// Info about max depth, longest range or both, depending on setting of Profile Creator.
        /// </summary>
        public string ProfilePointCausingAlarm;

        /// <summary>
        /// Unordered alarm texting
        /// </summary>
        public string AlarmText;

        /// <summary>
        /// Alarm message related to alarm item.
        /// </summary>
        public IStatusMessage RelatedMessage;


    }
    #endregion

    /// <summary>
    /// Class for bottom alarms. Reacts to BottomAlarmManagerModule messages and issues a bottom alarm based on specification.
    /// </summary>
    public class BottomAlarmClient : ParameterProviderComponent, IParameterSubscriber2, IStatusMessageEventSink, IDataSourceObserver, IBottomAlarmClient
    {
        #region Data members 
        /// <summary>
        /// Reference to parameter server
        /// </summary>
        private IParameterServerDN _parameterServer = null;

        /// <summary>
        /// Reference to status message handler
        /// </summary>
        private IStatusMessageLogger _statusMessageLogger = null;

        /// <summary>
        /// Cookie for the "Profiles" subscription
        /// </summary>
        private int _profilesAvailableCookie = 0;

        /// <summary>
        /// Cookie for the "BottomProfilesAlarmStatus" subscription for last ping
        /// </summary>
        private int _bottomProfilesAlarmStatusLastPingCookie = 0;

        /// <summary>
        /// Cookie for the "EnableSound" subscription for last ping
        /// </summary>
        private const int EnableSoundCookie = 0;

        /// <summary>
        /// Last ping number that has been checked for alarms
        /// </summary>
        private ulong _lastPingNo = 0;

        /// <summary>
        /// Initiates list of messages when starting new ping.
        /// Closes alarms of profile when alarm status change between pings. 
        /// </summary>
        private bool _localAlarmState = false;

        /// <summary>
        /// Specifies bottom alarm state
        /// </summary>
        private readonly IntParameter _bottomAlarmState = new IntParameter();

        /// <summary>
        /// Parameter for enabling sounf of alarm
        /// </summary>
        private readonly BoolParameter _enableMessageSound = new BoolParameter();

        /// <summary>
        /// Parameter holding all available profiles and activation states
        /// </summary>
        private readonly StringParameter _bottomProfileActivation = new StringParameter();

        /// <summary>
        /// Cookie for "ProfileA.."
        /// </summary>
        private const int ProfileActivationCookie = 2001;

        /// <summary>
        /// Parameter to get profile causing bottom alarm
        /// </summary>
        private readonly StringParameter _bottomProfilesCausingAlarm = new StringParameter();

        /// <summary>
        /// DebugParameter
        /// </summary>
        private readonly IntParameter _debug = new IntParameter();

        /// <summary>
        /// Reference to options manager
        /// </summary>
        private IOptionsManager _optionsManager;

        /// <summary>
        /// Dictionary of available bottom alarm profiles and respective alarm state.
        /// </summary>
        private Dictionary<string, int> _bottomProfileActivationDictionary = new Dictionary<string, int>();

        /// <summary>
        /// List of status messages issueded due to profile alarms
        /// </summary>
        private readonly List<IStatusMessage> _alarmMsgList = new List<IStatusMessage>();

        /// <summary>
        /// Datasource, person how gets the servere/client handshaking, normally StartupClient_Master.
        /// </summary>
        private string _dataSource = "local";

        /// <summary>
        /// Profile Id of profile that has status "1" on this ping
        /// </summary>
        private List<AlarmItem> _alarmItemListThisPing = new List<AlarmItem>();

        /// <summary>
        /// Profiles and messages witch status "1" indicating current alarm state.
        /// </summary>
        private List<AlarmItem> _activeAlarmItemList = new List<AlarmItem>();

        /// <summary>
        /// Latest computed alarm status
        /// </summary>
        private string _alarmStatus;

        /// <summary>
        /// Product group Id
        /// </summary>
        private string _productGroupId = ParameterText.OptionsManagerProductGroupIds.ProductGroupSonarString;
        #endregion
        #region Public methods 
        /// <summary>
        /// Will be the first call after construction.
        /// </summary>
        /// <returns></returns>
        protected override bool OnAcquireServices()
        {
            // Initialize logging only once, and only when an integrator is available.
            if (!MsgLog.IsOk && (Integrator != null))
            {
                MsgLog.Initialize(Integrator);
            }

            // Read the product group before subscribing, because alarm evaluation and text differ
            // between sonar and echosounder.
            _optionsManager = LocateService< IOptionsManager>();
            if (_optionsManager != null)
            {
                _productGroupId = _optionsManager.ProductGroupId;
            }
            InitializeParameters();

            _parameterServer = LocateService<IParameterServerDN>();
            if (_parameterServer != null)
            {
                Subscribe();
            }
            _statusMessageLogger = LocateService<IStatusMessageLogger>();
            if (_statusMessageLogger != null)
            {
                // Registering for new messages lets this client catch the handles of the alarm
                // messages it raises, so they can be acknowledged.
                _statusMessageLogger.AddEventClient(this, (uint)EnStatusMessageEventId.STATUS_MESSAGE_EVENT_ID_NEW_MESSAGE, ParameterText.BottomProfiling.BottomAlarmClientString);
            }
            return base.OnAcquireServices();
        }

        /// <summary>
        /// Registers as data source observer on start up.
        /// </summary>
        protected override bool OnStart()
        {
            IDataSourceManager manager = LocateService< IDataSourceManager>();
            if (manager != null)
            {
                // Observe data source changes so the subscriptions can follow the controlling
                // application.
                manager.AddDataSourceObserver(this);
            }

            return base.OnStart();
        }

        /// <summary>
        /// Removes observer on shutdown.
        /// </summary>
        /// <returns></returns>
        protected override bool OnStop()
        {
            IDataSourceManager manager = LocateService< IDataSourceManager>();
            if (manager != null)
            {
                // Stop observing on shutdown so no re-subscription happens after stop.
                manager.RemoveDataSourceObserver(this);
            }

            return base.OnStop();
        }
        #endregion
        #region Private methods 

        /// <summary>
        /// Subscribe for parameters
        /// </summary>
        private void Subscribe()
        {
            int scanTransId = 0;
            int localCookie = 0;
            _parameterServer.Subscribe_r(_dataSource + "/" + ParameterText.BottomProfiling.BottomAlarmManagerString + "/" + ParameterText.BottomProfiling.ProfilesString, this, out localCookie, out scanTransId);
            // A cookie of 0 means no subscription was made, so the previous cookie is kept.
            if (localCookie != 0)
            {
                _profilesAvailableCookie = localCookie;
            }
            _parameterServer.Subscribe_r(_dataSource + "/" + ParameterText.BottomProfiling.BottomAlarmManagerString + "/" + ParameterText.BottomProfiling.BottomProfilesAlarmStatusLastPingString, this, out localCookie, out scanTransId);
            if (localCookie != 0)
            {
                _bottomProfilesAlarmStatusLastPingCookie = localCookie;
            }
        }


        /// <summary>
        /// Unsubscribe for parameters or change client application.
        /// </summary>
        private void UnSubscribe()
        {
            int scanTransId = 0;
            _parameterServer.CloseSubscription_r(_dataSource + "/" + ParameterText.BottomProfiling.BottomAlarmManagerString + "/" + ParameterText.BottomProfiling.ProfilesString, _profilesAvailableCookie, this, out scanTransId);
            // The cookie is cleared only when the close reports transaction id 0.
            if (scanTransId == 0)
            {
                _profilesAvailableCookie = 0;
            }
            _parameterServer.CloseSubscription_r(_dataSource + "/" + ParameterText.BottomProfiling.BottomAlarmManagerString + "/" + ParameterText.BottomProfiling.BottomProfilesAlarmStatusLastPingString, _bottomProfilesAlarmStatusLastPingCookie, this, out scanTransId);
            if (scanTransId == 0)
            {
                _bottomProfilesAlarmStatusLastPingCookie = 0;
            }
        }

        /// <summary>
        /// Adding parameters.
        /// </summary>
        private void InitializeParameters()
        {
            // The start state comes from configuration. It defaults to not active when no value is
            // stored.
            Add(_bottomAlarmState.Initialize(ParameterText.BottomProfiling.BottomAlarmStateString,
                "Bottom Alarm State (0=Disabled, 1=Off, 2=On", ConfigStg.GetValue(ParameterText.BottomProfiling.BottomAlarmStateString, (int)EnBottomAlarmState.enBottomAlarmStateNotActive)));
            Add(_enableMessageSound.Initialize(ParameterText.BottomProfiling.EnableMessageSoundString, "Set to 0 to suppress Bottom Audio Alarm.", true));
            Add(_bottomProfileActivation.Initialize(ParameterText.BottomProfiling.BottomProfileAlarmActivationString,
                "String with list of available profiles and their alarm-activation state, on the format ex: PV1-1:1;PV1-2:1;PV3-1:0;PV2:1", ""));
            Add(_bottomProfilesCausingAlarm.Initialize(ParameterText.BottomProfiling.BottomProfilesCausingAlarmString,
                "String with list of profiles with alarm in the last ping, on the format ex: PH1-1-V:a;PV2-V:b, where a, b are the profile index causing the alarm", ""));

            
            Add(_debug.Initialize("Debug", "Debug states. Set to 1 to triger alarm.", 0));

            ParameterChanged += BottomAlarmClientParameterChanged;
            ParameterChanging += BottomAlarmClientParameterChanging;


            int error;
            string message;
            // Changes to these own parameters come back through NotifyValueChanged with these
            // fixed cookies.
            _bottomProfileActivation.Subscribe_r(ProfileActivationCookie, this, out error, out message);

            // Subscribe to sound status change
            _enableMessageSound.Subscribe_r(EnableSoundCookie, this, out error, out message);
        }

        /// <summary>
        /// Computing status of alarm at latest ping with one cookie for string and other for global state.
        /// </summary>
        /// <param name="alarmStatus">Last ping status string provided by BottomAlarmManagerModule</param>
        private void SetAlarmCondition(string alarmStatus)
        {
            // A null or empty status is ignored. This includes the first activation change that
            // arrives before any ping status.
            if (string.IsNullOrEmpty(alarmStatus))
            {
                return;
            }
            // A "ProfilesDisabled" status drops all tracking. The state goes to off unless the
            // system is disabled, in which case it stays disabled.
            if (alarmStatus.Contains("ProfilesDisabled"))
            {
                _alarmItemListThisPing.Clear();
                _activeAlarmItemList.Clear();
                _bottomProfilesCausingAlarm.Set("");
                if (_bottomAlarmState != (int)EnBottomAlarmState.enBottomAlarmStateDisabled)
                {
                    _bottomAlarmState.Set((int)EnBottomAlarmState.enBottomAlarmStateNotActive);

                }
                return;
            }
            // The status string is split into ';'-separated segments. The first segment holds the
            // ping number after its ':'. Each profile segment is read as id:?:range:depth:point.
            // For example, "PH1-V:0:12.5:30.1:2" gives Range 12.5 and Depth 30.1.
            var alarmMsg = new List<string>(alarmStatus.Split(';'));
            var pingMsg = new List<string>(alarmMsg[0].Split(':'));
            ulong currPingNo = 0;
            try
            {
                if (pingMsg.Count() > 0)
                {
                    // A first segment with no ':' throws here. The catch below logs it, the ping
                    // number stays 0, and the new-ping cleanup is skipped.
                    currPingNo = Convert.ToUInt64(pingMsg[1]);
                }

                // If only one message concerning time, and it is 0, update BottomAlarmState so that if no new alarm occur, the statusbar indicates alarm-off.
                if ((pingMsg.Count() == 2) && (pingMsg[1] == "0") && (_productGroupId == ParameterText.OptionsManagerProductGroupIds.ProductGroupEchosounderString) && _localAlarmState)
                {
                    AcknowledgeAlarms(_alarmMsgList);
                    _bottomAlarmState.Set((int)EnBottomAlarmState.enBottomAlarmStateNotActive);
                }

                // Remove alarms related to profiles that not had alarm in this ping.
                // Only for high frequency, where no sync-mode should be active.
                if (_lastPingNo != currPingNo)
                {
                    _localAlarmState = false;
                    _lastPingNo = currPingNo;
                    if (_activeAlarmItemList.Count > 0)
                    {
                        // Iterate over a copy because items are removed from _activeAlarmItemList
                        // inside the loop.
                        var workList = new List<AlarmItem>(_activeAlarmItemList);
                        foreach (var workItem in workList)
                        {
                            var presentInThisPing = false;
                            foreach (var itm in _alarmItemListThisPing)
                            {
                                if (itm.ProfileId == workItem.ProfileId)
                                {
                                    presentInThisPing = true;
                                }
                            }
                            if (_statusMessageLogger != null && (!presentInThisPing))
                            {
                                if (workItem.RelatedMessage != null)
                                {
                                    _statusMessageLogger.AcknowledgeMessage(workItem.RelatedMessage);
                                    _alarmMsgList.Remove(workItem.RelatedMessage);
                                }
                                else
                                {
                                    MsgLog.LogDebugMessage("Not able to acknowledge Bottom alarm message - 1");
                                }
                                _activeAlarmItemList.Remove(workItem);
                            }
                        }
                        // The per-ping list is cleared only when there were active alarms to
                        // compare against. Otherwise its entries carry over to the next ping.
                        _alarmItemListThisPing.Clear();
                    }
                }
            }
            catch
            {
                MsgLog.LogDebugMessage("Failed to process start of new ping");
            }

            try
            {
                var alarmInfoString = "";
                // Check if profile status in ping.
                if ((pingMsg.Count() > 0) && (pingMsg[0] != " "))
                {

                    #region For each alarming profile
                    // If profile has alarm state send alarm message
                    foreach (string alarmString in alarmMsg)
                    {
                        var str = new List<string>(alarmString.Split(':'));

                        var alarmState = 0;

                        // Profiles missing from the activation dictionary give 0 and never raise
                        // an alarm. Only state 1 counts.
                        _bottomProfileActivationDictionary.TryGetValue(str[0], out alarmState);

                        if (alarmState == 1)
                        {
                            _localAlarmState = true;
                            if (str.Count > 3)
                            {
                                // Each published entry is id:point:ping, for example
                                // "PH1-V:2:1042".
                                alarmInfoString += str[0] + ":" + str[4] + ":" + currPingNo + ";";
                            }
                            else
                            {
                                alarmInfoString += str[0] + ";";
                            }
                            // Reading str[2] to str[4] needs at least five fields. A shorter
                            // segment throws, which stops processing of the rest of this status
                            // string. The catch below logs it, and _bottomProfilesCausingAlarm is
                            // then not updated.
                            var alarmItem = new AlarmItem()
                            {
                                ProfileId = str[0],
                                PingNo = currPingNo,
                                Range = str[2],
                                Depth = str[3],
                                ProfilePointCausingAlarm = str[4],
                                AlarmText = alarmString
                            };

                            bool messageSent = false;

                            foreach (var item in _alarmItemListThisPing)
                            {
                                if (alarmItem.ProfileId == item.ProfileId)
                                {
                                    messageSent = true;
                                }
                            }

                            // Keep at most one entry per profile per ping.
                            if (!messageSent)
                            {
                                _alarmItemListThisPing.Add(alarmItem);
                            }

                            messageSent = false;
                            var workItem = new AlarmItem();

                            foreach (var item in _activeAlarmItemList)
                            {
                                if (alarmItem.ProfileId == item.ProfileId)
                                {
                                    messageSent = true;
                                    workItem = item;
                                }
                            }

                            if (messageSent)
                            {
                                // If either depth or range is different from last time, close previous and send new with updated data.
                                double limit = 2;
                                if ((Math.Abs(Convert.ToDouble(alarmItem.Depth, CultureInfo.InvariantCulture) - Convert.ToDouble(workItem.Depth, CultureInfo.InvariantCulture)) > limit) ||
                                    (Math.Abs(Convert.ToDouble(alarmItem.Range, CultureInfo.InvariantCulture) - Convert.ToDouble(workItem.Range, CultureInfo.InvariantCulture)) > limit))
                                {
                                    if (_statusMessageLogger != null)
                                    {
                                        if (workItem.RelatedMessage != null)
                                        {
                                            _statusMessageLogger.AcknowledgeMessage(workItem.RelatedMessage);
                                            _alarmMsgList.Remove(workItem.RelatedMessage);
                                        }
                                        else
                                        {
                                            MsgLog.LogDebugMessage("Not able to acknowledge Bottom alarm message - 2");
                                        }
                                        _activeAlarmItemList.Remove(workItem);
                                        // Add the replacement item before LogMessages so
                                        // NotifyNewMessage can attach the new message to it.
                                        _activeAlarmItemList.Add(alarmItem);
                                        LogMessages(alarmItem.AlarmText);
                                    }
                                    else
                                    {
                                        MsgLog.LogDebugMessage("Failed to replace message");
                                    }
                                }
                            }
                            else
                            {
                                // Add the item before LogMessages so the message raised for it is
                                // linked to this item.
                                _activeAlarmItemList.Add(alarmItem);
                                LogMessages(alarmItem.AlarmText);
                            }
                        }
                    }
                }
                #endregion
                if (!string.IsNullOrEmpty(alarmInfoString))
                {
                    // Drop the trailing ';'. For example, "PH1-V:2:1042;PV2;" becomes
                    // "PH1-V:2:1042;PV2".
                    alarmInfoString = alarmInfoString.Remove(alarmInfoString.Length - 1, 1);
                }

                // This runs on every processed status, so an empty string is published when no
                // enabled profile alarmed.
                _bottomProfilesCausingAlarm.Update(alarmInfoString);
            }
            catch
            {
                MsgLog.LogDebugMessage("Failed to process alarm status string");
            }

            // Only for high frequency, where no sync-mode should be active:
            try
            {
                // The overall state is decided only when the status lists at least as many
                // segments as known profiles, or always for sonar. Otherwise the state from
                // earlier is kept.
                if ((alarmMsg.Count >= _bottomProfileActivationDictionary.Count) || (_productGroupId == ParameterText.OptionsManagerProductGroupIds.ProductGroupSonarString))
                {
                    // No alarms, set alarm to off.
                    // When RTAS benn, status messages send in every ping so no missing data.
                    if (!_localAlarmState)
                    {
                        // With no enabled profile alarming, turn the state off and close every
                        // active alarm message.
                        _bottomAlarmState.Set((int)EnBottomAlarmState.enBottomAlarmStateNotActive);
                        if (_activeAlarmItemList.Count > 0)
                        {
                            foreach (var alarmItem in _activeAlarmItemList)
                            {
                                if (_statusMessageLogger != null && alarmItem.RelatedMessage != null)
                                {
                                    _statusMessageLogger.AcknowledgeMessage(alarmItem.RelatedMessage);
                                    _alarmMsgList.Remove(alarmItem.RelatedMessage);
                                }
                                else
                                {
                                    MsgLog.LogDebugMessage("Not able to acknowledge Bottom alarm message - 3");
                                }
                            }
                            _activeAlarmItemList.Clear();
                        }

                    }
                    else
                    {
                        _bottomAlarmState.Set((int)EnBottomAlarmState.enBottomAlarmStateOn);
                    }
                }
            }
            catch
            {
                MsgLog.LogDebugMessage("Failed to conclude alarm status");
            }
        }

        /// <summary>
        /// Acknowledge messages in message list, send by this client.
        /// </summary>
        /// <param name="messageList">List to hold status messages watched by client.</param>
        private void AcknowledgeAlarms(List<IStatusMessage> messageList)
        {
            try
            {
                // Make a copy since the acknowledge message will fire an event and modify _alarmMsgList
                List<IStatusMessage> copy = new List<IStatusMessage>(messageList);

                foreach (IStatusMessage pMessage in copy)
                {
                    if (_statusMessageLogger != null)
                    {
                        _statusMessageLogger.AcknowledgeMessage(pMessage);

                        messageList.Remove(pMessage);
                    }
                }
            }
            catch (Exception)
            {
                MsgLog.LogDebugMessage("Failed to acknowledge all messages in list");
            }
            // The list is cleared even if acknowledging failed part way, so later calls never
            // acknowledge the same messages again.
            messageList.Clear();
        }

        /// <summary>
        /// Checks for already logged message containing partial strings taken from 
        /// alarm message
        /// </summary>
        /// <param name="messageList">List of messages sent from bottom alarm client</param>
        /// <param name="varText">String to be checked</param>
        /// <returns>True if messageList contains varText</returns>
        private bool AlarmAlreadyIssued(List<IStatusMessage> messageList, string varText)
        {
            foreach (IStatusMessage msg in messageList)
            {
                // This is a substring match on the full text. The sonar text includes the ping
                // number, so each new ping gives a new message. The echosounder text has no ping
                // number, so the same depth and source is raised only once while that message is
                // still in the list.
                if (msg.MessageText.Contains(varText))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets messages when alarm and composes info that is to be posted on the status bar by the Message Manager.
        /// </summary>
        /// <param name="msgInfo">Message received</param>
        private void LogMessages(string msgInfo)
        {

            var subMsgList = new List<string>(msgInfo.Split(':'));
            string msg;
            if (ApplicationProperties.ProductGroupId == ParameterText.OptionsManagerProductGroupIds.ProductGroupEchosounderString)
            {
                msg = "Depth: " + subMsgList[3] + "m, Source: " + subMsgList[0];
            }
            else
            {
                msg = "Range: " + subMsgList[2] + "m, Depth: " + subMsgList[3] + "m, Source: " + subMsgList[0] + ", PingNo: " + _lastPingNo;
            }

            if (!AlarmAlreadyIssued(_alarmMsgList, msg))
            {
                // NotifyNewMessage receives the message this call raises and links it to the
                // AlarmItem by ProfileId. The item must already be in _alarmItemListThisPing or
                // _activeAlarmItemList before this call, or its RelatedMessage stays null and it
                // cannot be acknowledged later.
                MsgLog.LogOperationalAlarmMessageByID("BCJ1", "Bottom Alarm: ", msg, true, false);
            }

        }

        /// <summary>
        /// Update profile activation dictionary and string
        /// Appending available profiles with activation state 1.
        /// </summary>
        /// <param name="profilesAvailable">String containing computed profiles.</param>
        private void UpdateProfileActivations(string profilesAvailable)
        {
            if (profilesAvailable == null)
            {
                return;
            }

            // Update profile activation dictionary with set values.
            var profileStatusList = new List<string>(_bottomProfileActivation.Value.Split(';'));
            foreach (string profileStatusString in profileStatusList)
            {
                var profileStatus = new List<string>(profileStatusString.Split(':'));
                if (profileStatus.Count > 1)
                {
                    // The value goes through Int16, so a state outside the short range throws.
                    _bottomProfileActivationDictionary[profileStatus[0]] = Convert.ToInt16(profileStatus[1]);
                }
            }

            List<string> availProfilesList;
            if (profilesAvailable != "")
            {
                availProfilesList = new List<string>(profilesAvailable.Split(';'));
            }
            else
            {
                availProfilesList = new List<string>(0);
            }

            // Update profile activation dictionary/parameter with available profiles.
            var newBottomProfileActivationDictionary = new Dictionary<string, int>(_bottomProfileActivationDictionary);

            // Remove profile not in new profiles list.
            foreach (var availProfile in _bottomProfileActivationDictionary.Keys)
            {
                // This checks for a substring of the whole available-profiles string. A profile id
                // contained in another id, such as "PV1" in "PV1-1", is kept.
                if (!profilesAvailable.Contains(availProfile))
                {
                    newBottomProfileActivationDictionary.Remove(availProfile);
                }
            }

            // Add profiles with alarm status set to 1 and remove alarm notrack status in connection with profile update.
            foreach (var newProfile in availProfilesList)
            {
                if (!_bottomProfileActivationDictionary.ContainsKey(newProfile))
                {
                    // Newly available profiles start with alarms enabled.
                    newBottomProfileActivationDictionary.Add(newProfile, (short)Enabler.Set);
                }
            }

            _bottomProfileActivationDictionary = newBottomProfileActivationDictionary;

            // Create new profile status string from dictionary
            var profileActivationString = "";

            foreach (var availProfile in _bottomProfileActivationDictionary.Keys)
            {
                var activationState = 0;
                _bottomProfileActivationDictionary.TryGetValue(availProfile, out activationState);
                profileActivationString += availProfile + ":" + activationState + ";";
            }

            // remove last ";"
            if (!string.IsNullOrEmpty(profileActivationString))
            {
                profileActivationString = profileActivationString.Remove(profileActivationString.Length - 1, 1);
            }


            if (!string.IsNullOrEmpty(profileActivationString))
            {
                _bottomProfileActivation.Update(profileActivationString);
            }
            else
            {
                // A single space is published when no profiles are available, not an empty string.
                _bottomProfileActivation.Update(" ");
            }

        }

        /// <summary>
        /// Update profile activation dictionary and string for active profiles after change
        /// of activation state.
        /// </summary>
        /// <param name="profileActivationString">String containing profiles and their activation state.</param>
        private void UpdateProfileActivationsState(string profileActivationString)
        {
            // Update profile activation dictionary with set values.
            var profileStatusList = new List<string>(profileActivationString.Split(';'));
            foreach (string profileStatusString in profileStatusList)
            {
                var profileStatus = new List<string>(profileStatusString.Split(':'));
                if (profileStatus.Count > 1)
                {
                    _bottomProfileActivationDictionary[profileStatus[0]] = Convert.ToInt16(profileStatus[1]);
                }
            }
        }


        #endregion
        #region Parameter events 

        /// <summary>
        /// Responds to parameter changes of alarm state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void BottomAlarmClientParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            // Debug force alarm
            if (args.Name == "Debug" && ((int)args.Value == 1))
            {
                _bottomAlarmState.Set((int)EnBottomAlarmState.enBottomAlarmStateOn);
                _bottomProfileActivation.Set("PH1-V:1");
                _bottomProfilesCausingAlarm.Set("PH1-V");
                _debug.Set(0);
                return;
            }

            if (args.Name == ParameterText.BottomProfiling.BottomAlarmStateString)
            {
                // When the alarm state goes off or disabled, the published causing profiles are
                // cleared and this client's messages are acknowledged.
                if (((int)args.Value == (int)EnBottomAlarmState.enBottomAlarmStateNotActive) || ((int)args.Value == (int)EnBottomAlarmState.enBottomAlarmStateDisabled))
                {
                    _bottomProfilesCausingAlarm.Set("");
                    AcknowledgeAlarms(_alarmMsgList);
                }
            }

        }

        /// <summary>
        /// Respons to parameter changing events. Checks if bottom alarm state has
        /// become active or non-active. Logs information when alarm turns on.
        /// Logs when acknowledged by user via parameter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void BottomAlarmClientParameterChanging(object sender, ParameterChangingEventArgs args)
        {
            // Log intended change to operator
            if (args.Name == ParameterText.BottomProfiling.BottomAlarmStateString)
            {
                if ((int)args.Value == (int)EnBottomAlarmState.enBottomAlarmStateNotActive || (int)args.Value == (int)EnBottomAlarmState.enBottomAlarmStateDisabled)
                {
                    // Only moves into or out of Disabled are logged and written to configuration,
                    // so that state survives a restart. On/Off changes are not persisted.
                    if (_bottomAlarmState != (int)EnBottomAlarmState.enBottomAlarmStateDisabled && (int)args.Value == (int)EnBottomAlarmState.enBottomAlarmStateDisabled)
                    {
                        MsgLog.LogMaintenanceMessage("Bottom Alarm system disabled");

                        ConfigStg.SetValue(ParameterText.BottomProfiling.BottomAlarmStateString, (int)EnBottomAlarmState.enBottomAlarmStateDisabled);

                    }
                    if (_bottomAlarmState == (int)EnBottomAlarmState.enBottomAlarmStateDisabled && (int)args.Value == (int)EnBottomAlarmState.enBottomAlarmStateNotActive)
                    {
                        MsgLog.LogMaintenanceMessage("Bottom Alarm system activated");

                        ConfigStg.SetValue(ParameterText.BottomProfiling.BottomAlarmStateString, (int)EnBottomAlarmState.enBottomAlarmStateNotActive);

                    }
                }

            }
            // Log intended sound status change to the operator
            if (args.Name == ParameterText.BottomProfiling.EnableMessageSoundString)
            {
                // Changing the sound setting while an alarm is on is logged as the operator
                // acknowledging it.
                if (_bottomAlarmState == (int)EnBottomAlarmState.enBottomAlarmStateOn)
                {
                    MsgLog.LogMaintenanceMessage("Bottom Alarm system alarm acknowledged");
                }
            }
        }
        #endregion
        #region IParameterSubscriber2 
        /// <summary>
        /// Interface method
        /// </summary>
        /// <param name="lCookie"></param>
        /// <param name="bstrAttribName"></param>
        /// <param name="vAttribValue"></param>
        /// <param name="pIUnkParam"></param>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
        }

        /// <summary>
        /// Interface method
        /// </summary>
        /// <param name="lCookie"></param>
        /// <param name="vPar"></param>
        /// <param name="dwlTime"></param>
        /// <param name="pIUnkParam"></param>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            // Profiles notification received when profiles available change.
            if (lCookie == _profilesAvailableCookie)
            {
                // This cookie check runs first, and the first matching branch wins. A notification
                // is handled by one branch only.
                string profilesAvailable = (string)vPar;
                UpdateProfileActivations(profilesAvailable);
                return;
            }
            // Bottom alarm status notification received when new notification available.
            if (lCookie == _bottomProfilesAlarmStatusLastPingCookie && _bottomAlarmState != (int)EnBottomAlarmState.enBottomAlarmStateDisabled)
            {
                _alarmStatus = (string)vPar;
                SetAlarmCondition(_alarmStatus);
                return;
            }
            // Bottom alarm profile activation changed.
            if (lCookie == ProfileActivationCookie)
            {
                string profileActivationString = (string)vPar;
                UpdateProfileActivationsState(profileActivationString);
                // The last ping status is re-evaluated with the new activation, so enabling or
                // disabling a profile takes effect without waiting for the next ping.
                if (_bottomAlarmState != (int)EnBottomAlarmState.enBottomAlarmStateDisabled)
                {
                    SetAlarmCondition(_alarmStatus);
                }
                return;
            }
            // Enable/disable sound
            if (lCookie == EnableSoundCookie)
            {
                // Turning sound off acknowledges all alarm messages issued by this client.
                int enableSoundValue = (int)vPar;
                if (enableSoundValue == (int)Enabler.Reset)
                {
                    AcknowledgeAlarms(_alarmMsgList);
                }
            }
        }
        #endregion
        #region IStatusMessageEventSink 

        /// <summary>
        /// Interface method.
        /// Updates list if new status message.
        /// </summary>
        /// <param name="pIStatusMessage"></param>
        public void NotifyNewMessage(IStatusMessage pIStatusMessage)
        {
            _alarmMsgList.Add(pIStatusMessage);

            foreach (var thisPingItem in _alarmItemListThisPing)
            {
                // This is a substring match, so a message for "PV1-1" also matches an item whose
                // ProfileId is "PV1". Items whose id appears in the text are all linked to the
                // same message.
                if (pIStatusMessage.MessageText.Contains(thisPingItem.ProfileId))
                {
                    thisPingItem.RelatedMessage = pIStatusMessage;
                }
            }
            foreach (var activeItem in _activeAlarmItemList)
            {
                if (pIStatusMessage.MessageText.Contains(activeItem.ProfileId))
                {
                    activeItem.RelatedMessage = pIStatusMessage;
                }
            }
        }
        #endregion
        #region IDataSourceObserver 

        /// <summary>
        /// Interface method (from IDataSourceObserver).
        /// Notify when changed source, which is relevant after updates.
        /// </summary>
        /// <param name="bstrServerApplication">Application that controls the topside at the moment.</param>
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            // The close is built with the old source name as the path prefix, and the new source
            // is stored before the new subscription is made.
            UnSubscribe();
            _dataSource = bstrServerApplication;
            // Subscribe again so the Profiles and last-ping status notifications come from the
            // application now controlling the topside.
            Subscribe();
        }
        #endregion

    }
}
