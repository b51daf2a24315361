#region Using directives

using System;
using System.Diagnostics;

// these are ESSENTIAL
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
#endregion


namespace Lornevia.StatusAndDebugMessageManagement.StatusMessageEventLogRouter
{
	/// <summary>
	/// Routes new status messages to the Windows event log, subscribing only to the type bits in
	/// _subscribedMessageTypes; acknowledgements and deletions are ignored.
	/// </summary>
	public class StatusMessageEventLogRouter : ParameterProviderComponent, IStatusMessageEventLogRouter, IStatusMessageEventSink2
	{    
        IStatusMessageLogger _statusMessageLogger = null;
        private string _appID = "Lornevia-application";
        private uint _subscribedMessageTypes = (uint)(MessageType.Error | MessageType.Warning | MessageType.SystemAlarm | MessageType.OperationalAlarm);
        
        /// <summary>
        /// Flag values; a message's Type may combine several bits, so tests use bitwise AND.
        /// </summary>
        private enum MessageType
        {
            Debug = 0x0001,
	        Error = 0x0002,
	        SystemAlarm = 0x0004,
	        OperationalAlarm = 0x0008,
	        Warning = 0x0010,
	        Information = 0x0020
        }

		#region Constructor

        public StatusMessageEventLogRouter() : base()
		{	
		    	base.ComponentName = "StatusMessageEventLogRouter";
		}

		#endregion  Constructor

        // Load parameters and initialize default values
        protected override bool OnLoadConfiguration()
        {
            IHierarchicalParameterStg2 cfg = null;

            if (ConfigStg != null)
            {
                cfg = ConfigStg as IHierarchicalParameterStg2;
            }

            if (cfg != null)
            {
                // The stored value is read as int and cast back to uint, so any bit set in the
                // setting is kept, including bits outside the MessageType values; a missing key
                // keeps the current mask as default.
                int value = cfg.GetValue("MessageCodes2Route", (int)_subscribedMessageTypes);

                _subscribedMessageTypes = (uint)value;
            }

            return base.OnLoadConfiguration();
        }
        
        /// This is where we locate & connect to all the services we need that are NOT part
        /// of the component hosting system. i.e., services NOT provided by the Integrator class.
        protected override bool OnAcquireServices()
        {
            try
            {
                MsgLog.Initialize(Integrator);                 
                _statusMessageLogger = LocateService<IStatusMessageLogger>();

                if (_statusMessageLogger != null)
                {
                    // The mask is fixed at subscription time, so it must be loaded in
                    // OnLoadConfiguration before services are acquired; changing it later has no
                    // effect until the client is re-added.
                    _statusMessageLogger.AddEventClient(this, _subscribedMessageTypes, null);
                }
                else
                {
                    MsgLog.LogWarningMessageByID("BBF1", "Unable to connect to Status Message Logger, no messages will be forwarded to the Event Log", "");
                }


                // connect to OptionsManager and try to fetch the Application ID name
                IOptionsManager optionsmgr = LocateService<IOptionsManager>();
                if (optionsmgr != null)
                {
                    // Stays "Lornevia-application" when no options manager is found. Messages
                    // already routed before this line would be filed under that name, as would a
                    // source created with it.
                    _appID = optionsmgr.ProductGroupId + " - " + optionsmgr.ProductName;
                }

                return true;
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Exception in StatusMessageEventLogRouter. " + e.Message);
                return false;
            }
        }// OnAcquireServices()

        protected override bool OnReleaseServices()
        {
            if (_statusMessageLogger != null)
            {
                // Unsubscribes so no notifications arrive after release; the null check makes
                // repeated release calls harmless.
                _statusMessageLogger.RemoveEventClient(this);
                _statusMessageLogger = null;
            }

            return true;	
        }

        protected override bool OnStart() 
        { 
            return base.OnStart(); 
        }

        protected override bool OnStop() 
        { 
            return true; 
        }

        
        #region IStatusMessageEventSink

        public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
        {}

        public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
        {}
        
        public void NotifyNewMessage(IStatusMessage pIStatusMessage)
        {
            RouteMessageToEventLog(pIStatusMessage);
        }

        #endregion IStatusMessageEventSink


        private void RouteMessageToEventLog(IStatusMessage pIStatusMessage)
        {
            try
            {
                string sOrigin = "Application";
                // Creating the source needs administrator rights; without them SourceExists or
                // CreateEventSource throws and the message is dropped into the debug log below.
                if (!EventLog.SourceExists(_appID))
                {
                    // if we are running under admin rights, create the event source
                    // if we are running without admin rights, we should receive an exception here
                    EventLog.CreateEventSource(_appID,sOrigin);
                }

                // output to eventlog
                if ((pIStatusMessage.Type & (uint)MessageType.Error) > 0)
                {
                    // Error wins over any other bits set in the same message, so Error|Warning is
                    // logged as an error.
                    EventLog.WriteEntry(_appID, pIStatusMessage.MessageText, EventLogEntryType.Error);
                }
                else
                {
                    // others are routed as warnings
                    EventLog.WriteEntry(_appID, pIStatusMessage.MessageText, EventLogEntryType.Warning);
                }
            }
            catch (Exception e)
            {
                // Failures are swallowed so a logging problem never propagates back into the
                // status message logger's notification call.
                MsgLog.LogDebugMessage("Exception when writing to EventLog. " + e.Message);
            }
        }
	}
}
