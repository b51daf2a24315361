using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.EchoSounderViews.RegionsManager.IntegrationControl
{
    /// <summary>
    /// IntegrationControl listens to parameters from a parameter server, and controls the maximum number of consecutive
    /// pings displayed in an echogram view. It will update the echogram by subscribing to an event
    /// </summary>
    public partial class IntegrationControlClient : IComponentRunControl, IIntegrationControlClient
    {
        /// <summary>
        /// Save the proxies created for cancellation at exit.
        /// </summary>
        Lornevia.CommonAndInterfaces.Utility.Parameter.User.ParameterProxySet _parameterSet;
        readonly LocalIntParameterProxy _integrationAxis = new LocalIntParameterProxy();
        readonly LocalIntParameterProxy _timeSpan = new LocalIntParameterProxy();
        readonly LocalIntParameterProxy _pingSpan = new LocalIntParameterProxy();
        readonly LocalIntParameterProxy _viewRatioParam = new LocalIntParameterProxy();
        /// <summary>
        /// Echogram2DView interface
        /// </summary>
        IEchogramWorld2View _echogramW2V;
        /// <summary>
        /// First ping shown in echogarm
        /// </summary>
        int _firstViewPing;
        /// <summary>
        /// Last ping shown in echogarm
        /// </summary>
        int _currentPing;
        /// <summary>
        /// This holds the last start sent through OnNewCalculate. It is used to suppress duplicate
        /// recalculation events.
        /// </summary>
        int _startPing = 1;
        IParameterProviderDN _integrationControl;
        double _viewRatio = 1.0;
        /// <summary>
        /// Create an instance of IntegrationControlClient class. It will set default values of parameters and
        /// subscribe to changes of the parameters
        /// </summary>
        public IntegrationControlClient()
        {
            //default values shows all pings

            _integrationAxis.SetValue((int)enumViewAxis.Screen);
            _integrationAxis.ValueChangeEvent += new ValueChangeEventHandler(integrationAxis_ValueChangeEvent);
            _viewRatioParam.ValueChangeEvent += new ValueChangeEventHandler(viewRatio_ValueChangeEvent);
            _pingSpan.ValueChangeEvent += new ValueChangeEventHandler(pingSpan_ValueChangeEvent);
            _timeSpan.ValueChangeEvent += new ValueChangeEventHandler(timeSpan_ValueChangeEvent);
        }

        void viewRatio_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Each step of the parameter halves the share of the visible pings that is integrated:
            // 0 gives 1.0, 1 gives 0.5 and 2 gives 0.25.
            _viewRatio = Math.Pow(2.0, -(int)args.parameterValue);
            //Update the range if the start ping depends on viewRatio
            if ((int)enumViewAxis.Screen == _integrationAxis.GetValue())
            {
                NewFirstViewRatio();
            }
        }

        void integrationAxis_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
			//Have to check the axis as well
            switch ((enumViewAxis)_integrationAxis.GetValue())
            {
                case enumViewAxis.TimeAxis:
                    NewCurrentTime();
                    break;
                case enumViewAxis.PingNumber:
                    NewCurrentPing();
                    break;
                default:
                    NewFirstViewRatio();
                    break;
            }
        }

        void pingSpan_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if ((int)enumViewAxis.PingNumber == _integrationAxis.GetValue())
            {
                NewCurrentPing();
            }
        }

        void timeSpan_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if ((int)enumViewAxis.TimeAxis == _integrationAxis.GetValue())
            {
                NewCurrentTime();
            }
        }

        void NewCurrentPing()
        {
            // The span is capped at the ping buffer length, so the start never lies further back
            // than the buffered pings. For example, current 500 with a span of 100 gives 400.
            int newStart = _currentPing - Math.Min(EchogramConstDefines.PingBufferLength, _pingSpan.GetValue());
            // This skips raising NewCalculateStart when the start is unchanged, so listeners only
            // recalculate on a real change.
            if (newStart == _startPing)
            {
                //Nothing to do
                return;
            }
            OnNewCalculate(newStart);
        }
        void NewCurrentTime()
        {
            // Time-based spans need the echogram's ping-to-time mapping. Without an echogram,
            // nothing happens.
            if (null != _echogramW2V)
            {
                // The out value is checked to detect a failed lookup. A negative value means the
                // current ping has no known time.
                Int32 pingNumber;
                UInt64 pingTime;
                pingTime = _echogramW2V.Ping2Time(_currentPing, 0u, out pingNumber);
                if (pingNumber < 0)
                {
                    MsgLog.LogDebugMessage("Failed to find time of cuttent ping " + _currentPing);
                    return;
                }
                // The time span is in seconds, and the factor of 10,000,000 turns it into the
                // 100-nanosecond units that the time returned by Ping2Time is compared in. The
                // subtraction is unsigned, so a span longer than the current ping's time wraps
                // around instead of going negative.
                pingTime = pingTime - (ulong)(_timeSpan.GetValue() * 10000000L);
                // Max keeps the start within the ping buffer, even when the time lookup gives an
                // older ping.
                int newStart = Math.Max(_currentPing - EchogramConstDefines.PingBufferLength, (int)_echogramW2V.Time2Ping(pingTime, 0u, out pingNumber));
                if (newStart == _startPing)
                {
                    //Nothing to do
                    return;
                }
                OnNewCalculate(newStart);
            }
        }

        void NewFirstViewRatio()
        {
            // The integrated share is the view ratio times the visible ping count, capped by the
            // buffer. For example, current 1000, first 600 and ratio 0.5 give 1000 - 200 = 800.
            int newStart = _currentPing - Math.Min(EchogramConstDefines.PingBufferLength,(int)(_viewRatio * (_currentPing - _firstViewPing)));

            if (newStart == _startPing)
            {
                //Nothing to do
                return;
            }
            OnNewCalculate(newStart);
        }
        /// <summary>
        /// Eventhandler for StartEventArgs class, a ping number of the first ping
        /// that should be displayed in the echogram
        /// </summary>
        public event EventHandler<StartEventArgs> NewViewStart;
        internal void OnNewViewStart(int start)
        {
            EventHandler<StartEventArgs> handler = NewViewStart;
            if (handler != null)
            {
                handler(this, new StartEventArgs(start));
            }
        }

        /// <summary>
        /// Set first ping to display in echogram. This method should be called from the echogram at startup and before every
        /// redraw of the echogram
        /// </summary>
        /// <param name="first">First ping to display</param>
        public void FirstViewPing(int first)
        {
            _firstViewPing = first;
            // Only the screen-share mode depends on the first visible ping. The ping and time
            // modes are computed from the current ping alone.
            switch ((enumViewAxis)_integrationAxis.GetValue())
            {
                case enumViewAxis.PingNumber: //Nothing to do
                    break;
                case enumViewAxis.TimeAxis: //Nothing to do
                    break;
                default:
                    NewFirstViewRatio();
                    break;
            }
            // The view start is raised on every call, whether or not the integration start
            // changed.
            OnNewViewStart(first);
        }

        /// <summary>
        /// Set last ping to display in echogram
        /// </summary>
        /// <param name="current">Last ping to display</param>
        public void CurrentPing(int current)
        {
            _currentPing = current;
            // In screen mode nothing is recalculated here. That mode updates when FirstViewPing is
            // called before the redraw.
            switch ((enumViewAxis)_integrationAxis.GetValue())
            {
                case enumViewAxis.TimeAxis:
                    NewCurrentTime();
                    break;
                case enumViewAxis.PingNumber:
                    NewCurrentPing();
                    break;
                default:
                    //Do Nothing
                    break;
            }
        }

        /// <summary>
        /// NewCalculateStart event used between EchogramModel and its Repository, EchoDataModel
        /// Is raised when new integration time span settings are received
        /// </summary>
        public event EventHandler<StartEventArgs> NewCalculateStart;
        internal void OnNewCalculate(int start)
        {
            EventHandler<StartEventArgs> handler = NewCalculateStart;
            if (handler != null)
            {
                handler(this, new StartEventArgs(start));
            }
            // _startPing is updated only after the handlers have run. Handlers that read state
            // during the event still see the previous start.
            _startPing = start;
        }

        /// <summary>
        /// Add an echogram to be subscribed for new calculations parameters changes
        /// </summary>
        /// <param name="echogramW2V"></param>
        public void AddEchogram(IEchogramWorld2View echogramW2V)
        {
            if (null != echogramW2V)
            {
                _echogramW2V = echogramW2V;
                // The echogram gets a back reference so it can call FirstViewPing and CurrentPing
                // on this client.
                _echogramW2V.IntegrationControlClient = this;

            }
        }

        #region IComponentRunControl Members
        public bool AcquireServices(IServiceProvider integrator)
        {
            _parameterSet = new ParameterProxySet(integrator.GetService(typeof(IParameterServerDN)));
            InitializeParameters();
            return true;
        }

        private void InitializeParameters()
        {
            string basePath =  "WindowManager/" + ScreenManagement2.ModeControlString + "/IntegrationControl/";

            _parameterSet.Add(_integrationAxis.Initialize(basePath + EKText.HorizontalAxisString));
            _parameterSet.Add(_timeSpan.Initialize(basePath + EKText.TimeSpanString));
            _parameterSet.Add(_pingSpan.Initialize(basePath + EKText.PingSpanString));
            //Always subscribe to new modifications from other module

            _parameterSet.Add(_viewRatioParam.Initialize(basePath + "ViewRatio"));
            // The subscription is made only after all four proxies have been added to the set, so
            // it covers every parameter.
            _parameterSet.Subscribe("Local");
        }

        public bool ReleaseServices()
        {
            //Stop listen for events from parameter server
            if (_integrationControl != null)
            {
                _integrationAxis.CloseSubscriptionEx(_integrationControl,EKText.HorizontalAxisString);
                _timeSpan.CloseSubscriptionEx(_integrationControl,EKText.TimeSpanString);
                _pingSpan.CloseSubscriptionEx(_integrationControl,EKText.PingSpanString);
                _viewRatioParam.CloseSubscriptionEx(_integrationControl,"ViewRatio");
                _integrationControl = null;
            }

            //Release parameter set
            if (_parameterSet != null)
            {
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }

            _echogramW2V = null;
            return true;
        }
        #endregion

        /// <summary>
        /// Set which parameter container to use for setting and listening to parameter changes
        /// </summary>
        /// <param name="integrationControl"></param>
        public void SetControl(IParameterProviderDN integrationControl)
        {
            // The provider is kept so ReleaseServices can close these same subscriptions later.
            _integrationControl = integrationControl;
            _integrationAxis.SubscribeEx(integrationControl, EKText.HorizontalAxisString);
            _timeSpan.SubscribeEx(integrationControl, EKText.TimeSpanString);
            _pingSpan.SubscribeEx(integrationControl, EKText.PingSpanString);
            _viewRatioParam.SubscribeEx(integrationControl, "ViewRatio");
        }
    }
}
