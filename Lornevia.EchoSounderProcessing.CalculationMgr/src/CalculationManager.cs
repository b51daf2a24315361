/*
 * Decides where calculation (log) intervals begin and end along a chosen horizontal axis (ping
 * number, vessel distance or time) and announces each boundary to the screen manager and to
 * NewLogInterval subscribers. The constructor registers the interval and grid parameters and their
 * change handlers. OnAcquireServices then locates peer services and binds proxies to the
 * transceiver manager's vessel distance and ping number. From then on, each vessel distance change
 * runs VesselDistance_ValueChangeEvent, which compares the current position, time or ping with the
 * next tick and opens a new interval. SetLogInterval and GetLogInterval are a flag-coded entry
 * point for starting, restarting and querying runs, while grid parameter changes set a shared
 * _gridChanged flag that the flag 16 request checks before recalculating. Settings persist through
 * LoadState_r and SaveState_r.
 */
using System;
using System.Linq;
using System.Globalization;


using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.RegionManagement;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.Interop.SurveyManagement;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;

using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

using Lornevia.CommonAndInterfaces.Interop.EsTopMenuManagement;


namespace Lornevia.EchoSounderProcessing.CalculationMgr
{
/// <summary>
/// Component that specifies where to calculate data
/// </summary>
    public class CalculationManager : ParameterProviderComponent
          , IPersistStateDN
          , ICalculationManager
          , ICalculationManager2
          , IDataSourceObserver
    {
        /// <summary>
        /// Service references located in OnAcquireServices and cleared in OnReleaseServices; most
        /// uses test them for null and skip the step, so a missing service suppresses messages
        /// rather than failing.
        /// </summary>
        private IParameterServerDN _paramServer;
        private ICommandTarget _screenManager = null;
        private IParameterProvider _surveyMgr = null;
        private ISurveyDatabaseManager3 _surveyDatabase = null;

        /// <summary>
        /// Set in OnAcquireServices when the global configuration's AppName matches one specific
        /// value; while true, the horizontal axis type is neither loaded nor saved with the state.
        /// </summary>
        private bool _bPostProcessingSystem = false;

         // Grid calculations
            private ParameterProxySet _paramSet = null;
            /// <summary>
            /// Minimum processing depth, written only by SetLogInterval flag 4 on grid channel 1
            /// and persisted as whole tenths.
            /// </summary>
            private double _minProcessDepth = 0;
            /// <summary>
            /// Proxies bound to the transceiver manager's vessel distance and ping number in
            /// InitializeParameters; every change of the distance proxy drives the interval logic,
            /// and the ping proxy is read from it.
            /// </summary>
            private readonly DoubleParameterProxy _vesselDistance = new DoubleParameterProxy();
            private readonly IntParameterProxy _pingNumber = new IntParameterProxy();
            /// <summary>
            /// Selects which interval rule VesselDistance_ValueChangeEvent applies; compared
            /// against enumViewAxis values, with any unmatched value other than 8 handled as ping
            /// number.
            /// </summary>
            private readonly IntParameter _intervalType = new IntParameter();
            private readonly DoubleParameter _distanceSpan = new DoubleParameter();
            private readonly IntParameter _timeintervalUnit = new IntParameter();
            private readonly IntParameter _distanceintervalUnit = new IntParameter();
            private readonly IntParameter _displayGrid = new IntParameter();
            private readonly IntParameter _pingSpan = new IntParameter();
            /// <summary>
            /// Time span in 100-ns ticks, the same unit DateTime.FromFileTime reads from
            /// _currentTime; the default 300 * 10000000 is 300 seconds.
            /// </summary>
            private readonly LongLongParameter _timeSpan = new LongLongParameter();
            private readonly IntParameter _gridSetting = new IntParameter();
            private readonly DoubleParameter _pelagicChannelThickness = new DoubleParameter();
            private readonly DoubleParameter _bottomChannelThickness = new DoubleParameter();
            private readonly DoubleParameter _pelagicChannelMax = new DoubleParameter();
            private readonly DoubleParameter _bottomChannelMax = new DoubleParameter();
            /// <summary>
            /// Minutes mirror of _timeSpan, kept in step by TimeSpan_ValueChanged and the only time
            /// span shown to the user through its visibility attribute.
            /// </summary>
            private readonly DoubleParameter _timeSpanMinutes = new DoubleParameter();
            private readonly IntParameter _debugFlag = new IntParameter();
            /// <summary>
            /// Stepped through started, finished and not active around the master start message and
            /// database commit of flag 14.
            /// </summary>
            private readonly IntParameter _progressIndicator = new IntParameter();
            /// <summary>
            /// Sequence number of the current log interval: set to 1 when a run starts, incremented
            /// at each new interval and reset to 0 by the closing review of flag 19.
            /// </summary>
            private readonly IntParameter _logInterval = new IntParameter();

            /// <summary>
            /// Next vessel distance at which a new interval opens; the initial -1 lets the first
            /// distance event either realign it or open an interval.
            /// </summary>
            private double _nextDistanceTic = -1.0;
            /// <summary>
            /// _currentTime holds the parameter time of the latest distance event; _nextTimeTic of
            /// 0 means the time grid has not yet been aligned.
            /// </summary>
            private ulong _currentTime = 0;
            private ulong _nextTimeTic = 0;
            /// <summary>
            /// Set by any grid or interval parameter handler; flag 16 recalculates only when it is
            /// set and clears it, and flag 12 also clears it.
            /// </summary>
            private bool _gridChanged = false;
            /// <summary>
            /// Run state: 0 before any start, 1 once armed by SetLogInterval flag 3, 11 or 16, and
            /// 2 after the next distance event has sent MasterTerm and opened interval 1.
            /// </summary>
            private short _started = 0;
            /// <summary>
            /// Last ping of a run; 10000000 serves as the "no limit" value. Flag 13 sets it, and
            /// reaching it sends MasterRun and restores the no-limit value.
            /// </summary>
            private int _maxPingNumber = 10000000;

        /// <summary>
/// Constructor 
/// </summary>
        public CalculationManager()
        {
            // initialize the component
            // ------------------------
            // 1) set its name
            // 
            ComponentName = EKText.CalculationManagerString;

            // 2) initialize its parameters
            // ----------------------------
             Add(_intervalType.Initialize(EKText.HorizontalAxisString,
              "Axis type defining length of calculation interval",
              (int)enumViewAxis.axisPingNumber));

            // Distance span starts hidden (visible 0) while ping span starts visible, matching the
            // initial ping number axis; IntervalType_ValueChanged later swaps the flags.
            Add(_distanceSpan.Initialize(EKText.DistanceSpanString,
              "Calculation interval if distance is selected in nmi",
              1.0, 0.0, 10001.0, 1.0));
            _distanceSpan.AddAttribute(ParamAttributes.VisibleString, 0);

            Add(_pingSpan.Initialize(EKText.PingSpanString,
              "Calculation interval if ping numbers is selected",
              200, 0, 10000, 200));
            _pingSpan.AddAttribute(ParamAttributes.VisibleString, 1);

            // Default 300 s, maximum 250 min expressed in ticks (250 * 60 * 10000000), so the
            // range lines up with the 0 to 250 minutes of _timeSpanMinutes.
            Add(_timeSpan.Initialize(EKText.TimeSpanString,
              "Calculation interval if time is selected",
              300ul * 10000000, 0ul, 250ul * 60 * 10000000, 300ul * 10000000));

            // Its name is the time span name with "Minutes" appended, so both parameters can be
            // registered side by side.
            Add(_timeSpanMinutes.Initialize(EKText.TimeSpanString + "Minutes",
      "Calculation interval if time is selected",
      5.0, 0.0, 250.0, 5.0));
            _timeSpanMinutes.AddAttribute(ParamAttributes.VisibleString, 0);

            Add(_distanceintervalUnit.Initialize(EKText.DistanceIntervalUnitString,
              "Unit if distance is selected",
              0));

            // Default unit is minutes from enumHorizontalUnit.
            Add(_timeintervalUnit.Initialize(EKText.TimeIntervalUnitString ,
              "Unit if distance is selected",
              (int)enumHorizontalUnit.HUnitMinutes));

            Add(_gridSetting.Initialize(EKText.GridSettingString,
              "Display Setting for grid",
              (int)enumGridSetting.GridSettingSameAsPingLogInterval));

            // The pelagic pair sets the surface grid's depth resolution and maximum depth, and the
            // bottom pair sets the bottom grid's resolution and range above the bottom; each
            // change marks the grid as changed.
            Add(_pelagicChannelThickness.Initialize(EKText.PelagicChannelThicknessString,
              "Depth resolution of grid in surface view",
              50));

            Add(_bottomChannelThickness.Initialize(EKText.BottomChannelThicknessString,
              "Depth resolution of grid in bottom view",
              2));

            Add(_pelagicChannelMax.Initialize(EKText.PelagicChannelMaxString,
              "Max depth of grid in surface view",
              500.0));

            Add(_bottomChannelMax.Initialize(EKText.BottomChannelMaxString,
              "Max range over bottom of grid in in bottom view",
              15.0));

            Add(_debugFlag.Initialize("Debug",
              "Enable output of debug messages",
              0));

            Add(_progressIndicator.Initialize("ProgressIndicator",
                "Indicates progress of database storage",
                0));

            Add(_displayGrid.Initialize(EKText.DisplayGridString,
              "Display grid relative to database grid",
              (int)enumXYGridType.XYGridApplProcessingSettings));

            // Published so other components can follow the running log interval sequence number
            // kept in _logInterval.
            Add(_logInterval.Initialize("NewLogInterval",
              "Current log interval sequence number",
              0));

            // Initialize paramater attributes
            // -
            _distanceSpan.ValueChanged += new ValueChangedHandler<double>(this.GridParamChanged);
            // All grid geometry handlers only set _gridChanged; the recalculation itself waits for
            // a flag 16 request.
            _pelagicChannelThickness.ValueChanged += new ValueChangedHandler<double>(this.GridParamChanged);
            _bottomChannelThickness.ValueChanged += new ValueChangedHandler<double>(this.GridParamChanged);
            _pelagicChannelMax.ValueChanged += new ValueChangedHandler<double>(this.GridParamChanged);
            _bottomChannelMax.ValueChanged += new ValueChangedHandler<double>(this.GridParamChanged);
            _pingSpan.ValueChanged += new ValueChangedHandler<int>(this.GridIntValueChanged);
            // The interval type handler also toggles span visibility and notifies NewLogInterval
            // subscribers of the new axis.
            _intervalType.ValueChanged += new ValueChangedHandler<int>(this.IntervalType_ValueChanged);
            // Keeps _timeSpanMinutes in step with every tick-based time span change.
            _timeSpan.ValueChanged += new ValueChangedHandler<ulong>(this.TimeSpan_ValueChanged);
            // Runs after all handlers are attached, so a change notification from Update reaches
            // IntervalType_ValueChanged and the visibility flags follow the vessel distance axis.
            _intervalType.Update((int)enumViewAxis.axisVesselDistance);
        }

        /// <summary>
/// Called from component after successful initialization, fill in to acquire required services
/// </summary>
/// <returns>True if ok</returns>
        protected override bool OnAcquireServices()
        {
            // Receives the global configuration, which decides whether this is a post-processing
            // system.
            Object cfgObj = null;
            try
            {
                // get a pointer (and inform the user if problems)
                // 
                MsgLog.Initialize(this.LocateService<IStatusMessageSink3>());

                // These lookups go through the component's service locator; a failed cast through
                // "as" leaves the field null rather than throwing.
                _paramServer = this.LocateService<IParameterServerDN>();
                _screenManager = this.LocateService<IScreenManager>() as ICommandTarget;
                _surveyMgr = this.LocateService<ISurveyManager>() as IParameterProvider;
                _surveyDatabase = this.LocateService<ISurveyDatabaseManager3>();
                // Must run before NotifyActiveSourceChanged, which dereferences the _paramSet
                // created here.
                InitializeParameters();

                // Subscribes the proxy set to the local server application; later source changes
                // arrive through the observer registered below.
                NotifyActiveSourceChanged("Local");
                IDataSourceManager ids = this.LocateService<IDataSourceManager>();
                if (ids != null)
                    ids.AddDataSourceObserver(this);

                // Only an IComponentIntegrator2 exposes the global configuration; with any other
                // integrator the system stays non-post-processing.
                if (Integrator is IComponentIntegrator2)
                {
                    IComponentIntegrator2 integrator2 = (IComponentIntegrator2)this.Integrator;
                    integrator2.GetGlobalConfiguration(out cfgObj);
                    if (cfgObj is IStructuredParameterStorage)
                    {
                        IStructuredParameterStorage ips = (IStructuredParameterStorage)cfgObj;
                        string appName = ips.GetStrValue("AppName");
                        // Compared case-insensitively through ToUpper; a null AppName would throw
                        // here and be caught below, leaving _bPostProcessingSystem false.
                        if (appName.ToUpper() == "BI60")
                        {
                            _bPostProcessingSystem = true;
                            if (_screenManager == null)
                            {
                                MsgLog.LogDebugMessage("CalculationManager  failed to connect to ScreenManger");
                            }
                        }
                    }

                }
            }

            catch (System.Exception e)
            {
                MsgLog.LogDebugMessage("CalculationManager: Exception in AcquireServices: " + e.Message);
            }
            // Returns true even after an exception, so a partial service lookup does not stop the
            // component from starting.
            return true;
        }

        /// <summary>
/// Called from component if it is started succesfully, create and initialize internal objects here
/// </summary>
/// <returns>True if ok</returns>
        protected override bool OnStart()
        {
            return true;
        }

        /// <summary>
/// Called from component if it is stopped, make sure that all internal objects are freed here
/// </summary>
/// <returns>True if ok</returns>
        protected override bool OnStop()
        {
            try
            {
                // Tears down the proxy subscriptions only when the set exists; it is set to null
                // afterwards, so a repeated stop does nothing.
                if (_paramSet != null && _paramSet.Parameters != null)
                {
                    _paramSet.Unsubscribe();
                    _paramSet.Terminate();
                    _paramSet = null;
                }
            }
            catch (System.Exception e)
            {
                MsgLog.LogDebugMessage("CalculationManager: Stop catched execption: " + e.Message);
            }
            return true;
        }

        /// <summary>
/// Called from component after stop if services shall be released
/// </summary>
/// <returns>True if ok</returns>
        protected override bool OnReleaseServices()
        {
            // After release, the null checks in SetLogInterval and the event handlers skip all
            // screen and survey actions.
            _paramServer = null;
            _screenManager = null;
            _surveyMgr = null;
            _surveyDatabase = null;
            return true;
        }

        /// <summary>
        /// Startinterval. This call defines the start of interval, both horizontal and vertical.
        /// </summary>
        /// <param name="spanType"> Type for the span parameter like axisPingNumber = 2,axisVesselDistance = 3, axisTime = 4, axisGridChannel 6,7</param>
        /// <param name="span">Length i the selected type of intervals.</param>
        /// <param name="flag">Specific flag like logInterval =1, intervalType = 2, axisStart = 3, minProcessDepth = 4, channelMax = 5,
        ///  doCalculation = 11, pingNumber = 12,maxPingNumber =13, masterStart = 14,masterTerm = 16,closeReview = 19, </param>
        public void SetLogInterval(int spanType, object span, uint flag)
        {
            try
            {
                // span must be boxed with the exact type for the axis: int for ping number, double
                // for distance and grid channels, ulong for time. A different box throws
                // InvalidCastException, which the outer catch logs, leaving the value unchanged.
                if (flag == 1)  // log interval
                {
                    switch ((enumViewAxis)spanType)
                    {
                        case enumViewAxis.axisPingNumber:
                            _pingSpan.Update((int)span);
                            break;
                        case enumViewAxis.axisVesselDistance:
                            _distanceSpan.Update((double)span);
                            break;
                        case enumViewAxis.axisTime:
                            _timeSpan.Update((ulong)span);
                            break;
                        case enumViewAxis.axisGridChannel1:
                            _pelagicChannelThickness.Update((double)span);
                            break;
                        case enumViewAxis.axisGridChannel2:
                            _bottomChannelThickness.Update((double)span);
                            break;
                        default:
                            break;
                    }// switch
                }
                else if (flag == 2) // intervalType
                {
                    // Logs only a real change, then updates the local parameter and also pushes
                    // the value under the horizontal axis name through SetParameter.
                    if (_intervalType != (int)span)
                        MsgLog.LogDebugMessage(String.Format("Span type changed from {0:##} to {1:##}", (int)_intervalType, (int)span));
                    _intervalType.Update((int)span);
                    SetParameter(EKText.HorizontalAxisString, span);
                }
                else if (flag == 3)
                {
                    // Sets the start position of a run. For distance, the next tick is the start
                    // rounded down to a span multiple plus one span; for example, start 12.3 nmi
                    // with span 1.0 gives 12.3 - 0.3 + 1.0 = 13.0. The time case changes nothing.
                    switch ((enumViewAxis)spanType)
                    {
                        case enumViewAxis.axisPingNumber:
                            // Next ping tick
                            _pingNumber.SetValue((int)span);
                            break;
                        case enumViewAxis.axisVesselDistance:
                            // Next distance tick
                            _vesselDistance.SetValue((double)span);
                            _nextDistanceTic = (_vesselDistance.GetValue() - _vesselDistance.GetValue() % (double)_distanceSpan) + (double)_distanceSpan;
                            break;
                        default:
                            // Next time tick
                            break;
                    }
                    // Arms the start so the next distance event sends MasterTerm and opens
                    // interval 1.
                    if (_started == 0)
                        _started = 1;
                }
                else if (flag == 4)
                {
                    // Only grid channel 1 stores a minimum depth; channel 2 and other axes are
                    // accepted and ignored.
                    switch ((enumViewAxis)spanType)
                    {
                            // min process depth
                        case enumViewAxis.axisGridChannel1:
                            _minProcessDepth = (double)span;
                            break;
                        case enumViewAxis.axisGridChannel2:
                            break;
                    }// switch
                }
                else if (flag == 5)
                {
                    switch ((enumViewAxis)spanType)
                    {
                        case enumViewAxis.axisGridChannel1:
                            _pelagicChannelMax.Update((double)span);
                            break;
                        case enumViewAxis.axisGridChannel2:
                            _bottomChannelMax.Update((double)span);
                            break;
                        default:
                            break;
                    }// switch
                }
                else if (flag == 11)
                {
                    // Arms a start without changing the position or ticks.
                    _started = 1;
                }
                else if (flag == 12)
                {
                    // Stores one less than the given ping. The restart messages, interval 1 and
                    // the clearing of _gridChanged happen only when the screen manager is present.
                    _pingNumber.SetValue((int)span - 1);
                    if (_screenManager != null)
                    {
                        _screenManager.SendMessage(EKMessages.WM_GRID_RECALCULATION, (int)enumRegGridMessages.Grid_Data_Update_Ping, 0);
                        _screenManager.SendMessage(EKMessages.WM_NEW_LOG_INTERVALL, 1, 0);
                        OnNewLogInterval(1);
                        _logInterval.Set(1);
                        _gridChanged = false;
                    }

                }
                else if (flag == 13)
                {
                    // Stored one below the given value, so MasterRun is sent when the ping proxy
                    // reaches that lower number in VesselDistance_ValueChangeEvent.
                    _maxPingNumber = (int)span - 1;
                }
                else if (flag == 14)
                {
                    // The whole master start sequence, including the commit, is skipped without a
                    // screen manager.
                    if (_screenManager != null)
                    {
                        _progressIndicator.Update((int)eProgressIndicator.eStarted);
                        _screenManager.SendMessage(EKMessages.WM_GRID_RECALCULATION, (int)enumRegGridMessages.Grid_Data_MasterStart, 0);
                        _progressIndicator.Update((int)eProgressIndicator.eFinished);
                        if (_surveyDatabase != null)
                            _surveyDatabase.CommitChanges();
                        else
                            MsgLog.LogWarningMessage("Failed to commit changes to database");

                        _progressIndicator.Update((int)eProgressIndicator.eNotActive);
                    }
                }
                else if (flag == 16)
                {
                    // A recalculation is requested only when grid or interval parameters have
                    // changed since the last clear.
                    if (_gridChanged)
                    {
                        if (_screenManager != null)
                            _screenManager.SendMessage(EKMessages.WM_GRID_RECALCULATION, (int)enumRegGridMessages.Grid_Data_MasterTerm, 0);
                        if (_surveyMgr != null)
                        {
                            // Get current ping number
                            int  pingNo = (int)_surveyMgr.GetParameter(EKText.CurrentPingPositionString);
                            IBiFileNavigation ifn = _surveyMgr as IBiFileNavigation;
                            if (ifn != null)
                                ifn.RequestData(pingNo * 65536 + 1, (short)Messages.WM_MASTERUPDATE);
                            // Re-arms the start so the data that follows sends MasterTerm and
                            // restarts interval numbering at 1.
                            _started = 1;
                            _gridChanged = false;
                        }
                        else
                        {
                            MsgLog.LogDebugMessage("CalculationManager failed to recalculate as surveymgr pointer is missing");
                        }
                    }
                }
                else if (flag == 19)
                {
                    switch ((enumViewAxis)spanType)
                    {
                        // closeReview
                        case enumViewAxis.axisVesselDistance:
                            {
                                // Terminates the open interval only when the distance axis is
                                // active and the given distance has passed the next tick; the
                                // message carries the ping after the current one.
                                if ((double)span > _nextDistanceTic && _intervalType == (int)enumViewAxis.axisVesselDistance)
                                {
                                    if (_screenManager != null)
                                        _screenManager.SendMessage(EKMessages.WM_LOG_INTERVALL_TERM, _pingNumber.GetValue() + 1, 0);
                                    _logInterval.Set(0);
                                }
                                // Runs for every distance close, whether or not an interval was
                                // terminated.
                                GC.Collect();
                            }
                            break;
                        default:
                            break;
                    }// switch
                }
            }
            catch (System.Exception e)
            {
                MsgLog.LogDebugMessage("CalculationManager: SetLogInterval catched execption: " + e.Message);
            }
        }

        /// <summary>
/// Get Startinterval. 
/// </summary>
/// <param name="spanType"> Type for the span parameter like axisPingNumber = 2,axisVesselDistance = 3, axisTime = 4, axisGridChannel 6,7</param>
/// <param name="span">Length i the selected type of intervals.</param>
/// <param name="flag">Specific flag like logInterval =1, intervalType = 2, axisStart = 3, minProcessDepth = 4, channelMax = 5,
///  doCalculation = 11, pingNumber = 12,maxPingNumber =13, masterStart = 14,masterTerm = 16,closeReview = 19, </param>
        public void GetLogInterval(int spanType, out object span, uint flag)
        {
            // Unknown flags or axes return a boxed int 0; callers unbox per axis type, as with
            // SetLogInterval.
            span = 0;
            try
            {
                if (flag == 1)  // log interval
                {
                    switch ((enumViewAxis)spanType)
                    {
                        case enumViewAxis.axisPingNumber:
                            span = (int)_pingSpan;
                            break;
                        case enumViewAxis.axisVesselDistance:
                            span = (double)_distanceSpan;
                            break;
                        case enumViewAxis.axisTime:
                            span = (ulong)_timeSpan;
                            break;
                        case enumViewAxis.axisGridChannel1:
                            span = (double)_pelagicChannelThickness;
                            break;
                        case enumViewAxis.axisGridChannel2:
                            span = (double)_bottomChannelThickness;
                            break;
                        default:
                            break;
                    }
                }
                else if (flag == 2) // intervalType
                {
                    span = (int)_intervalType;
                }
                else if (flag == 3)
                {
                    switch ((enumViewAxis)spanType)
                    {
                        // Returns the current ping and distance from the proxies, not the computed
                        // next tick.
                        case enumViewAxis.axisPingNumber:
                            // Next ping tick
                            span = _pingNumber.GetValue();
                            break;
                        case enumViewAxis.axisVesselDistance:
                            // Next distance tick
                            span = _vesselDistance.GetValue();
                            break;
                        default:
                            // Next time tick
                            break;
                    }
                }
                else if (flag == 4)
                {
                    switch ((enumViewAxis)spanType)
                    {
                            // min process depth
                        case enumViewAxis.axisGridChannel1:
                            span = _minProcessDepth;
                            break;
                        case enumViewAxis.axisGridChannel2:
                            // Channel 2 always reports 0.0, matching SetLogInterval, which ignores
                            // it.
                            span = 0.0;
                            break;
                    }// switch
                }
                else if (flag == 5)
                {
                    switch ((enumViewAxis)spanType)
                    {
                        case enumViewAxis.axisGridChannel1:
                            span = (double)_pelagicChannelMax;
                            break;
                        case enumViewAxis.axisGridChannel2:
                            span = (double)_bottomChannelMax;
                            break;
                        default:
                            break;
                    }// switch
                }
            }
            catch (System.Exception e)
            {
                MsgLog.LogDebugMessage("CalculationManager: GetLogInterval catched execption: " + e.Message);
            }
        }

        public void LoadState_r(Object pUnkStateContext, int persistStateFlag, Object pIUnkClientsEnum, out int result)
        {
            try
            {
                result = EKMessages.S_OK;
                // Each read passes the current value as the default argument.
                ParamStg paramStg = new ParamStg(pUnkStateContext);
                // Post-processing systems keep the axis chosen at runtime instead of the stored
                // one.
                if (!_bPostProcessingSystem)
                    _intervalType.Update(paramStg.GetLongValue(EKText.HorizontalAxisString, _intervalType));
                _pingSpan.Update(paramStg.GetLongValue(EKText.PingSpanString, _pingSpan));
                _distanceSpan.Update(paramStg.GetDoubleValue(EKText.DistanceSpanString, _distanceSpan));
                _distanceintervalUnit.Update(paramStg.GetLongValue(EKText.DistanceIntervalUnitString, _distanceintervalUnit));
                _timeintervalUnit.Update(paramStg.GetLongValue(EKText.TimeIntervalUnitString, _timeintervalUnit));
                // Stored as integer tenths, so 12.34 is saved as 123 and reloaded as 12.3.
                _minProcessDepth = (double)paramStg.GetLongValue("MinProcessDepth", (int)(_minProcessDepth * 10.0)) / 10.0;
                _pelagicChannelThickness.Update(paramStg.GetDoubleValue(EKText.PelagicChannelThicknessString, _pelagicChannelThickness));
                _bottomChannelThickness.Update(paramStg.GetDoubleValue(EKText.BottomChannelThicknessString, _bottomChannelThickness));
                _pelagicChannelMax.Update(paramStg.GetDoubleValue(EKText.PelagicChannelMaxString, _pelagicChannelMax));
                _bottomChannelMax.Update(paramStg.GetDoubleValue(EKText.BottomChannelMaxString, _bottomChannelMax));
                // Stored in whole seconds and converted back to ticks; the default passed is the
                // current span truncated to seconds, e.g. 3,000,000,000 ticks gives 300.
                _timeSpan.Update((ulong)paramStg.GetLongValue(EKText.TimeSpanString, (int)((ulong)_timeSpan / (ulong)(10 * 1000 * 1000)))* 10 * 1000 * 1000);
                _gridSetting.Update(paramStg.GetLongValue(EKText.GridSettingString, _gridSetting));
                _debugFlag.Update(paramStg.GetLongValue("Debug", _debugFlag));
                _displayGrid.Update(paramStg.GetLongValue(EKText.DisplayGridString, _displayGrid));
            }
            catch (System.Exception e)
            {
                MsgLog.LogDebugMessage("CalculationManager: LoadState catched execption: " + e.Message);
                // Reports failure with -1; values read before the exception keep their new values.
                result = -1;
            }
        }


        public void SaveState_r(Object pUnkStateContext, int persistStateFlag, Object pIUnkClientsEnum, out int result)
        {
            try
            {
                result = EKMessages.S_OK;
                ParamStg paramStg = new ParamStg(pUnkStateContext);
                if (!_bPostProcessingSystem)
                    paramStg.SetLongValue(EKText.HorizontalAxisString, (int)_intervalType);
                paramStg.SetLongValue(EKText.PingSpanString, (int)_pingSpan);
                paramStg.SetDoubleValue(EKText.DistanceSpanString, (double)_distanceSpan);
                paramStg.SetLongValue(EKText.DistanceIntervalUnitString, (int)_distanceintervalUnit);
                paramStg.SetLongValue(EKText.TimeIntervalUnitString, (int)_timeintervalUnit);
                // Truncates to tenths, matching the division by 10 in LoadState_r.
                paramStg.SetLongValue("MinProcessDepth", (int)(_minProcessDepth * 10.0));
                paramStg.SetDoubleValue(EKText.PelagicChannelThicknessString, (double)_pelagicChannelThickness);
                paramStg.SetDoubleValue(EKText.BottomChannelThicknessString, (double)_bottomChannelThickness);
                paramStg.SetDoubleValue(EKText.PelagicChannelMaxString, (double)_pelagicChannelMax);
                paramStg.SetDoubleValue(EKText.BottomChannelMaxString, (double)_bottomChannelMax);
                // Rounds to the nearest second by adding half a second (5,000,000 ticks) before
                // dividing; for example, 3,004,999,999 ticks gives 3,009,999,999 / 10,000,000 =
                // 300.
                paramStg.SetLongValue(EKText.TimeSpanString, (int)(((ulong)_timeSpan + (ulong)(10 * 1000 * 1000 / 2))/ (ulong)(10 * 1000 * 1000)));
                paramStg.SetLongValue(EKText.GridSettingString, (int)_gridSetting);
                paramStg.SetLongValue(EKText.DisplayGridString, (int)_displayGrid);
                paramStg.SetLongValue("Debug", (int)_debugFlag);
            }
            catch (System.Exception e)
            {
                MsgLog.LogDebugMessage("CalculationManager: SaveState catched execption: " + e.Message);
                result = -1;
            }
        }// SaveState_r

        #region IDataSourceObserver Members

        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            // Drops the old subscription before subscribing the proxies to the named server
            // application; this is called with "Local" at acquire and later by the data source
            // manager.
            _paramSet.Unsubscribe();
            _paramSet.Subscribe(bstrServerApplication);
        }

