/*
 * Collects audit data from four parameter collectors (channel, sensor, transducer and environment)
 * and writes it to the output destinations whose configuration marks them as File. StartOutput
 * creates the collectors and hands them to each File destination. StopOutput unhooks them,
 * terminates them and drops them. While recording is active, each collector's change event becomes
 * a buffer that the destination builds and that is written with a Windows file-time timestamp. Two
 * gates set the timing. Channel subscriptions open only once the view has reported channels ready
 * and recording has started, in either order. A null buffer is written to every destination once,
 * after the channel and environment collectors have both raised ReadyToLog, unless something was
 * already logged. AuditEnvironmentCollector watches three environment values and the play state,
 * and the parameter and event-args classes carry value snapshots with per-value changed flags.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// Owns the collector instances between StartOutput and StopOutput. A restart builds fresh
    /// collectors and wires their events again, because StopOutput sets each field back to null.
    /// </summary>
    internal class AuditCollector : BaseCollector
    {
        /// <summary>
        /// These four stay null until StartOutput runs, so destinations created before then receive
        /// null collectors.
        /// </summary>
        private AuditChannelCollector _channelCollector;
        private AuditSensorCollector _sensorCollector;
        private AuditTransducerCollector _transducerCollector;
        private AuditEnvironmentCollector _environmentCollector;
        /// <summary>
        /// Guards StartOutput and StopOutput so that repeated calls neither create a second set of
        /// collectors nor subscribe the handlers twice.
        /// </summary>
        private bool _operationStarted;
        /// <summary>
        /// Gates every ParameterChanged handler and is one half of the condition in
        /// TryOpenChannelSubscriptions. It is set only after the base subscriptions are opened.
        /// </summary>
        private bool _recordingStarted;
        /// <summary>
        /// Set by the first successful write from any handler or by TryWriteInstallationSection.
        /// Once it is true, the null-buffer write is skipped for the rest of this recording.
        /// StartRecording resets it.
        /// </summary>
        private bool _somethingLogged;
        private DateTime _outputTime = DateTime.UtcNow;

        /// <summary>
        /// Set by the view notification and cleared only by StopOutput, not by StopRecording. A
        /// second StartRecording within the same output run therefore reopens channel subscriptions
        /// without a new notification.
        /// </summary>
        private bool _channelsReady = false;
        /// <summary>
        /// Readiness flags fed by the two ReadyToLog events. StartRecording clears both, and both
        /// must be true before the null buffer is written.
        /// </summary>
        private bool _environmentCollectorIsReady;
        private bool _channelCollectorIsReady;

        /// <summary>
        /// Registers the collector's name and its output-type enum with the base class.
        /// EnumAuditOutputType also supplies the HTML and CSV strings that
        /// CreateNewOutputDestination matches.
        /// </summary>
        public AuditCollector()
        {
            DataTypeName = "AuditOutput";
            Name = "AuditOutput";
            EnumType = typeof(EnumAuditOutputType);
        }

        /// <summary>
        /// Any exception from base acquisition is shown through ShowExceptionMessage and not
        /// rethrown, so the caller carries on normally.
        /// </summary>
        public override void AcquireServices(object pUnkRunContext)
        {
            try
            {
                base.AcquireServices(pUnkRunContext);
            }
            catch (Exception exception)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, exception);
            }
        }

        /// <summary>
        /// Detaches this class's handlers from any collectors still alive. Unlike StopOutput, it
        /// neither terminates nor nulls them. Base release runs last.
        /// </summary>
        public override void ReleaseServices()
        {
            if (_channelCollector != null)
            {
                _channelCollector.ChannelParameterChanged -= ChannelCollector_ParameterChanged;
                _channelCollector.ReadyToLog -= ChannelCollector_ReadyToLog;
            }

            if (_sensorCollector != null)
            {
                _sensorCollector.SensorParameterChanged -= SensorCollector_ParameterChanged;
            }

            if (_transducerCollector != null)
            {
                _transducerCollector.TransducerParameterChanged -= TransducerCollector_ParameterChanged;
            }

            if (_environmentCollector != null)
            {
                _environmentCollector.EnvironmentParameterChanged -=
                    EnvironmentCollector_ParameterChanged;
                _environmentCollector.ReadyToLog -= EnvironmentCollector_ReadyToLog;
            }

            base.ReleaseServices();
        }

        /// <summary>
        /// Records that channels are ready and then tries to open the channel subscriptions. If
        /// recording has not started yet, nothing opens here, and StartRecording opens them later
        /// through the same check.
        /// </summary>
        public override void NotifyAllChannelsReadyFromView()
        {
            _channelsReady = true;

            TryOpenChannelSubscriptions();

            base.NotifyAllChannelsReadyFromView();
        }

        /// <summary>
        /// Maps the type string to a concrete output. For example, "CSV" yields CsvAuditOutput. Any
        /// other string leaves the destination null before it reaches SetOutputTypeName.
        /// </summary>
        public override IBaseOutput CreateNewOutputDestination(string outputTypeString)
        {
            IBaseOutput outDestination = null;
            if (outputTypeString == EnumAuditOutputType.HTML.ToString())
            {
                outDestination = new HtmlAuditOutput();
            }
            else if (outputTypeString == EnumAuditOutputType.CSV.ToString())
            {
                outDestination = new CsvAuditOutput();
            }

            SetOutputTypeName(outDestination, outputTypeString);

            // The collectors handed over here are the current field values. Before StartOutput
            // they are null, which is why StartOutput assigns them to every File destination
            // again.
            var outputCollectors = (IAuditOutputCollectors)outDestination;
            if (outputCollectors != null)
            {
                outputCollectors.ChannelCollector = _channelCollector;
                outputCollectors.SensorCollector = _sensorCollector;
                outputCollectors.TransducerCollector = _transducerCollector;
                outputCollectors.EnvironmentCollector = _environmentCollector;
            }
            return outDestination;
        }

        public override void StopOutputDestination(IBaseOutput outputDestination)
        {
            base.StopOutputDestination(outputDestination);
        }

        /// <summary>
        /// Creates each collector only if it is missing and subscribes its handlers before any
        /// destination can use it. base.StartOutput runs on every call, even when output was
        /// already started.
        /// </summary>
        public override void StartOutput()
        {
            if (!_operationStarted)
            {
                _operationStarted = true;

                if (_channelCollector == null)
                {
                    _channelCollector = new AuditChannelCollector(ServiceLocator);
                    _channelCollector.ChannelParameterChanged += ChannelCollector_ParameterChanged;
                    _channelCollector.ReadyToLog += ChannelCollector_ReadyToLog;
                }

                if (_sensorCollector == null)
                {
                    _sensorCollector = new AuditSensorCollector(ServiceLocator);
                    _sensorCollector.SensorParameterChanged += SensorCollector_ParameterChanged;
                }

                if (_transducerCollector == null)
                {
                    _transducerCollector = new AuditTransducerCollector(ServiceLocator);
                    _transducerCollector.TransducerParameterChanged += TransducerCollector_ParameterChanged;
                }

                if (_environmentCollector == null)
                {
                    _environmentCollector = new AuditEnvironmentCollector(ServiceLocator);
                    _environmentCollector.EnvironmentParameterChanged += EnvironmentCollector_ParameterChanged;
                    _environmentCollector.ReadyToLog += EnvironmentCollector_ReadyToLog;
                }

                // Only destinations configured as File receive the collectors. Other destinations
                // keep whatever they were given when they were created.
                foreach (IBaseOutput listOfOutputDestination in ListOfOutputDestinations)
                {
                    // Both enum values are compared as ints. A destination with no configuration
                    // is compared as the value 0.
                    if ((int)EnumOutputDestination.File ==
                        (int)(listOfOutputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                    {
                        if (listOfOutputDestination is IAuditOutputCollectors auditOutputCollectors)
                        {
                            auditOutputCollectors.ChannelCollector = _channelCollector;
                            auditOutputCollectors.SensorCollector = _sensorCollector;
                            auditOutputCollectors.TransducerCollector = _transducerCollector;
                            auditOutputCollectors.EnvironmentCollector = _environmentCollector;
                        }
                    }
                }
            }
            base.StartOutput();
        }

        /// <summary>
        /// On each collector, the handlers are removed before TerminateParameters. Anything the
        /// collector raises while terminating therefore no longer reaches this class. Clearing
        /// _channelsReady means the view must report again after the next StartOutput.
        /// </summary>
        public override void StopOutput()
        {
            if (_operationStarted)
            {
                _operationStarted = false;
                _channelsReady = false;

                if (_channelCollector != null)
                {
                    _channelCollector.ChannelParameterChanged -= ChannelCollector_ParameterChanged;
                    _channelCollector.ReadyToLog -= ChannelCollector_ReadyToLog;
                    _channelCollector.TerminateParameters();
                    _channelCollector = null;
                }

                if (_sensorCollector != null)
                {
                    _sensorCollector.SensorParameterChanged -= SensorCollector_ParameterChanged;
                    _sensorCollector.TerminateParameters();
                    _sensorCollector = null;
                }

                if (_transducerCollector != null)
                {
                    _transducerCollector.TransducerParameterChanged -= TransducerCollector_ParameterChanged;
                    _transducerCollector.TerminateParameters();
                    _transducerCollector = null;
                }

                if (_environmentCollector != null)
                {
                    _environmentCollector.EnvironmentParameterChanged -=
                        EnvironmentCollector_ParameterChanged;
                    _environmentCollector.ReadyToLog -= EnvironmentCollector_ReadyToLog;
                    _environmentCollector.TerminateParameters();
                    _environmentCollector = null;
                }
            }
            base.StopOutput();
        }

        /// <summary>
        /// Does nothing while already recording. Otherwise it clears the readiness flags and
        /// _somethingLogged, so each recording can write its null buffer once. It opens the base
        /// subscriptions on File destinations and then attempts the channel subscriptions.
        /// </summary>
        public override void StartRecording()
        {
            if (!_recordingStarted)
            {
                _environmentCollectorIsReady = false;
                _channelCollectorIsReady = false;
                _somethingLogged = false;

                foreach (var outputDestination in ListOfOutputDestinations)
                {
                    if ((int)EnumOutputDestination.File ==
                        (int)(outputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                    {
                        outputDestination.OpenSubscriptions();
                    }
                }

                // Set only after the subscriptions are opened. A ParameterChanged event raised
                // while they open is therefore ignored by the handlers, which all check this flag
                // first.
                _recordingStarted = true;

                TryOpenChannelSubscriptions();
            }
        }

        /// <summary>
        /// Called from both NotifyAllChannelsReadyFromView and StartRecording, so the order of the
        /// two does not matter. For example, if the view reports first, _channelsReady is true and
        /// _recordingStarted is false, so nothing opens. StartRecording then sets _recordingStarted
        /// and calls this method, which opens every selected channel.
        /// </summary>
        private void TryOpenChannelSubscriptions()
        {
            if (_channelsReady && _recordingStarted)
            {
                foreach (var outputDestination in ListOfOutputDestinations)
                {
                    if ((int)EnumOutputDestination.File ==
                        (int)(outputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                    {
                        // A File destination is skipped when it does not implement
                        // IAuditOutputSubscription or has no SelectedChannels list.
                        if (outputDestination is IAuditOutputSubscription auditOutputWithSubscription &&
                            outputDestination.BaseOutputConfiguration.SelectedChannels != null)
                        {
                            foreach (var channel in outputDestination.BaseOutputConfiguration.SelectedChannels)
                            {
                                auditOutputWithSubscription.OpenSubscriptionChannel(channel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The ReadyToLog handlers are not gated by _recordingStarted. They only set their flag and
        /// let TryWriteInstallationSection decide.
        /// </summary>
        private void EnvironmentCollector_ReadyToLog(object sender, EventArgs e)
        {
            _environmentCollectorIsReady = true;
            TryWriteInstallationSection();
        }

        private void ChannelCollector_ReadyToLog(object sender, EventArgs e)
        {
            _channelCollectorIsReady = true;
            TryWriteInstallationSection();
        }

        /// <summary>
        /// Writes only once both collectors are ready and nothing has been logged in this
        /// recording. For example, if the environment collector is ready first, nothing happens.
        /// When the channel collector becomes ready, the write happens and _somethingLogged blocks
        /// any repeat. Unlike the handlers below, this loop covers every destination in the list,
        /// not only File ones.
        /// </summary>
        private void TryWriteInstallationSection()
        {
            if (!_somethingLogged && _environmentCollectorIsReady && _channelCollectorIsReady)
            {
                // The timestamp is the current UTC time in Windows file-time ticks, converted from
                // long to ulong.
                ListOfOutputDestinations.ForEach(o =>
                    o.Output.WriteBufferToOutput(null, (ulong)DateTime.UtcNow.ToFileTimeUtc(), true));
                _somethingLogged = true;
            }
        }

        /// <summary>
        /// Works in reverse of StartRecording for each File destination. It closes the channel
        /// subscriptions, then the base subscriptions, then file writing. It leaves
        /// _somethingLogged and the readiness flags alone, because StartRecording resets them.
        /// </summary>
        public override void StopRecording()
        {
            if (_recordingStarted)
            {
                _recordingStarted = false;
                foreach (var outputDestination in ListOfOutputDestinations)
                {
                    if ((int)EnumOutputDestination.File ==
                        (int)(outputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                    {
                        if (outputDestination is IAuditOutputSubscription auditOutputWithSubscription &&
                            outputDestination.BaseOutputConfiguration?.SelectedChannels != null)
                        {
                            foreach (var channel in outputDestination
                                .BaseOutputConfiguration?.SelectedChannels)
                            {
                                auditOutputWithSubscription.CloseSubscriptionChannel(channel);
                            }
                        }

                        outputDestination.CloseSubscriptions();
                        outputDestination.Output.CloseFileWriting();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a channel change only while recording and only when the sender is an
        /// AuditChannelCollector. Each File destination that implements IAuditDataOutputMaker
        /// builds its own buffer from the event args. A null buffer means that destination writes
        /// nothing. The timestamp is taken separately at each write.
        /// </summary>
        private void ChannelCollector_ParameterChanged(object sender, EventArgs eventArgs)
        {
            if (_recordingStarted)
            {
                if (sender is AuditChannelCollector auditChannelCollector)
                {
                    foreach (var outputDestination in ListOfOutputDestinations)
                    {
                        if ((int)EnumOutputDestination.File ==
                            (int)(outputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                        {
                            if (outputDestination is IAuditDataOutputMaker auditDataOutputMaker)
                            {
                                var outPutData = auditDataOutputMaker.MakeOutPutDataChannel(eventArgs);
                                if (outPutData != null)
                                {
                                    outputDestination.Output.WriteBufferToOutput(outPutData,
                                        (ulong)DateTime.UtcNow.ToFileTimeUtc(), true);
                                    // Any write counts as logged, which stops the later
                                    // null-buffer write in TryWriteInstallationSection.
                                    _somethingLogged = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the channel handler, but for sensor changes, using
        /// MakeOutPutDataSensor to build each destination's buffer.
        /// </summary>
        private void SensorCollector_ParameterChanged(object sender, EventArgs eventArgs)
        {
            if (_recordingStarted)
            {
                if (sender is AuditSensorCollector auditSensorCollector)
                {
                    foreach (var outputDestination in ListOfOutputDestinations)
                    {
                        if ((int)EnumOutputDestination.File ==
                            (int)(outputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                        {
                            if (outputDestination is IAuditDataOutputMaker auditDataOutputMaker)
                            {
                                var outPutData = auditDataOutputMaker.MakeOutPutDataSensor(eventArgs);
                                if (outPutData != null)
                                {
                                    outputDestination.Output.WriteBufferToOutput(outPutData,
                                        (ulong)DateTime.UtcNow.ToFileTimeUtc(), true);
                                    _somethingLogged = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the channel handler, but for transducer changes, using
        /// MakeOutPutDataTransducer.
        /// </summary>
        private void TransducerCollector_ParameterChanged(object sender, EventArgs eventArgs)
        {
            if (_recordingStarted)
            {
                if (sender is AuditTransducerCollector auditTransducerCollector)
                {
                    foreach (var outputDestination in ListOfOutputDestinations)
                    {
                        if ((int)EnumOutputDestination.File ==
                            (int)(outputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                        {
                            if (outputDestination is IAuditDataOutputMaker auditDataOutputMaker)
                            {
                                var outPutData = auditDataOutputMaker.MakeOutPutDataTransducer(eventArgs);
                                if (outPutData != null)
                                {
                                    outputDestination.Output.WriteBufferToOutput(outPutData,
                                        (ulong)DateTime.UtcNow.ToFileTimeUtc(), true);
                                    _somethingLogged = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the channel handler, but for environment changes.
        /// AuditEnvironmentCollector raises these only after its ReadyToLog, so the first readings
        /// never arrive here.
        /// </summary>
        private void EnvironmentCollector_ParameterChanged(object sender, EventArgs eventArgs)
        {
            if (_recordingStarted)
            {
                if (sender is AuditEnvironmentCollector auditEnvironmentCollector)
                {
                    foreach (var outputDestination in ListOfOutputDestinations)
                    {
                        if ((int)EnumOutputDestination.File ==
                            (int)(outputDestination.BaseOutputConfiguration?.OutputDestination ?? 0))
                        {
                            if (outputDestination is IAuditDataOutputMaker auditDataOutputMaker)
                            {
                                var outPutData = auditDataOutputMaker.MakeOutPutDataEnvironment(eventArgs);
                                if (outPutData != null)
                                {
                                    outputDestination.Output.WriteBufferToOutput(outPutData,
                                        (ulong)DateTime.UtcNow.ToFileTimeUtc(), true);
                                    _somethingLogged = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// An immutable snapshot of three environment values, each with a flag telling whether that
    /// value triggered the event.
    /// </summary>
    public class EnvironmentParameter
    {
        private double _soundVelocity;
        private bool _soundVelocityChanged;
        private double _temperature;
        private bool _temperatureChanged;
        private double _salinity;
        private bool _salinityChanged;

        /// <summary>
        /// "f1" gives fixed-point text with one decimal. For example, a sound velocity of 1482.37
        /// becomes "1482.4".
        /// </summary>
        public string SoundVelocity => _soundVelocity.ToString("f1");

        public bool SoundVelocityChanged => _soundVelocityChanged;

        public string Temperature => _temperature.ToString("f1");

        public bool TemperatureChanged => _temperatureChanged;

        /// <summary>
        /// Salinity is rounded to a whole number. For example, 34.6 becomes "35".
        /// </summary>
        public string Salinity => _salinity.ToString("f0");

        public bool SalinityChanged => _salinityChanged;

        public EnvironmentParameter(double soundVelocity, bool soundVelocityChanged, double temperature,
            bool temperatureChanged, double salinity, bool salinityChanged)
        {
            _soundVelocity = soundVelocity;
            _soundVelocityChanged = soundVelocityChanged;
            _temperature = temperature;
            _temperatureChanged = temperatureChanged;
            _salinity = salinity;
            _salinityChanged = salinityChanged;
        }
    }

    /// <summary>
    /// Carries the play state, a description and a creation timestamp. The Environments list starts
    /// empty and is filled by whoever builds the args.
    /// </summary>
    public class EnvironmentParameterEventArgs : EventArgs
    {
        private string _description = string.Empty;

        public string Description => _description;

        private DateTime _timestamp = DateTime.UtcNow;

        public DateTime Timestamp => _timestamp;

        private string _playState = string.Empty;

        public string PlayState => _playState;

        private List<EnvironmentParameter> _environments = new List<EnvironmentParameter>();

        public List<EnvironmentParameter> Environments => _environments;

        public EnvironmentParameterEventArgs(string playState, string description)
        {
            _description = description;
            _timestamp = DateTime.UtcNow;
            _playState = playState;
        }
    }

    /// <summary>
    /// Wraps four parameter proxies on the parameter server. It raises ReadyToLog once, after the
    /// three environment values have each reported, and then raises EnvironmentParameterChanged on
    /// every later change of any of them.
    /// </summary>
    public class AuditEnvironmentCollector
    {
        private ServiceLocator _serviceLocator;
        /// <summary>
        /// The prefix passed to ParameterProxySet.Subscribe when the subscriptions open.
        /// </summary>
        private const string ServerApplicationPrefix = "Local";
        private ParameterProxySet _parameterSet;
        /// <summary>
        /// Track which of the three values has reported at least once since OpenSubscriptions. All
        /// three must be set before ReadyToLog fires.
        /// </summary>
        private bool _soundVelocityParameterInitialised;
        private bool _temperatureParameterInitialised;
        private bool _salinityParameterInitialised;

        private readonly DoubleParameterProxy _soundVelocityParameterProxy = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _temperatureParameterProxy = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _salinityParameterProxy = new DoubleParameterProxy();
        /// <summary>
        /// The play state has no change handler. It is only read when event args are built.
        /// </summary>
        private readonly StringParameterProxy _playState = new StringParameterProxy();

        public AuditEnvironmentCollector(ServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public void TerminateParameters()
        {
        }

        /// <summary>
        /// Acts only when no parameter set exists, so a second call has no effect until
        /// CloseSubscriptions clears the set. It resets the readiness state so ReadyToLog can fire
        /// again after a close and reopen. Parameter paths are EKText segments joined with "/".
        /// </summary>
        public void OpenSubscriptions()
        {
            if (_parameterSet == null)
            {
                _soundVelocityParameterInitialised = false;
                _temperatureParameterInitialised = false;
                _salinityParameterInitialised = false;
                _readyToLogRaised = false;
                _parameterSet =
                    new ParameterProxySet(_serviceLocator.LocateService(typeof(IParameterServerDN)));
                _parameterSet.Add(
                    _soundVelocityParameterProxy.Initialize(EKText.OwnShipString + "/" +
                                                            EKText.EnvironmentDataString + "/" +
                                                            EKText.SoundVelocityString));
                _parameterSet.Add(_temperatureParameterProxy.Initialize(
                    EKText.OwnShipString + "/" + EKText.EnvironmentDataString + "/" + EKText.TemperatureString));
                _parameterSet.Add(_salinityParameterProxy.Initialize(
                    EKText.OwnShipString + "/" + EKText.EnvironmentDataString + "/" + EKText.SalinityString));
                _parameterSet.Add(_playState.Initialize(EKText.SounderOperationControlString + "/" +
                                                        ParameterText.SounderOperation.PlayStateString));

                // The play-state proxy is left out, so a play-state change alone raises no event.
                _soundVelocityParameterProxy.ValueChangeEvent += EnvironmentParameterProxy_ValueChangeEvent;
                _temperatureParameterProxy.ValueChangeEvent += EnvironmentParameterProxy_ValueChangeEvent;
                _salinityParameterProxy.ValueChangeEvent += EnvironmentParameterProxy_ValueChangeEvent;

                // The handlers are attached before Subscribe, so value changes delivered from the
                // subscription onward reach EnvironmentParameterProxy_ValueChangeEvent.
                _parameterSet.Subscribe(ServerApplicationPrefix);
            }
        }

        /// <summary>
        /// Switches the handler from counting first reports to forwarding changes.
        /// OpenSubscriptions resets it.
        /// </summary>
        private bool _readyToLogRaised;

        public event EventHandler ReadyToLog;

        protected virtual void OnReadyToLog()
        {
            ReadyToLog?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Identifies the changed proxy by reference comparison. Before readiness it only marks
        /// values as initialised. For example, after sound velocity and temperature have reported,
        /// nothing is raised. Salinity's first report raises ReadyToLog but not a change. A later
        /// temperature change then raises args with only temperatureChanged true.
        /// </summary>
        private void EnvironmentParameterProxy_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var soundVelocityChanged = (sender == _soundVelocityParameterProxy);
            var temperatureChanged = (sender == _temperatureParameterProxy);
            var salinityChanged = (sender == _salinityParameterProxy);

            if (_readyToLogRaised)
            {
                var environmentParameterEventArgs =
                    GetEnvironments(true, soundVelocityChanged, temperatureChanged, salinityChanged);
                InvokeEnvironmentParameterChanged(this, environmentParameterEventArgs);
            }
            else
            {
                if (soundVelocityChanged)
                    _soundVelocityParameterInitialised = true;
                if (temperatureChanged)
                    _temperatureParameterInitialised = true;
                if (salinityChanged)
                    _salinityParameterInitialised = true;
                if (_soundVelocityParameterInitialised && _temperatureParameterInitialised &&
                    _salinityParameterInitialised)
                {
                    // ReadyToLog is invoked before the flag is set, so its subscribers run while
                    // this collector still counts as not ready.
                    OnReadyToLog();
                    _readyToLogRaised = true;
                }
            }
        }

        /// <summary>
        /// Requires an existing set with parameters. It detaches the handlers, then unsubscribes
        /// and terminates the set. Nulling the set lets OpenSubscriptions rebuild everything.
        /// </summary>
        public void CloseSubscriptions()
        {
            if (_parameterSet != null && _parameterSet.Parameters != null)
            {
                _soundVelocityParameterProxy.ValueChangeEvent -= EnvironmentParameterProxy_ValueChangeEvent;
                _temperatureParameterProxy.ValueChangeEvent -= EnvironmentParameterProxy_ValueChangeEvent;
                _salinityParameterProxy.ValueChangeEvent -= EnvironmentParameterProxy_ValueChangeEvent;

                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
        }

        public event EventHandler EnvironmentParameterChanged;

        private void InvokeEnvironmentParameterChanged(object invoker, EventArgs e)
        {
            EnvironmentParameterChanged?.Invoke(invoker, e);
        }

        /// <summary>
        /// Returns a full snapshot. Every changed flag is true and the description is the generic
        /// environment resource text.
        /// </summary>
        public EnvironmentParameterEventArgs GetEnvironments()
        {
            return GetEnvironments(false, true, true, true);
        }

        /// <summary>
        /// Always reads the current value of all three proxies and the play state, whichever one
        /// changed, and packs them into one EnvironmentParameter. Event-driven args get an empty
        /// description.
        /// </summary>
        private EnvironmentParameterEventArgs GetEnvironments(bool fromEvent, bool soundVelocityChanged ,
            bool temperatureChanged, bool salinityChanged)
        {
            var environmentDescription = fromEvent ? string.Empty : Resources.Environment_Generic;

            var environmentParameterEventArgs =
                new EnvironmentParameterEventArgs(_playState.GetValue(), environmentDescription);
            
            environmentParameterEventArgs.Environments.Add(new EnvironmentParameter(
                _soundVelocityParameterProxy.GetValue(), soundVelocityChanged,
                _temperatureParameterProxy.GetValue(), temperatureChanged,
                _salinityParameterProxy.GetValue(), salinityChanged));

            return environmentParameterEventArgs;
        }
    }

    /// <summary>
    /// An immutable snapshot of six sensor settings, each with a flag telling whether it changed.
    /// The string.Empty initializers are overwritten by the constructor, so a null argument is
    /// stored as null.
    /// </summary>
    public class SensorParameter
    {
        private string _type = string.Empty;
        private bool _typeChanged;
        private string _port = string.Empty;
        private bool _portChanged;
        private string _customName = string.Empty;
        private bool _customNameChanged;
        private string _datagram = string.Empty;
        private bool _datagramChanged;
        private string _talker = string.Empty;
        private bool _talkerChanged;
        private string _offset = string.Empty;
        private bool _offsetChanged;

        public string Type => _type;

        public bool TypeChanged => _typeChanged;

        public string Port => _port;

        public bool PortChanged => _portChanged;

        public string CustomName => _customName;

        public bool CustomNameChanged => _customNameChanged;

        public string Datagram => _datagram;

        public bool DatagramChanged => _datagramChanged;

        public string Talker => _talker;

        public bool TalkerChanged => _talkerChanged;

        public string Offset => _offset;

        public bool OffsetChanged => _offsetChanged;

        public SensorParameter(string type, bool typeChanged, string port, bool portChanged, string customName,
            bool customNameChanged, string datagram, bool datagramChanged, string talker, bool talkerChanged,
            string offset, bool offsetChanged)
        {
            _type = type;
            _typeChanged = typeChanged;
            _port = port;
            _portChanged = portChanged;
            _customName = customName;
            _customNameChanged = customNameChanged;
            _datagram = datagram;
            _datagramChanged = datagramChanged;
            _talker = talker;
            _talkerChanged = talkerChanged;
            _offset = offset;
            _offsetChanged = offsetChanged;
        }
    }

    /// <summary>
    /// Has the same shape as EnvironmentParameterEventArgs. The timestamp is taken at construction,
    /// and the Sensors list starts empty for the caller to fill.
    /// </summary>
    public class SensorParameterEventArgs : EventArgs
    {
        private string _description = string.Empty;

        public string Description => _description;

        private DateTime _timestamp = DateTime.UtcNow;

        public DateTime Timestamp => _timestamp;

        private string _playState = string.Empty;

        public string PlayState => _playState;

        private List<SensorParameter> _sensors = new List<SensorParameter>();

        public List<SensorParameter> Sensors => _sensors;

        public SensorParameterEventArgs(string playState, string description)
        {
            _description = description;
            _timestamp = DateTime.UtcNow;
            _playState = playState;
        }
    }
}
