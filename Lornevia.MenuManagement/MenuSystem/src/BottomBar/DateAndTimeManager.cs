/*
 * Keeps a bottom-bar date and time string and tooltip text, and raises OnDateAndTimeChanged each
 * time the string is set. The time comes from an ITimeServer when one is located, otherwise from
 * the local clock, and a one-second DispatcherTimer refreshes it while the operation mode is
 * inactive. The mode comes from a workspace data model's OperationEvent, with ping times from
 * IPingInfoController, or, when no workspace data model is located, from parameters subscribed on
 * a parameter server. In normal, replay and simulation modes the timer is stopped and the text
 * follows ping times. UpdateTime picks its prefix and tooltip from _operation, so the mode must be
 * stored before it is called.
 */
using System;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.MenuManagement.Properties;

using IPingInfoController = Lornevia.CommonAndInterfaces.ManagedInterfaces.IPingInfoController;
using IWorkspaceDataModel = Lornevia.CommonAndInterfaces.ManagedInterfaces.IWorkspaceDataModel;
using PingInfoEventArgs = Lornevia.CommonAndInterfaces.ManagedInterfaces.PingInfoEventArgs;
using OperationMode = Lornevia.CommonAndInterfaces.ManagedInterfaces.OperationMode;
using OperationEventArgs = Lornevia.CommonAndInterfaces.ManagedInterfaces.OperationEventArgs;
using OperationControlText = Lornevia.CommonAndInterfaces.Interop.ParameterText.SounderOperation;
using ValueChangeEventArgs = Lornevia.CommonAndInterfaces.ManagedInterfaces.ValueChangeEventArgs;

namespace Lornevia.MenuManagement.BottomBar
{
    public class DateAndTimeManager
    {
        /// <summary>
        /// DispatcherTimer raises Tick on the dispatcher of the thread that creates this object, so
        /// timer-driven updates and the change event run on that thread.
        /// </summary>
        private readonly DispatcherTimer _dateAndTimeTimer = new DispatcherTimer();

        private readonly ParameterProxy _parameterPingTime = new ParameterProxy();
        private readonly StringParameterProxy _parameterOperation = new StringParameterProxy();
        private ParameterProxySet _paramSet;

        /// <summary>
        /// Only used as the argument to _paramSet.Subscribe on the parameter-server path.
        /// </summary>
        private string _serverApplicationPrefix = "Local";
        private string _toolTipTime = Resources.ToolTipTime;
        private string _toolTipPingTime = Resources.ToolTipPingTime;
        private string _toolTipReplayTime = Resources.ToolTipReplayTime;
        private string _toolTipSimulationTime = Resources.ToolTipSimulationTime;
        
        public delegate void DateAndTimeChanged(object sender, EventArgs e);
        
        public event DateAndTimeChanged OnDateAndTimeChanged;

        /// <summary>
        /// Chooses the prefix and tooltip in UpdateTime and whether the timer runs; written by both
        /// mode handlers.
        /// </summary>
        private OperationMode _operation;

        private string _dateAndTime = "";

        public bool UseUTC { get; set; }

        private readonly ITimeServer _timeServer;