        #endregion

        /// <summary>
        /// Sends a new log interval event. All clients that needs to take action 
        /// when new log intervall starts shall subscribe at NewLogInterval event.
        /// </summary>
        /// <param name="pingNo">Ping number in which new log intervall starts</param>
        public event EventHandler<LogIntervalEventArgs> NewLogInterval;
        /// <summary>
        /// Sends the screen manager message first, then raises the event for subscribers, with
        /// pingNo as the first ping of the new interval.
        /// </summary>
        public void OnNewLogInterval(int pingNo)
        {
            if (_screenManager != null)
                _screenManager.SendMessage(EKMessages.WM_NEW_LOG_INTERVALL, pingNo, 0);
            // Copies the delegate to a local first so an unsubscribe between the null test and the
            // call cannot leave it null.
            EventHandler<LogIntervalEventArgs> handler = NewLogInterval;
            if (handler != null)
            {
                // Send it to Commander
                handler(this, new LogIntervalEventArgs(pingNo));
            }
        }// OnNewLogInterval

        /// <summary>
        /// Sends an event that the log interval type has been changed
        /// </summary>
        /// <param name="axis"></param>
        public void OnLogIntervalTypeSet(int axis)
        {
            // Reuses the NewLogInterval event with ping 0 and AxisChanged set, so subscribers must
            // test AxisChanged to tell a type change from a new interval.
            EventHandler<LogIntervalEventArgs> handler = NewLogInterval;
            LogIntervalEventArgs args = new LogIntervalEventArgs(0);
            args.AxisChanged = true;
            args.IntervalAxis = axis;
            if (handler != null)
            {
                // Send it to Commander
                handler(this, args);
            }
        }// OnLogIntervalTypeSet

