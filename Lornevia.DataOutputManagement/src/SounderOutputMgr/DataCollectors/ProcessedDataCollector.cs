/*
 * Routes processed sounder ping data, NMEA telegrams and annotation text to a list of output
 * destinations. StartOutput creates a PingCollector whose ChannelsReady event opens the
 * subscriptions and whose PingFinished event pushes ping data to the destinations; StopOutput
 * unhooks and drops it. The shared flags _operationStarted, _recordingStarted and _channelsReady
 * decide what gets data: Port destinations are served whenever subscriptions are open, other
 * destinations only while recording. The NMEA and annotation subscriptions are shared, opened for
 * EA400 or Silas destinations and closed when none of those still needs them. Channel parameters
 * are initialized once every channel known to the PingCollector has been reported ready from the
 * view.
 */
namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;

    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
    using Lornevia.CommonAndInterfaces.Interop;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.Interop.NotifyCommunication;
    using Lornevia.CommonAndInterfaces.Interop.Protocol;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
    using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

    /// <summary>
    /// Implements ICommNotify so the collector can subscribe itself to the position-system protocol
    /// and receive raw NMEA callbacks.
    /// </summary>
    public class ProcessedDataCollector: BaseCollector, ICommNotify, ICommNotify7
    {
        /// <summary>
        /// Created in StartOutput and set back to null in StopOutput; StartOutput uses a non-null
        /// value to skip creating it twice.
        /// </summary>
        PingCollector _pingCollector = null;
        private ISensorDataManagerCommunication2 _sensorDataManagerCommunication2;
        /// <summary>
        /// Non-null means the NMEA subscription is open, so OpenNMEASubscription returns early.
        /// </summary>
        IProtocol _punkProtocol = null;
        /// <summary>
        /// Holds the same protocol object as _punkProtocol under the IProtocol4 interface;
        /// CloseNMEASubscription unsubscribes through this one and then clears both.
        /// </summary>
        IProtocol4 _punkProtocol4 = null;
        /// <summary>
        /// Set by the PingCollector ChannelsReady event and reset in StopOutput; StartRecording
        /// waits on it before opening subscriptions.
        /// </summary>
        private bool _channelsReady = false;
        private bool _operationStarted = false;
        /// <summary>
        /// While false, only Port destinations receive ping and NMEA data.
        /// </summary>
        private bool _recordingStarted = false;

        /// <summary>
        /// Non-null while the annotation subscription is active; StartParameterSubscription and
        /// StopParameterSubscription use it as their guard.
        /// </summary>
        ParameterProxySet _annotationParameterSet = null;
        StringParameterProxy _annotationText = new StringParameterProxy();
        /// <summary>
        /// Channel ids reported ready by the view; the values are always true, and the list is
        /// cleared in StopOutput so a new start waits for fresh reports.
        /// </summary>
        readonly SortedList<string, bool> _listOfChannelsReadyFromView = new SortedList<string, bool>();
        
        public ProcessedDataCollector()
        {
            DataTypeName = "ProcessedData";
            Name = DataTypeName;
            EnumType = typeof(EnumOutputType);
        }

        /// <summary>
        /// Returns false for a null destination without calling the base. Once output has started,
        /// subscriptions are reopened so the new destination is served at once.
        /// </summary>
        public override bool AddOutputDestination(IBaseOutput outputDestination)
        {
            if (outputDestination == null) return false;
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);

            var success = base.AddOutputDestination(outputDestination);

            if (_operationStarted)
            {
                OpenSubscriptions();
            }

            return success;
        }

        /// <summary>
        /// Closes the destination's own subscriptions, stops it in the base class, and then drops
        /// the shared annotation and NMEA subscriptions if no EA400 or Silas destination is left to
        /// use them.
        /// </summary>
        public override void StopOutputDestination(IBaseOutput outputDestination)
        {
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            if (outputDestination != null)
            {
                outputDestination.CloseSubscriptions();
            }

            base.StopOutputDestination(outputDestination);
            CloseOneSubscription(outputDestination, false);
        }

        /// <summary>
        /// Maps an EnumOutputType name to a new output object; an unmatched string leaves
        /// dataOutput null, and that null is still passed to SetOutputTypeName and returned.
        /// </summary>
        public override IBaseOutput CreateNewOutputDestination(string outputTypeString)
        {        
            IBaseOutput dataOutput = null;
            if (outputTypeString == EnumOutputType.XTF.ToString())
            {
                dataOutput = new TritonXtfOutput();
            }
            else if(outputTypeString == EnumOutputType.SEGY.ToString())
            {
                dataOutput = new SEGYOutput();
            }
            else if(outputTypeString == EnumOutputType.XYZ.ToString())
            {
                dataOutput = new XYZOutput();
            }
            else if(outputTypeString == EnumOutputType.EA400.ToString())
            {
                dataOutput = new EA400Raw();
            }
            else if (outputTypeString == EnumOutputType.Echogram.ToString())
            {
                dataOutput = new EchogramOutput();
            }
            else if(outputTypeString == EnumOutputType.EK500.ToString())
            {
                dataOutput = new EK500Output();
            } else if (outputTypeString == EnumOutputType.Silas.ToString())
            {
                dataOutput = new SilasRaw();
            }
            // Before StartOutput the PingCollector is null here; StartOutput later passes the new
            // one to every existing destination.
            if (dataOutput is IDataOutputMaker dom)
            {
                dom.PingCollector = _pingCollector;
            }

            SetOutputTypeName(dataOutput, outputTypeString);
            return dataOutput;
        }

        /// <summary>
        /// Uses the indexer for a known id, so a repeated report just sets true again instead of
        /// throwing on Add.
        /// </summary>
        public override void NotifyOneChannelReadyFromView(string channelID)
        {
            if (_listOfChannelsReadyFromView == null)
            {
                return;
            }

            if (_listOfChannelsReadyFromView.ContainsKey(channelID))
            {
                _listOfChannelsReadyFromView[channelID] = true;
            }
            else
            {
                _listOfChannelsReadyFromView.Add(channelID, true);
            }

            ShowDebugMessage(Debug, GetType().Name + "channel: " + channelID, System.Reflection.MethodBase.GetCurrentMethod().Name);

            // The view report may come after the PingCollector knows its channels, so each report
            // retries the initialization.
            TryToInitializeChannelParameters();
            base.NotifyOneChannelReadyFromView(channelID);
        }

        /// <summary>
        /// The flag is set even when channels are not ready, so the later ChannelsReady event opens
        /// the file destinations too; the base StartRecording runs only when channels were already
        /// ready.
        /// </summary>
        public override void StartRecording()
        {
            ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            _recordingStarted = true;
            
            if (!_channelsReady)
            {
                return;
            }
            OpenSubscriptions();
            base.StartRecording();
        }

        /// <summary>
        /// Only File destinations are closed, so Port outputs keep streaming after recording stops.
        /// </summary>
        public override void StopRecording()
        {
            ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

            _recordingStarted = false;
            // Disconnect subscriptions that are not Time preview
            foreach (IBaseOutput dest in ListOfOutputDestinations)
            {
                if (dest.BaseOutputConfiguration.OutputDestination == EnumOutputDestination.File)
                {
                    dest.CloseSubscriptions();
                    // Special case for radiacs NMEA, and two channels
                    CloseOneSubscription(dest, true);
                }
            }

            base.StopRecording();
        }

        /// <summary>
        /// The flag is set before the early return, so a repeated call only refreshes it and never
        /// creates a second PingCollector.
        /// </summary>
        public override void StartOutput()
        {
            _operationStarted = true;
            
            if (_pingCollector != null) return;
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            _pingCollector = new PingCollector(ServiceLocator);
            _pingCollector.PingFinished += PingCollectorOnPingFinished;
            _pingCollector.ChannelsReady += new EventHandler(PingCollectorOnChannelsReady);
            // Flowing the PingCollector into any existing output to handle old configurations
            foreach (IBaseOutput dest in ListOfOutputDestinations)
            {
                if (dest is IDataOutputMaker dom)
                {
                    dom.PingCollector = _pingCollector;
                }
            }
            base.StartOutput();

        }

        /// <summary>
        /// Readiness and the view list are reset so the next StartOutput waits again for
        /// ChannelsReady and fresh view reports.
        /// </summary>
        public override void StopOutput()
        {
            _channelsReady = false;
            _listOfChannelsReadyFromView.Clear();
            if (_pingCollector != null)
            {
                ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
                // Events are unhooked before the subscriptions close so no ping or ready callback
                // reaches a collector that is being torn down.
                _pingCollector.PingFinished -= PingCollectorOnPingFinished;
                _pingCollector.ChannelsReady -= PingCollectorOnChannelsReady;
                CloseAllSubscriptions();
                _pingCollector.TerminateParameters();
            }
            _pingCollector = null;
            _operationStarted = false;
            base.StopOutput();
        }

       
        /// <summary>
        /// Sends each finished ping to every eligible destination and then trims the
        /// PingCollector's buffer.
        /// </summary>
        private void PingCollectorOnPingFinished(object sender, EventArgs eventArgs)
        {
            var failedDest = false;
            try
            {
                List<ulong> pingTimeList = new List<ulong>();
                // Iterates over a copy so the loop is not disturbed if stopping a destination
                // changes the list.
                foreach (IBaseOutput outputDest in ListOfOutputDestinations.ToList())
                {
                    if (_recordingStarted ||
                        (outputDest.BaseOutputConfiguration.OutputDestination == EnumOutputDestination.Port))
                    {
                        // A true return stops that destination; failedDest and pingTimeList are
                        // filled in by the call.
                        if (_pingCollector.SendPingInfoToOutput(outputDest, ref failedDest, ref pingTimeList))
                        {
                            StopOutputDestination(outputDest);
                        }
                    }
                }
                // The whole buffer is flushed only when no call set failedDest; otherwise only the
                // ping times gathered in pingTimeList are removed below.
                if (!failedDest)
                {
                    // Termination of Ping buffer is active only until all subscribers have sent the pingInfoBuffer
                    _pingCollector.ClearAllPingInfo();
                }
                _pingCollector.ClearPinfInfoFromList(pingTimeList);
            }
            catch (Exception exc)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name + "Flushing the ping buffer!!!", exc);
                // After an exception the whole buffer is flushed so stale pings are not resent on
                // the next event.
                _pingCollector.ClearAllPingInfo();
            }

            CollectDataRangeValuesFromOutputs();
        }

        /// <summary>
        /// This is where a StartRecording that arrived before the channels were ready gets its
        /// subscriptions opened.
        /// </summary>
        private void PingCollectorOnChannelsReady(object sender, EventArgs eventArgs)
        {
            _channelsReady = true;
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            OpenSubscriptions();
        }

        /// <summary>
        /// Public, and called both after a view report and after subscriptions open, so whichever
        /// comes last does the work. It returns at the first channel the view has not reported.
        /// With channels A and B known and only A reported, the call returns at B; once B is
        /// reported, every ChannelCollector is flagged ViewParametersReady and initialized.
        /// </summary>
        public void TryToInitializeChannelParameters()
        {
            if (_listOfChannelsReadyFromView == null)
            {
                return;
            }

            if (_pingCollector == null ||
                _pingCollector.ListOfChannelStrings == null ||
                _pingCollector.ListOfChannelStrings.Length == 0)
            {
                return;
            }

            foreach (string channelId in _pingCollector.ListOfChannelStrings)
            {
                if (!_listOfChannelsReadyFromView.ContainsKey(channelId))
                {
                    ShowDebugMessage(Debug, GetType().Name + ": " + channelId + " NOT ready yet!!!!!", System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return;
                }
            }

            foreach (ChannelCollector channelCollector in _pingCollector.ChannelCollectorList)
            {
                channelCollector.ViewParametersReady = true;
                channelCollector.InitializeParameters();
            }

            // The channels were just initialized, so the echogram range values are gathered again.
            CollectDataRangeValuesFromOutputs();
        }


        /// <summary>
        /// Does nothing until the PingCollector knows at least one channel. Each destination that
        /// is a Port, or any destination while recording, opens its own subscriptions.
        /// </summary>
        private void OpenSubscriptions()
        {
            if (_pingCollector.ListOfChannelStrings.Length == 0)
            {
                return;
            }

            foreach (IBaseOutput dest in ListOfOutputDestinations)
            {
                BaseOutputConfiguration fconfig = dest.BaseOutputConfiguration;
                if (_recordingStarted || (fconfig.OutputDestination == EnumOutputDestination.Port))
                {
                    // All output definitions have these functions for subscription.
                    dest.OpenSubscriptions();

                    // Special case for raw and silas, who need annotation and NMEA
                    if (fconfig.OutputTypeName == EnumOutputType.EA400.ToString() || fconfig.OutputTypeName == EnumOutputType.Silas.ToString())
                    {
                        // Several EA400 or Silas destinations share one annotation and one NMEA
                        // subscription; both open calls return early when already open.
                        OpenAnnotationSubscriptions();
                        OpenNMEASubscription();
                    }
                }
            }

            TryToInitializeChannelParameters();
        }

        /// <summary>
        /// Acts only when the given destination is EA400. With stopRecording false, it counts every
        /// EA400 and Silas destination. With true, it counts only those whose destination is not
        /// File, since file outputs are being closed. When the count is zero, the shared annotation
        /// and NMEA subscriptions are closed. Example: when recording stops with an EA400 file
        /// output and a Silas port output, the Silas port is counted and both subscriptions stay
        /// open.
        /// </summary>
        private void CloseOneSubscription(IBaseOutput iBaseOutput, bool stopRecording)
        {
            BaseOutputConfiguration fconfig = iBaseOutput.BaseOutputConfiguration;
            if (fconfig == null) return;
            if (fconfig.OutputTypeName != EnumOutputType.EA400.ToString())
            {
                return;
            }

            if (_pingCollector == null)
            {
                return;
            }

            var listOfOutputDestinations = !stopRecording ? 
                ListOfOutputDestinations.FindAll(dest => dest.BaseOutputConfiguration?.OutputTypeName == EnumOutputType.EA400.ToString() ||
                                                      dest.BaseOutputConfiguration?.OutputTypeName == EnumOutputType.Silas.ToString()) :
                ListOfOutputDestinations.FindAll(dest => { 
                    if (dest.BaseOutputConfiguration?.OutputTypeName == EnumOutputType.EA400.ToString() || 
                        dest.BaseOutputConfiguration?.OutputTypeName == EnumOutputType.Silas.ToString())
                    {
                        // For a BaseOutputConfiguration, a destination is kept only when it is not
                        // a File destination.
                        return dest.BaseOutputConfiguration is BaseOutputConfiguration outputConfiguration ? outputConfiguration.OutputDestination != EnumOutputDestination.File : true;
                    } 
                    return false;});
            if (listOfOutputDestinations.Count <= 0)
            {
                CloseAnnotationSubscriptions();
                CloseNMEASubscription();
            }
        }
     
        /// <summary>
        /// Used by StopOutput; closes every destination's subscriptions and then the shared
        /// annotation and NMEA ones.
        /// </summary>
        private void CloseAllSubscriptions()
        {
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            // Termination of all subscriptions others than annotation, nmea and water column, server output and parameter buffer
            foreach (IBaseOutput outputDest in ListOfOutputDestinations)
            {
                outputDest.CloseSubscriptions();
            }
            CloseAnnotationSubscriptions();
            CloseNMEASubscription();
        }


        #region NMEA
        /// <summary>
        /// Looks up the sensor data manager, takes the protocol object from the "PosSystem"
        /// communication properties and subscribes this collector to it. Exceptions are logged and
        /// not rethrown, so a failure leaves NMEA unsubscribed.
        /// </summary>
        public void OpenNMEASubscription()
        {
            try
            {
                if (_punkProtocol != null) return;
                ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);

                // Now start the recording of all the other subscribed variables.
                if (ServiceLocator != null)
                    _sensorDataManagerCommunication2 =
                        (ISensorDataManagerCommunication2) ServiceLocator.LocateService(
                            typeof(ISensorDataManagerCommunication2));
                
                if (_sensorDataManagerCommunication2 != null)
                {
                    _sensorDataManagerCommunication2.GetCommProperties("PosSystem",
                        out _, out object pProtocol);

                    _punkProtocol = pProtocol as IProtocol;
                    _punkProtocol4 = pProtocol as IProtocol4;

                    //
                    // Subscribe to the NMEA protocol
                    //
                    _punkProtocol?.Subscribe(this);
                }
            }
            catch (Exception exc)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, exc);
            }
        }

        /// <summary>
        /// Exceptions are logged and swallowed; clearing both fields lets the next
        /// OpenNMEASubscription query the protocol again.
        /// </summary>
        public void CloseNMEASubscription()
        {
            try
            {
                //
                // Unsubscribe to the NMEA protocol
                //
                if (_punkProtocol4 != null)
                {
                    _punkProtocol4.UnSubscribe(this);
                    _punkProtocol4 = null;
                    _punkProtocol = null;
                    
                    ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception exc)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, exc);
            }
            
        }
        #endregion

        #region Annotation
        private void OpenAnnotationSubscriptions()
        {
            // Subscribes to the annotation text parameter under the annotation manager path.
            StartParameterSubscription(ref _annotationParameterSet, ref _annotationText, AnnotationTextOnValueChangeEvent,
                EKText.AnnotationManagerString + "/" + EKText.AnnotationTextString);
        }

        private void CloseAnnotationSubscriptions()
        {
            StopParameterSubscription(ref _annotationParameterSet, ref _annotationText, AnnotationTextOnValueChangeEvent);
            ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The ref parameters let this set the caller's field. It does nothing without a
        /// ServiceLocator or when the set already exists. Otherwise it builds a proxy set on the
        /// parameter server, adds the initialized proxy, attaches the handler and subscribes under
        /// ServerApplicationPrefix.
        /// </summary>
        private void StartParameterSubscription(ref ParameterProxySet parameterSet,
            ref StringParameterProxy stringParameterText, ValueChangeEventHandler onValueChangeEvent,
            string subsriptionText)
        {
            if (ServiceLocator == null) return;
            if (parameterSet != null) return;
            parameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));
            parameterSet.Add(stringParameterText.Initialize(subsriptionText));
            stringParameterText.ValueChangeEvent += onValueChangeEvent;
            parameterSet.Subscribe(ServerApplicationPrefix);
        }

        /// <summary>
        /// Detaches the handler, then unsubscribes and terminates the set; nulling the caller's
        /// field lets StartParameterSubscription run again. The proxy object itself is kept and
        /// initialized again on the next start.
        /// </summary>
        private void StopParameterSubscription(ref ParameterProxySet parameterSet,
            ref StringParameterProxy stringParameterText, ValueChangeEventHandler onValueChangeEvent)
        {
            if (parameterSet == null) return;
            stringParameterText.ValueChangeEvent -= onValueChangeEvent;
            parameterSet.Unsubscribe();
            parameterSet.Terminate();
            parameterSet = null;
        }

        /// <summary>
        /// Same sequence as the string overload, for a DoubleParameterProxy.
        /// </summary>
        private void StartParameterSubscription(ref ParameterProxySet parameterSet,
            ref DoubleParameterProxy doubleParameterValue, ValueChangeEventHandler onValueChangeEvent,
            string subsriptionText)
        {
            if (ServiceLocator == null) return;
            if (parameterSet != null) return;
            parameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));
            parameterSet.Add(doubleParameterValue.Initialize(subsriptionText));
            doubleParameterValue.ValueChangeEvent += onValueChangeEvent;
            parameterSet.Subscribe(ServerApplicationPrefix);
        }

        private void StopParameterSubscription(ref ParameterProxySet parameterSet,
            ref DoubleParameterProxy doubleParameterValue, ValueChangeEventHandler onValueChangeEvent)
        {
            if (parameterSet == null) return;
            doubleParameterValue.ValueChangeEvent -= onValueChangeEvent;
            parameterSet.Unsubscribe();
            parameterSet.Terminate();
            parameterSet = null;
        }

        /// <summary>
        /// Builds an annotation packet for each output maker and writes it with the parameter time;
        /// a failed write stops that destination. Unlike NMEA and ping data, annotation is written
        /// without checking recording state or destination kind.
        /// </summary>
        private void AnnotationTextOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // We do not handle the reading here, it comes from XML
            if (args.parameterTime == 0)
            {
                return;
            }
            try
            {
                foreach (IBaseOutput iBaseOutput in ListOfOutputDestinations.ToList())
                {
                    if (iBaseOutput is IDataOutputMaker dataOutputMaker)
                    {
                        // A parameter value that is not a string throws here; the catch below logs
                        // it and skips the remaining destinations.
                        byte[] buf = dataOutputMaker.MakeAnnotation((string)args.parameterValue, args.parameterTime);
                        if (iBaseOutput.Output != null && buf != null)
                        {
                            if (!iBaseOutput.Output.WriteBufferToOutput(buf, args.parameterTime, true))
                            {
                                StopOutputDestination(iBaseOutput);
                            }
                        } 
                    }
                }
            }
            catch (Exception exc)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, exc);
            }
        }
        #endregion

        #region ICommNotify Members
        /// <summary>
        /// Does nothing; NMEA input is handled in DataReceivedRaw.
        /// </summary>
        public void DataReceived(ref byte pData, int nLength)
        {
        }

        /// <summary>
        /// Joins the two 32-bit halves into a 64-bit time tag, copies the incoming bytes, and
        /// passes them to every output maker under the same recording or Port rule as the ping
        /// data.
        /// </summary>
        public void DataReceivedRaw(ref byte pData, int nNoOfBytes, string bstrName, uint dwTimeTagLow,
            uint dwTimeTagHigh, uint dwDuration)
        {
            var timeTagLowBytes = BitConverter.GetBytes(dwTimeTagLow);
            var timeTagHighBytes = BitConverter.GetBytes(dwTimeTagHigh);
            var timeTag = new byte[timeTagLowBytes.Length + timeTagHighBytes.Length];
            Buffer.BlockCopy(timeTagLowBytes, 0, timeTag, 0, timeTagLowBytes.Length);
            Buffer.BlockCopy(timeTagHighBytes, 0, timeTag, timeTagLowBytes.Length, timeTagHighBytes.Length);
            // GetBytes and ToUInt64 use the same machine byte order, so on a little-endian machine
            // low 0x00000001 and high 0x00000002 give 0x0000000200000001.
            var timeTagValue = BitConverter.ToUInt64(timeTag, 0);
            // Must copy the input data buffer before marshalled away from us
            byte[] inputDataBuffer = new byte[nNoOfBytes];
            unsafe
            {
                // Work with unsafe objects
                fixed (byte* pData2 = &pData, pInputDataBuffer = inputDataBuffer)
                {
                    byte*
                        pData21 = pData2,
                        pInputDataBuffer1 = pInputDataBuffer;
                    // Make a copy of input buffer
                    for (int i = 0; i < nNoOfBytes; i++)
                    {
                        *pInputDataBuffer1 = *pData21;
                        pInputDataBuffer1++;
                        pData21++;
                    }
                }
            }

            try
            {
                foreach (IBaseOutput iBaseOutput in ListOfOutputDestinations.ToList())
                {
                    if (iBaseOutput is IDataOutputMaker dataOutputMaker)
                    {
                        // A null packet from MakeNMEA means nothing is written for that
                        // destination.
                        byte[] buf = dataOutputMaker.MakeNMEA(inputDataBuffer, timeTagValue);
                        if (iBaseOutput.Output != null && buf != null)
                        {
                            if (_recordingStarted ||
                                (iBaseOutput.BaseOutputConfiguration.OutputDestination == EnumOutputDestination.Port))
                            {
                                // A failed write stops the destination, which is why the loop runs
                                // over a copy of the list.
                                if (!iBaseOutput.Output.WriteBufferToOutput(buf, timeTagValue, true))
                                {
                                    StopOutputDestination(iBaseOutput);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, exc);
            }
        }

        #endregion

        /// <summary>
        /// Resets the PingCollector's range values and feeds it each destination's specific
        /// configuration; destinations that are not echograms pass null because of the as cast. It
        /// runs after every ping and after channel initialization, and does nothing before
        /// StartOutput.
        /// </summary>
        public void CollectDataRangeValuesFromOutputs()
        {
            if (_pingCollector == null) return;

            _pingCollector.ResetCollectDataRangeValuesFromOutputs();
            foreach (var output in ListOfOutputDestinations)
            {
                var output1 = output.BaseOutputConfiguration.SpecificOutputConfiguration as EchogramOutputConfiguration;
                _pingCollector.CollectDataRangeValuesFromOutputs(output1);
            }
            
        }
    }
}