        public DateAndTimeManager(IServiceLocator locator)
        {
            _timeServer = locator.LocateService(typeof(ITimeServer)) as ITimeServer;

            // UseUTC still has its default false here, so GetTime returns local-kind time and
            // ToLocalTime leaves it unchanged; "G" gives the culture's general date with long
            // time.
            var dt = GetTime();
            dt = dt.ToLocalTime();

            DateAndTime = dt.ToString("G");   // Initially set to date and time as short string
            UseUTC = false;


            // Start the time updating timer
            _dateAndTimeTimer.Interval = new TimeSpan(0, 0, 1);
            _dateAndTimeTimer.Tick += DateAndTimeTimerTick;
            // The timer starts whatever the mode; the direct handler call below stops it again if
            // the current mode is not inactive.
            _dateAndTimeTimer.Start();

            var workspaceDataModel = locator.LocateService(typeof(IWorkspaceDataModel)) as IWorkspaceDataModel;
            if (workspaceDataModel != null)
            {
                var pingInfo = workspaceDataModel.ServiceRepository.Resolve<IPingInfoController>();
                if (pingInfo != null)
                {
                    pingInfo.PingInfoEvent += PingInfo_PingInfoEvent;
                }

                workspaceDataModel.OperationEvent += WorkspaceDataModel_OperationEvent;

                // Applies the mode already active at construction, so the timer state and text are
                // right before any OperationEvent fires; the null sender is not used by the
                // handler.
                WorkspaceDataModel_OperationEvent(null, new OperationEventArgs(workspaceDataModel.GetOperationMode()));
            }
            else
            {
                var param = locator.LocateService(typeof(IParameterServer)) as IParameterServer;
                InitializeParameters(param);
            }

        }

        /// <summary>
        /// Only refreshes the cached strings; the current ToolTipText keeps the old language until
        /// the next UpdateTime.
        /// </summary>
        public void LanguageChanged()
        {
            _toolTipTime = Resources.ToolTipTime;
            _toolTipPingTime = Resources.ToolTipPingTime;
            _toolTipReplayTime = Resources.ToolTipReplayTime;
            _toolTipSimulationTime = Resources.ToolTipSimulationTime;
        }
        private void InitializeParameters(IParameterServer parameterServer)
        {
            try
            {
                _paramSet = new ParameterProxySet(parameterServer);

                _paramSet.Add(_parameterPingTime.Initialize("TransceiverMgr/PingTime"));
                _paramSet.Add(_parameterOperation.Initialize("OperationControl/MainOperation"));

                _parameterPingTime.ValueChangeEvent += ParameterPingTimeValueChangeEvent;
                _parameterOperation.ValueChangeEvent += ParameterOperationValueChangeEvent;

                // Any exception in this setup is only logged, leaving the manager running on the
                // one-second timer with whatever mode it already had.
                _paramSet.Subscribe(_serverApplicationPrefix);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Failed in MenuManager.InitializeParameters: " + ex);
            }
        }

        /// <summary>
        /// A time-server value is a file time (100-nanosecond ticks) converted to UTC or local kind
        /// according to UseUTC.
        /// </summary>
        private DateTime GetTime()
        {
            if (_timeServer == null)
                return UseUTC ? DateTime.Now.ToUniversalTime() : DateTime.Now;
            else
            {
                var t = _timeServer.GetFileTimeAsLong();
                return UseUTC ? DateTime.FromFileTimeUtc(t) : DateTime.FromFileTime(t);
            }
        }
        private void UpdateTime(DateTime dateTime)
        {
            var zone = UseUTC ? " (UTC)" : "";
            // Short date in the current culture, three spaces, then 24-hour time, for example "…
            // 14:05:09".
            string shortTime = dateTime.ToShortDateString() + dateTime.ToString("   HH:mm:ss");

            // There is no default branch, so a mode not listed here leaves both texts unchanged.
            switch (_operation)
            {
                case OperationMode.MODE_INACTIVE:
                    DateAndTime = shortTime;
                    ToolTipText = _toolTipTime + ": " + dateTime.ToString("d MMM yyyy") + "   " + dateTime.ToLongTimeString() + zone;
                    break;
                case OperationMode.MODE_NORMAL:
                    DateAndTime = "P: " + shortTime;
                    // The ping-driven modes add ".ff", showing hundredths of a second in the
                    // tooltip.
                    ToolTipText = _toolTipPingTime + ": " + dateTime.ToString("d MMM yyyy") + "   " + dateTime.ToString("HH:mm:ss.ff") + zone;
                    break;
                case OperationMode.MODE_REPLAY:
                    DateAndTime = "R: " + shortTime;
                    ToolTipText = _toolTipReplayTime + ": " + dateTime.ToString("d MMM yyyy") + "   " + dateTime.ToString("HH:mm:ss.ff") + zone;
                    break;
                case OperationMode.MODE_SIMULATION:
                    DateAndTime = "S: " + shortTime;
                    ToolTipText = _toolTipSimulationTime + ": " + dateTime.ToString("d MMM yyyy") + "   " + dateTime.ToString("HH:mm:ss.ff") + zone;
                    break;
            }
        }