        /// <summary>
        /// Handles every vessel distance change, including for the time and ping axes, so without
        /// distance updates no interval opens on any axis. It first completes an armed start, then
        /// applies the rule for the current axis, and finally checks for the last ping.
        /// </summary>
        private void VesselDistance_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The time axis uses the time stamped on the distance change, not the clock.
            _currentTime = args.parameterTime;
            // First log set the log interval ask for data close to it
            if (_started == 1)
            {
                _started = 2;
                MsgLog.LogDebugMessage("CalculationManager.Log data received");
                if (_screenManager != null)
                    _screenManager.SendMessage(EKMessages.WM_GRID_RECALCULATION, (int)enumRegGridMessages.Grid_Data_MasterTerm, 0);
                OnNewLogInterval(1);
                _logInterval.Set(1);
            }
            switch (_intervalType)
            {
                case (int)enumViewAxis.axisTime: // Time
                    // A zero span disables time intervals and also avoids dividing by zero below.
                    if ((ulong)_timeSpan == 0)
                        break;
                    // Aligns to the next span multiple: with a span of 3,000,000,000 and a time of
                    // 10,000,000,000, the integer division gives 9,000,000,000 plus one span, so
                    // 12,000,000,000.
                    if (_nextTimeTic == 0)
                        _nextTimeTic = _currentTime / (ulong)_timeSpan * (ulong)_timeSpan + (ulong)_timeSpan; // Next tic
                    // A strict comparison, so a time exactly on the tick does not yet open an
                    // interval.
                    if (_currentTime > _nextTimeTic) // New log interval
                    {
                        // When more than one span was skipped, the tick is first realigned to the
                        // current span multiple, so the next tick lands one span beyond the
                        // current time instead of trailing it.
                        if (_currentTime > _nextTimeTic + (ulong)_timeSpan)
                            _nextTimeTic = _currentTime / (ulong)_timeSpan * (ulong)_timeSpan;
                        _nextTimeTic += (ulong)_timeSpan;
                        if (_debugFlag > 0)
                        {
                            DateTime dtx = DateTime.FromFileTime((long)_currentTime);
                            DateTime dt = dtx.ToUniversalTime();
                            MsgLog.LogDebugMessage(String.Format("New log interval ping {0}, distance {1}, time {2}", _pingNumber.GetValue(), _vesselDistance.GetValue().ToString("F3", CultureInfo.InvariantCulture), dt.ToString("HH:mm:ss.ff")));
                        }
                        OnNewLogInterval(_pingNumber.GetValue());
                        _logInterval.Set((int)_logInterval + 1);
                        GC.Collect();
                    }
                    else
                    {
                        // A jump back of more than two spans realigns the tick. It also opens an
                        // interval only when no survey manager is present or the ping is 1,
                        // because otherwise the survey manager's own restart path handles it.
                        if (_currentTime < _nextTimeTic - (ulong)_timeSpan * 2)
                        {
                            // Protect for case backtime jump, but no ping survey data event received
                            if (_surveyMgr == null || _pingNumber.GetValue() == 1)
                            {
                                // Process alone
                                if (_debugFlag > 0)
                                {
                                    DateTime dtx = DateTime.FromFileTime((long)_currentTime);
                                    DateTime dt = dtx.ToUniversalTime();
                                    MsgLog.LogDebugMessage(String.Format("New log interval ping {0}, distance {1}, time {2}, backward time jump", _pingNumber.GetValue(), _vesselDistance.GetValue().ToString("F3", CultureInfo.InvariantCulture), dt.ToString("HH:mm:ss.ff")));
                                }
                                OnNewLogInterval(_pingNumber.GetValue());
                                _logInterval.Set((int)_logInterval + 1);
                                _nextTimeTic = _currentTime / (ulong)_timeSpan * (ulong)_timeSpan + (ulong)_timeSpan; // Next tic
                            }
                        }
                    }
                    break;
                case (int)enumViewAxis.axisVesselDistance: // NM
                    // With span 1.0 and tick 13.0, a distance of 13.2 opens an interval and moves
                    // the tick to 14.0, while 14.5 skips more than a span and only realigns to
                    // 15.0.
                    if (_vesselDistance.GetValue() >= _nextDistanceTic) // New log interval
                    {
                        // This realignment returns without opening an interval, and the return
                        // also skips the last ping check below.
                        if (_vesselDistance.GetValue() > _nextDistanceTic + _distanceSpan)
                        {
                            _nextDistanceTic = _vesselDistance.GetValue() - (_vesselDistance.GetValue() % (double)_distanceSpan) + (double)_distanceSpan;
                            return;
                        }
                        _nextDistanceTic += (double)_distanceSpan;

                        if (_debugFlag > 0)
                        {
                            DateTime dtx = DateTime.FromFileTime((long)_currentTime);
                            DateTime dt = dtx.ToUniversalTime();
                            MsgLog.LogDebugMessage(String.Format("New log interval ping {0}, distance {1}, time {2}", _pingNumber.GetValue(), _vesselDistance.GetValue().ToString("F3", CultureInfo.InvariantCulture), dt.ToString("HH:mm:ss.ff")));
                        }
                        OnNewLogInterval(_pingNumber.GetValue());
                        _logInterval.Set((int)_logInterval + 1);
                        GC.Collect();
                    }
                    else if (_vesselDistance.GetValue() < _nextDistanceTic - _distanceSpan)
                    {
                        // The distance has gone back by more than one span, so the tick is
                        // realigned to the next span multiple above it without opening an
                        // interval.
                        _nextDistanceTic = _vesselDistance.GetValue() - (_vesselDistance.GetValue() % (double)_distanceSpan) + (double)_distanceSpan;
                        return;
                    }
                    break;
                // Axis value 8 performs no interval handling and returns before the last ping
                // check.
                case 8:
                    return;
                default: // Ping number
                    // With pingSpan 200, ping 201 gives 201 % 200 = 1 and opens an interval, while
                    // ping 1 is excluded by the > 2 test. A zero span turns this off and avoids
                    // the modulo.
                    if (((int)_pingSpan != 0 && ((_pingNumber.GetValue() % _pingSpan) == 1) && _pingNumber.GetValue() > 2)) // New log interval
                    {
                        if (_debugFlag > 0)
                        {
                            DateTime dtx = DateTime.FromFileTime((long)_currentTime);
                            DateTime dt = dtx.ToUniversalTime();
                            MsgLog.LogDebugMessage(String.Format("New log interval ping {0}, distance {1}, time {2}", _pingNumber.GetValue(), _vesselDistance.GetValue().ToString("F3", CultureInfo.InvariantCulture), dt.ToString("HH:mm:ss.ff")));
                        }
                        OnNewLogInterval(_pingNumber.GetValue());
                        _logInterval.Set((int)_logInterval + 1);
                        GC.Collect();
                    }
                    break;
            }
            // Reached only when no branch above returned early; after MasterRun the limit is
            // restored so the message is sent once.
            if (_pingNumber.GetValue() >= _maxPingNumber)
            {
                // Last ping
                if (_screenManager != null)
                    _screenManager.SendMessage(EKMessages.WM_GRID_RECALCULATION, (int)enumRegGridMessages.Grid_Data_MasterRun, 0);
                _maxPingNumber = 10000000;
            }
        }

        /// <summary>
        /// Any change of a double grid parameter only marks the grid; flag 16 does the
        /// recalculation.
        /// </summary>
        private void GridParamChanged(double parameterValue, ulong time)
        {
            _gridChanged = true;
        }

        /// <summary>
        /// Ping span changes mark the grid the same way.
        /// </summary>
        private void GridIntValueChanged(int parameterValue, ulong time)
        {
            _gridChanged = true;
        }

        /// <summary>
        /// Makes visible only the span parameter that matches the new axis, tells subscribers the
        /// axis changed, and marks the grid for recalculation.
        /// </summary>
        private void IntervalType_ValueChanged(int parameterValue, ulong time)
        {
            if (_debugFlag > 0)
                MsgLog.LogDebugMessage("Span type changed to " + _intervalType);

            _pingSpan.UpdateAttribute(ParamAttributes.VisibleString, ((parameterValue == (int)enumViewAxis.axisPingNumber) ? 1 : 0));
            _distanceSpan.UpdateAttribute(ParamAttributes.VisibleString, ((parameterValue == (int)enumViewAxis.axisVesselDistance) ? 1 : 0));
            _timeSpanMinutes.UpdateAttribute(ParamAttributes.VisibleString, ((parameterValue == (int)enumViewAxis.axisTime) ? 1 : 0));

            OnLogIntervalTypeSet(parameterValue);

            // If time spans or vessel distance span recalculate grid
            _gridChanged = true;
        }

        private void TimeSpan_ValueChanged(ulong parameterValue, ulong time)
        {
            // 600000000 ticks make one minute, so 3,000,000,000 ticks become 5.0 minutes.
            _timeSpanMinutes.Set((double)parameterValue / 600000000.0);
            _gridChanged = true;
        }

        /// <summary>
        /// Creates the proxy set on the parameter server and binds the distance and ping proxies
        /// under the transceiver manager's names; only the distance proxy gets a handler, so ping
        /// changes alone trigger nothing.
        /// </summary>
        private void InitializeParameters()
        {
            // Parameters to be searched from other components
            _paramSet = new ParameterProxySet(_paramServer);
            _paramSet.Add(_vesselDistance.Initialize(EKText.TransceiverMgrString + "/" + EKText.VesselDistanceString));
            _paramSet.Add(_pingNumber.Initialize(EKText.TransceiverMgrString + "/" + EKText.PingNumberString));
            _vesselDistance.ValueChangeEvent += new ValueChangeEventHandler(this.VesselDistance_ValueChangeEvent);
        }

        // --Calculation manager2
        public int IntervalAxis
        {
            // Exposes the current axis type as its int value for ICalculationManager2 callers.
            get { return (int)_intervalType; }
        }
        // ICalculationManager2

      

    }// class
}