        private void ParameterPingTimeValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;
            // The parameter is read as milliseconds and scaled by 10,000 ticks per millisecond
            // into file-time units: 1500 becomes 15,000,000 ticks, 1.5 seconds after the file-time
            // epoch.
            var t = TimeSpan.TicksPerMillisecond * (long)Convert.ToUInt64(args.parameterValue);
            UpdateTime(UseUTC ? DateTime.FromFileTimeUtc(t) : DateTime.FromFileTime(t));
        }

        private void ParameterOperationValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;

            // A value matching none of the four strings leaves the mode and the timer unchanged.
            if (args.parameterValue.ToString() == OperationControlText.InactiveString)
            {
                _operation = OperationMode.MODE_INACTIVE;
                _dateAndTimeTimer.Start();
            }
            else if (args.parameterValue.ToString() == OperationControlText.NormalString)
            {
                _operation = OperationMode.MODE_NORMAL;

                _dateAndTimeTimer.Stop();
                // With the timer stopped, one immediate update shows the current time until ping
                // times arrive.
                UpdateTime(GetTime());
            }
            else if (args.parameterValue.ToString() == OperationControlText.ReplayString)
            {
                _operation = OperationMode.MODE_REPLAY;

                _dateAndTimeTimer.Stop();
                // Replay shows a placeholder instead of the clock; UpdateTime is not called, so
                // ToolTipText keeps its previous value.
                DateAndTime = "R: -.-.----  --:--:--";
            }
            else if (args.parameterValue.ToString() == OperationControlText.SimulationString)
            {
                _operation = OperationMode.MODE_SIMULATION;

                _dateAndTimeTimer.Stop();
                UpdateTime(GetTime());
            }
        }

        /// <summary>
        /// Same mode handling as ParameterOperationValueChangeEvent but driven by the enum; also
        /// called directly by the constructor.
        /// </summary>
        private void WorkspaceDataModel_OperationEvent(object sender, OperationEventArgs e)
        {
            _operation = e.OperationMode;
            switch (_operation)
            {
                case OperationMode.MODE_INACTIVE:
                    _dateAndTimeTimer.Start();
                    break;
                case OperationMode.MODE_NORMAL:
                    _dateAndTimeTimer.Stop();
                    UpdateTime(GetTime());
                    break;
                case OperationMode.MODE_REPLAY:
                    _dateAndTimeTimer.Stop();
                    DateAndTime = "R: -.-.----  --:--:--";
                    break;
                case OperationMode.MODE_SIMULATION:
                    _dateAndTimeTimer.Stop();
                    UpdateTime(GetTime());
                    break;
            }
        }

        private void PingInfo_PingInfoEvent(object sender, PingInfoEventArgs e)
        {
            // PingTime is taken as a file time, like the time server's value, and updates the text
            // in whatever mode is current.
            UpdateTime(UseUTC ? DateTime.FromFileTimeUtc((long) e.PingTime) : DateTime.FromFileTime((long) e.PingTime));
        }

        private void DateAndTimeTimerTick(object sender, EventArgs e)
        {
            UpdateTime(GetTime());
        }
        /// <summary>
        /// Set only by UpdateTime; it raises no change event of its own.
        /// </summary>
        public string ToolTipText { get; set; }
            
        public string DateAndTime
        { 
            get { return _dateAndTime;}
            private set
            {
                _dateAndTime = value;

                // Raised on every set, even when the text is unchanged (once a second while
                // inactive), and with null EventArgs, so handlers must not use e.
                if (OnDateAndTimeChanged != null)
                    OnDateAndTimeChanged(this, null);
            }
        }
    }
}
