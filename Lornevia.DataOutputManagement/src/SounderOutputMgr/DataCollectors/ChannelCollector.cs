/*
 * Collects all processed and raw data for one sounder channel, one ping at a time, and reports
 * when a ping is complete. Public Open/Change/Close methods open data subscriptions on the
 * processing manager or the transceiver manager. Each one is keyed by a cookie, reference-counted
 * in _nrOfSubscriptions and tracked per ping in _subscriptions. NotifyDataChanged takes each
 * incoming buffer and reads its ping time from the first eight bytes. It stores the data in a
 * ChannelInfo for that time, created on demand from current parameter values, and calls
 * CheckPingEnd. Once every tracked cookie has delivered data for the ping, PingFinished is raised.
 * RemoveChannel is raised when no subscription is left. Range values requested by several outputs
 * are merged into maxima and pushed to the open subscriptions as partial changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// Per-channel subscriber that receives processed-data callbacks through
    /// IProcessedDataSubscriber.NotifyDataChanged. Callers must call InitializeParameters, once
    /// ViewParametersReady is set, before parameter values or transducer offsets are meaningful.
    /// They must call ResetPing between pings so that completion tracking starts again from
    /// all-false.
    /// </summary>
    public class ChannelCollector : IProcessedDataSubscriber
    {
        /// <summary>
        /// Prefix passed to ParameterProxySet.Subscribe in InitializeParameters.
        /// </summary>
        private const string ServerApplicationPrefix = "Local";
        #region private members

        /// <summary>
        /// Set of parameter proxies created by InitializeParameters and cleared by
        /// TerminateParameters. While it is non-null, InitializeParameters returns at once, so a
        /// second initialization needs a TerminateParameters first.
        /// </summary>
        private ParameterProxySet _parameterSet;

        private readonly string _channelId;
        /// <summary>
        /// Holds the latest processed ping time (ulong value)
        /// </summary>
        public UInt64 CurrentPingTime;

        /// <summary>
        /// One ChannelInfo per ping, keyed by ping time. Because the list is sorted, index 0 is
        /// always the oldest ping, which the trimming in GetAndCreateChannelInfoForPingTime relies
        /// on.
        /// </summary>
        SortedList<UInt64, ChannelInfo> _channelInfoList = new SortedList<ulong, ChannelInfo>();

        /// <summary>
        /// Publisher for processed data such as Sv, Ss, power, TS, echograms, echo traces and
        /// bottom detection. It is resolved in the constructor and may be null if the located
        /// service does not implement IProcessedDataPublisher.
        /// </summary>
        readonly IProcessedDataPublisher _processedDataPublisher = null;
        /// <summary>
        /// Publisher for transceiver-level data: complex samples and angles. CloseSubscription
        /// picks this publisher for those two cookies only.
        /// </summary>
        readonly IProcessedDataPublisher _transceiverDataPublisher = null;
        /// <summary>
        /// Own-ship manager, queried for transducer orientation, offsets, depth below surface and
        /// position.
        /// </summary>
        readonly IOwnShipManagerM _ownShipManager = null;

        /// <summary>
        /// Subscription cookies; 0 means not open. Each Change method opens a new subscription when
        /// its cookie is 0 and otherwise changes the existing one. CloseSubscription resets the
        /// cookie to 0 after closing.
        /// </summary>
        int _sampleDataSvCookie;
        int _sampleDataSsCookie;
        int _sampleDataProcessingChainCookie;
        int _sampleDataPowerCookie;
        int _sampleDataComplexCookie;
        int _sampleDataAngleCookie;
        int _sampleDataTSCookie;
        int _bottomDetectionCookie;
        int _echogramBottomCookie;
        int _echogramSurfaceCookie;
        int _echoTraceCookie;
        /// <summary>
        /// Fixed key for the biomass entry in the subscription tables. Biomass arrives through a
        /// parameter change event rather than a publisher, so no cookie is ever returned for it. It
        /// must stay nonzero, because AddNewSubcription rejects 0.
        /// </summary>
        int _pingBiomassCookie = 9999;

        /// <summary>
        /// Complex and real-part output share the one complex subscription. These flags decide
        /// which of the two Put methods NotifyDataChanged calls for that cookie.
        /// </summary>
        bool _setComplex;
        bool _setRealPart;

        readonly ServiceLocator _serviceLocator;
        /// <summary>
        /// Debug level passed through to BaseCollector.ShowDebugMessage.
        /// </summary>
        public int Debug;
        /// <summary>
        /// Cookie to "data for the current ping has arrived". ResetPing sets every entry to false
        /// and CheckPingEnd sets its cookie to true. A ping is finished when every entry is true,
        /// and RemoveChannel is raised when this table becomes empty.
        /// </summary>
        private readonly SortedList<int, bool> _subscriptions = new SortedList<int, bool>();
        /// <summary>
        /// Cookie to number of Open calls still holding it. A subscription is only closed at the
        /// publisher when the count falls to zero. Example: opening Sv for two outputs gives count
        /// 2; the first close drops it to 1 and keeps the subscription.
        /// </summary>
        private readonly SortedList<int, int> _nrOfSubscriptions = new SortedList<int, int>();
        #endregion

        #region Parameters

        /// <summary>
        /// Parameter proxies bound to parameter-server paths in InitializeParameters.
        /// CreateNewChannelInfo copies their values into every new ChannelInfo, so each ping
        /// records the settings in force when its first buffer arrived.
        /// </summary>
        public DoubleParameterProxy RangeParameter = new DoubleParameterProxy();
        public DoubleParameterProxy StartRangeParameter = new DoubleParameterProxy();
        public DoubleParameterProxy PingBiomassParameter = new DoubleParameterProxy();
        public DoubleParameterProxy SampleIntervalParameter = new DoubleParameterProxy();
        public DoubleParameterProxy SampleIntervalProcessParameter = new DoubleParameterProxy();
        public DoubleParameterProxy PulseLengthParameter = new DoubleParameterProxy();
        public DoubleParameterProxy FrequencyParameter = new DoubleParameterProxy();
        public DoubleParameterProxy FrequencyStartParameter = new DoubleParameterProxy();
        public DoubleParameterProxy FrequencyEndParameter = new DoubleParameterProxy();
        public IntParameterProxy PulseFormParameter = new IntParameterProxy();
        public DoubleParameterProxy BandWithParameter = new DoubleParameterProxy();
        public DoubleParameterProxy TransmitPowerParameter = new DoubleParameterProxy();
        public IntParameterProxy BeamTypeParameter = new IntParameterProxy();
        public DoubleParameterProxy GainParameter = new DoubleParameterProxy();
        public DoubleParameterProxy EquivalentBeamAngleParameter = new DoubleParameterProxy();
        public DoubleParameterProxy BeamWidthAlongshipParameter = new DoubleParameterProxy();
        public DoubleParameterProxy BeamWidthAthwartshipParameter = new DoubleParameterProxy();
        public DoubleParameterProxy AngleSensitivityAlongshipParameter = new DoubleParameterProxy();
        public DoubleParameterProxy AngleSensitivityAthwartshipParameter = new DoubleParameterProxy();
        public DoubleParameterProxy OffsetAlongshipParameter = new DoubleParameterProxy();
        public DoubleParameterProxy OffsetAthwartshipParameter = new DoubleParameterProxy();
        // Transducer pitch and roll (primarily for Hull mounted calibration)
        public DoubleParameterProxy AbsortionParameter = new DoubleParameterProxy();
        public DoubleParameterProxy VariableDraftParameter = new DoubleParameterProxy();
        public DoubleParameterProxy TransducerPitchParameter = new DoubleParameterProxy();
        public DoubleParameterProxy TransducerRollParameter = new DoubleParameterProxy();
        public DoubleParameterProxy TransducerAzimuthParameter = new DoubleParameterProxy();
        string _transducerName = "";
        /// <summary>
        /// Range and pixel-count requests, one entry per registering output.
        /// EvaluateDataRangeValuesFromOutputs reduces each list to its maximum. The lists only grow
        /// until ResetCollectDataRangeValuesFromOutputs clears them.
        /// </summary>
        private readonly List<double> _rangeList = new List<double>();
        private readonly List<double> _rangeStartList = new List<double>();
        private readonly List<int> _echogramBottomCountList = new List<int>();
        private readonly List<int> _echogramSurfaceCountList = new List<int>();
        private readonly List<double> _rangeBottomList = new List<double>();
        private readonly List<double> _rangeBottomStartList = new List<double>();
        private readonly List<double> _rangeSurfaceList = new List<double>();
        private readonly List<double> _rangeSurfaceStartList = new List<double>();
        /// <summary>
        /// Current merged maxima computed from the lists above.
        /// </summary>
        private double _range;
        private double _rangeStart;
        private int _echogramBottomCount;
        private int _echogramSurfaceCount;
        private double _rangeBottom;
        private double _rangeBottomStart;
        private double _rangeSurface;
        private double _rangeSurfaceStart;
        /// <summary>
        /// Last values pushed to the publishers. They start at -1 so that the first evaluation
        /// differs from them by more than Tolerance and sends every value, even a maximum of 0.
        /// </summary>
        private double _rangeOld = -1;
        private double _rangeStartOld = -1;
        private int _echogramBottomCountOld = -1;
        private int _echogramSurfaceCountOld = -1;
        private double _rangeBottomOld = -1;
        private double _rangeBottomStartOld = -1;
        private double _rangeSurfaceOld = -1;
        private double _rangeSurfaceStartOld = -1;
        private const double Tolerance = 0.0001; // used when compare double values. 

        #endregion

        #region Properties

        /// <summary>
        /// Resolves the three services once. The casts use "as", so a service lacking the wanted
        /// interface leaves that field null, and later calls check for null before use.
        /// </summary>
        public ChannelCollector(string channelId, ServiceLocator serviceLocator)
        {
            _channelId = channelId;
            _serviceLocator = serviceLocator;
            _processedDataPublisher = _serviceLocator.LocateService(typeof(IProcessingManager)) as IProcessedDataPublisher;
            _transceiverDataPublisher = _serviceLocator.LocateService(typeof(ITransceiverManager)) as IProcessedDataPublisher;
            _ownShipManager = _serviceLocator.LocateService(typeof(IOwnShipManagerM)) as IOwnShipManagerM;
            ViewParametersReady = false;
        }

        public string ChannelId { get { return _channelId; } }

        public int ChannelNumber { get; set; }

        /// <summary>
        /// Gate for InitializeParameters. Until something sets this to true, parameter proxies are
        /// not bound.
        /// </summary>
        public bool ViewParametersReady { get; set; }

        #endregion

        /// <summary>
        /// Binds every parameter proxy to its path on the parameter server, subscribes the set and
        /// then reads transducer information. Exceptions are logged and not rethrown, so a failure
        /// can leave _parameterSet created but partly filled.
        /// </summary>
        public void InitializeParameters()
        {
            try
            {
                // Guards against building a second proxy set and against binding before the view
                // parameters exist.
                if (_parameterSet != null || !ViewParametersReady)
                {
                    return;
                }

                _parameterSet = new ParameterProxySet(_serviceLocator.LocateService(typeof(IParameterServerDN)));

                // Transceiver parameters live under "<transceiver manager>/<channel id>/<name>".
                string transceiverMgrParameterString = EKText.TransceiverMgrString + "/" + _channelId + "/";
                _parameterSet.Add(SampleIntervalParameter.Initialize(transceiverMgrParameterString + EKText.SampleIntervalString));
                _parameterSet.Add(PulseLengthParameter.Initialize(transceiverMgrParameterString + EKText.PulseLengthString));
                _parameterSet.Add(FrequencyParameter.Initialize(transceiverMgrParameterString + EKText.FrequencyString));
                _parameterSet.Add(FrequencyStartParameter.Initialize(transceiverMgrParameterString + EKText.FrequencyStartString));
                _parameterSet.Add(FrequencyEndParameter.Initialize(transceiverMgrParameterString + EKText.FrequencyEndString));
                _parameterSet.Add(PulseFormParameter.Initialize(transceiverMgrParameterString + EKText.PulseFormString));
                _parameterSet.Add(BandWithParameter.Initialize(transceiverMgrParameterString + EKText.BandWidthString));
                _parameterSet.Add(TransmitPowerParameter.Initialize(transceiverMgrParameterString + EKText.TransmitPowerString));
                _parameterSet.Add(BeamTypeParameter.Initialize(transceiverMgrParameterString + EKText.BeamTypeString));
                _parameterSet.Add(GainParameter.Initialize(transceiverMgrParameterString + EKText.GainString));
                _parameterSet.Add(EquivalentBeamAngleParameter.Initialize(transceiverMgrParameterString + EKText.EquivalentBeamAngleString));
                _parameterSet.Add(BeamWidthAlongshipParameter.Initialize(transceiverMgrParameterString + EKText.BeamWidthAlongshipString));
                _parameterSet.Add(BeamWidthAthwartshipParameter.Initialize(transceiverMgrParameterString + EKText.BeamWidthAthwartshipString));
                _parameterSet.Add(AngleSensitivityAlongshipParameter.Initialize(transceiverMgrParameterString + EKText.AngleSensitivityAlongshipString));
                _parameterSet.Add(AngleSensitivityAthwartshipParameter.Initialize(transceiverMgrParameterString + EKText.AngleSensitivityAthwartshipString));
                _parameterSet.Add(OffsetAlongshipParameter.Initialize(transceiverMgrParameterString + EKText.AngleOffsetAlongshipString));
                _parameterSet.Add(OffsetAthwartshipParameter.Initialize(transceiverMgrParameterString + EKText.AngleOffsetAthwartshipString));
                _parameterSet.Add(AbsortionParameter.Initialize(transceiverMgrParameterString + EKText.AbsorptionCoefficientString));

                // Display range and start range come from the upper echogram of this channel's
                // window. Their change events feed the range merge, so a user change in the
                // display widens or narrows the subscribed data range.
                string transferModeUpperEchoString = "WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + "/"
                                                     + _channelId + "/" + ParameterText.ScreenManagement2.UpperEchogramString + "/";
                _parameterSet.Add(RangeParameter.Initialize(transferModeUpperEchoString + EKText.RangeString));
                _parameterSet.Add(StartRangeParameter.Initialize(transferModeUpperEchoString + EKText.RangeStartString));
                // These handlers are removed again in TerminateParameters; both must stay paired
                // to avoid a second subscription to the same event.
                RangeParameter.ValueChangeEvent += RangeParameterParameterValueChangeEvent;
                StartRangeParameter.ValueChangeEvent += StartRangeParameterOnValueChangeEvent;

                // The biomass proxy is only bound here. Its change handler is attached in
                // OpenBiomassSubscriptions.
                string winManagerUpperEchoPartString = "WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + "/"
                                                     + _channelId + "/" + ParameterText.ScreenManagement2.UpperEchogramString + "/"
                                                     + "PingBiomass";
                _parameterSet.Add(PingBiomassParameter.Initialize(winManagerUpperEchoPartString));

                // Sample interval used in processing is read from the processing manager's common
                // channel settings, separate from the transceiver's own sample interval.
                string processingMgrChString = EKText.ProcessingMgrString + "/"
                                               + _channelId + "/" + EKText.ChannelProcessingCommonString + "/";
                _parameterSet.Add(SampleIntervalProcessParameter.Initialize(processingMgrChString + EKText.SampleIntervalString));

                // Subscribe is called after all proxies are added, so every proxy in the set takes
                // part in the subscription.
                _parameterSet.Subscribe(ServerApplicationPrefix);

                // Runs after the proxy set exists, because it fills the offsets and serial number
                // used later by CreateNewChannelInfo.
                UpdateTransducerInfo();
                BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Detaches the range handlers, then unsubscribes and terminates the proxy set. It nulls
        /// the set so InitializeParameters can build a fresh one.
        /// </summary>
        public void TerminateParameters()
        {
            if (_parameterSet != null && _parameterSet.Parameters != null)
            {
                RangeParameter.ValueChangeEvent -= RangeParameterParameterValueChangeEvent;
                StartRangeParameter.ValueChangeEvent -= StartRangeParameterOnValueChangeEvent;
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
            BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
        }
        #region General Initialized

        /// <summary>
        /// Initialized the channelInfo with the current values
        /// </summary>
        /// <returns></returns>
        private ChannelInfo CreateNewChannelInfo()
        {
            // Builds a snapshot of the channel for a new ping. The echogram type and side-scan
            // side are chosen from the own-ship transducer's orientation. The offsets cached by
            // UpdateTransducerInfo are copied in as the transducer position.
            var channelInfo = new ChannelInfo(ChannelId);

            // EK General
            channelInfo.SampleInterval = SampleIntervalParameter.GetValue();
            channelInfo.SampleIntervalProcess = SampleIntervalProcessParameter.GetValue();
            channelInfo.PulseLength = PulseLengthParameter.GetValue();
            channelInfo.Frequency = FrequencyParameter.GetValue();
            channelInfo.FrequencyStart = FrequencyStartParameter.GetValue();
            channelInfo.FrequencyEnd = FrequencyEndParameter.GetValue();
            channelInfo.PulseForm = PulseFormParameter.GetValue();
            // True only after a processing-chain subscription was opened with a nonzero cookie.
            channelInfo.IsUsingProcessingChain = _useProcessingChain;
            // If the own-ship manager does not implement IOwnShipTransducerDepth, EchogramType and
            // SideScanSide are left as the ChannelInfo constructor set them.
            IOwnShipTransducerDepth ownShipTransducerDepthM = _ownShipManager as IOwnShipTransducerDepth;
            if (ownShipTransducerDepthM != null)
            {
                var transducer = ownShipTransducerDepthM.GetTransducer(channelInfo.ChannelId);
                if (transducer == null)
                {
                    // If we do not have a Transducer we assume it is a surface echogram
                    channelInfo.EchogramType = EKText.SurfaceString;
                    channelInfo.SideScanSide = 0;
                }
                else if (transducer.Orientation == enumTransducerOrientation.BottomSideScan.ToString())
                {
                    channelInfo.SideScanSide = 0;
                    channelInfo.EchogramType = EKText.SideScanString;
                }
                else if (transducer.Orientation == enumTransducerOrientation.UpperSideScan.ToString())
                {
                    channelInfo.SideScanSide = 1;
                    channelInfo.EchogramType = EKText.SideScanString;
                }
                else if (transducer.Orientation == enumTransducerOrientation.Bottom.ToString())
                {
                    channelInfo.EchogramType = EKText.SurfaceString;
                }
            }

            // EK Transceiver specific
            channelInfo.BandWith = BandWithParameter.GetValue();
            channelInfo.TransmitPower = TransmitPowerParameter.GetValue();
            channelInfo.BeamType = BeamTypeParameter.GetValue();
            channelInfo.Gain = GainParameter.GetValue();
            channelInfo.EquivalentBeamAngle = EquivalentBeamAngleParameter.GetValue();
            channelInfo.BeamWidthAlongship = BeamWidthAlongshipParameter.GetValue();
            channelInfo.BeamWidthAthwartship = BeamWidthAthwartshipParameter.GetValue();
            channelInfo.AngleSensitivityAlongship = AngleSensitivityAlongshipParameter.GetValue();
            channelInfo.AngleSensitivityAthwartship = AngleSensitivityAthwartshipParameter.GetValue();
            channelInfo.OffsetAlongship = OffsetAlongshipParameter.GetValue();
            channelInfo.OffsetAthwartship = OffsetAthwartshipParameter.GetValue();
            channelInfo.Absortion = AbsortionParameter.GetValue();

            // Getting Transducer Info
            channelInfo.ChannelNumber = ChannelNumber;
            channelInfo.TransducerAlong = _xOffset;
            channelInfo.TransducerAthwart = _yOffset;
            channelInfo.TransducerDown = _zOffset;
            // Via transducer depth manager and history storage: channelInfo.TransducerDepth
            channelInfo.VariableDraft = VariableDraftParameter.GetValue();

            channelInfo.TransducerPitch = TransducerPitchParameter.GetValue();
            channelInfo.TransducerRoll = TransducerRollParameter.GetValue();
            channelInfo.TransducerAzimuth = TransducerAzimuthParameter.GetValue();
            
            return channelInfo;
        }

        double _xOffset, _yOffset, _zOffset;
        int _transducerSerialNumber;
        bool _useProcessingChain;
        /// <summary>
        /// Finds this channel among the transceiver manager's channels to get the transducer serial
        /// number and name. It then looks up the own-ship transducer with that name and serial
        /// number to cache its X, Y and Z offsets. Nothing is read if the channel enumeration is
        /// not OK.
        /// </summary>
        private void UpdateTransducerInfo()
        {
            object channelSink;
            ITransceiverManager transceiverManager = _transceiverDataPublisher as ITransceiverManager;
            // EnumChannels returns a COM enumerator object, which ComEnumUnknown wraps so it can
            // be iterated with foreach.
            transceiverManager.EnumChannels(out channelSink);
            var channels = new ComEnumUnknown(channelSink);
            if (channels.IsOK())
            {
                foreach (object o in channels)
                {
                    IChannel channel = o as IChannel;
                    if (channel == null) continue;
                    // The channel is matched on its long id, the same string this collector was
                    // created with.
                    if (channel.ChannelIdLong != ChannelId) continue;

                    // Getting SerialNumber for this channel
                    IChannelParameters channelParameters = o as IChannelParameters;
                    if (channelParameters != null)
                    {
                        _transducerSerialNumber = channelParameters.TransducerSerialNumber;
                    }

                    // Getting Transducer Name
                    IParameterProviderDN parameterProvider = (IParameterProviderDN) channel;
                    if (parameterProvider == null) break;
                    int channelSenderCookie = -1;

                    object name=null;
                    name = null;
                    // The name is read through the channel's parameter provider. The returned
                    // cookie is not used further. A null value stops the search with the name
                    // unchanged.
                    parameterProvider.GetParameter_r(EKText.TransducerNameString, out name, out channelSenderCookie);
                    if (name == null) break;
                    _transducerName = (string) name;
                    break;
                }

                // Getting Transducer Offset from OwnShipManagement
                IList<ITransducer2> transducers = _ownShipManager.Transducers.OfType<ITransducer2>().ToList();
                foreach (var transducer in transducers)
                {
                    if (transducer.Name != _transducerName) continue;
                    // This test verifies that the offset (X,Y,Z) is taken from the right transducer (The user have to add SerialNumber when specifying the ping)
                    if (transducer.SerialNumber != _transducerSerialNumber) continue;
                    // The first transducer matching both name and serial number wins; the others
                    // are ignored.
                    _xOffset = transducer.XOffset;
                    _yOffset = transducer.YOffset;
                    _zOffset = transducer.ZOffset;
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Recomputes the merged ranges whenever the display range changes. The display value acts
        /// as a lower bound on the subscribed range in EvaluateDataRangeValuesFromOutputs. Null
        /// values are ignored.
        /// </summary>
        private void RangeParameterParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null) return;
            EvaluateDataRangeValuesFromOutputs();
            EvaluateSubscriptionChange();
        }
        private void StartRangeParameterOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null) return;
            EvaluateDataRangeValuesFromOutputs();
            EvaluateSubscriptionChange();
        }

        #region Parameters callbacks
        /// <summary>
        /// Used to listen to changes done via ui or parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void PingBiomassParameterOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only events carrying a ping time are used, and only for a ping that already has a
            // ChannelInfo. A biomass value never creates a new ping entry.
            if (args.parameterTime > 0)
            {
                var channelInfo = GetChannelInfoForPingTime(args.parameterTime);
                if (channelInfo != null)
                {
                    // The cast unboxes the value, so the event must carry a boxed double.
                    channelInfo.PingBiomass = (double)args.parameterValue;
                    // Marks the fixed biomass key as delivered for this ping, which can complete
                    // the ping like any data buffer.
                    CheckPingEnd(args.parameterTime, _pingBiomassCookie, channelInfo);
                }
            }
        }
        #endregion
        #region SampleDataSvSubscriptions
        /// <summary>
        /// Opens or changes the Sv subscription, then counts one more holder of its cookie. If
        /// opening failed and the cookie is still 0, AddNewSubcription logs a failure and records
        /// nothing.
        /// </summary>
        public void OpenSampleDataSvSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            ChangeSampleDataSvSubscriptions(echogramOutput);
            AddNewSubcription(_sampleDataSvCookie);
        }
        /// <summary>
        /// Registers the output's surface range and start range in the merge lists before building
        /// the subscription. The published subscription itself requests auto-range and is later
        /// narrowed by EvaluateSubscriptionChange.
        /// </summary>
        public void ChangeSampleDataSvSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            if (echogramOutput != null)
            {
                _rangeList.Add(echogramOutput.RangeSurface);
                _rangeStartList.Add(echogramOutput.RangeSurfaceStart);
                EvaluateDataRangeValuesFromOutputs();
            }
            try
            {
                if (_processedDataPublisher != null)
                {
                    // Subscription strings are comma-separated key=value pairs after a leading
                    // data kind. The data type selects Sv, and auto-range is turned on.
                    string sampleDataSubscription = EKText.SampledataString + ",";

                    sampleDataSubscription += EKText.SampleDataTypeString;
                    sampleDataSubscription += "=" + EKText.SvString + ",";
                    sampleDataSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                    sampleDataSubscription += EKText.AutoRangeString + "=true";
                    // A cookie of 0 means no subscription exists yet; OpenSubscription fills it
                    // through the out parameter. Otherwise the existing subscription is replaced
                    // with the new string.
                    if (_sampleDataSvCookie == 0)
                    {
                        _processedDataPublisher.OpenSubscription(sampleDataSubscription, this, out _sampleDataSvCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _sampleDataSvCookie + "): " + sampleDataSubscription, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _processedDataPublisher.ChangeDataSubscription(_sampleDataSvCookie, sampleDataSubscription);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public void CloseSampleDataSvSubscriptions()
        {
            CloseSubscription(ref _sampleDataSvCookie);
        }
        #endregion

        #region SampleDataSsSubscriptions
        /// <summary>
        /// Same flow as the Sv methods but for the Ss sample type. Both register their ranges in
        /// the same surface lists.
        /// </summary>
        public void OpenSampleDataSsSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            ChangeSampleDataSsSubscriptions(echogramOutput);
            AddNewSubcription(_sampleDataSsCookie);
        }
        public void ChangeSampleDataSsSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            if (echogramOutput != null)
            {
                _rangeList.Add(echogramOutput.RangeSurface);
                _rangeStartList.Add(echogramOutput.RangeSurfaceStart);
                EvaluateDataRangeValuesFromOutputs();
            }
            try
            {
                if (_processedDataPublisher != null)
                {
                    string sampleDataSubscription = EKText.SampledataString + ",";

                    sampleDataSubscription += EKText.SampleDataTypeString;
                    sampleDataSubscription += "=" + EKText.SsString + ",";
                    sampleDataSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                    sampleDataSubscription += EKText.AutoRangeString + "=true";
                    if (_sampleDataSsCookie == 0)
                    {
                        _processedDataPublisher.OpenSubscription(sampleDataSubscription, this, out _sampleDataSsCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _sampleDataSsCookie + "): " + sampleDataSubscription, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _processedDataPublisher.ChangeDataSubscription(_sampleDataSsCookie, sampleDataSubscription);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public void CloseSampleDataSsSubscriptions()
        {
            CloseSubscription(ref _sampleDataSsCookie);
        }
        #endregion

        #region SampleDataProcessingChainSubscriptions
        /// <summary>
        /// After opening, a nonzero cookie marks the channel as using the processing chain.
        /// CreateNewChannelInfo copies this into every later ChannelInfo.
        /// </summary>
        public void OpenSampleDataProcessingChainSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            ChangeSampleDataProcessingChainSubscriptions(echogramOutput);
            if (_sampleDataProcessingChainCookie != 0)
            {
                _useProcessingChain = true;
            }
            AddNewSubcription(_sampleDataProcessingChainCookie);
        }
        public void ChangeSampleDataProcessingChainSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            if (echogramOutput != null)
            {
                _rangeList.Add(echogramOutput.RangeSurface);
                _rangeStartList.Add(echogramOutput.RangeSurfaceStart);
                EvaluateDataRangeValuesFromOutputs();
            }
            try
            {
                if (_processedDataPublisher != null)
                {
                    // Requests amplitude samples from the processing chain with auto-range and a
                    // delay of 0.
                    string sampleDataSubscription = EKText.SampledataString + ",";
                    sampleDataSubscription += EKText.SampleDataTypeString;
                    sampleDataSubscription += "=" + EKText.ProcessChainString + ",";
                    sampleDataSubscription += EKText.SampleDataFunctionString;
                    sampleDataSubscription += "=" + EKText.AmplitudeString + ",";
                    sampleDataSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                    sampleDataSubscription += EKText.AutoRangeString + "=true,";
                    sampleDataSubscription += EKText.SampleDataDelayString + "=" + 0;
                    if (_sampleDataProcessingChainCookie == 0)
                    {
                        _processedDataPublisher.OpenSubscription(sampleDataSubscription, this, out _sampleDataProcessingChainCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _sampleDataProcessingChainCookie + "): " + sampleDataSubscription, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _processedDataPublisher.ChangeDataSubscription(_sampleDataProcessingChainCookie, sampleDataSubscription);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public void CloseSampleDataProcessingChainSubscriptions()
        {
            CloseSubscription(ref _sampleDataProcessingChainCookie);
        }
        #endregion

        #region SampleDataPowerSubscriptions
        /// <summary>
        /// Power samples need no range registration; their range is set afterwards only through
        /// EvaluateSubscriptionChange.
        /// </summary>
        public void OpenSampleDataPowerSubscriptions()
        {
            ChangeSampleDataPowerSubscriptions();

            AddNewSubcription(_sampleDataPowerCookie);
        }
        public void ChangeSampleDataPowerSubscriptions()
        {
            try
            {
                if (_processedDataPublisher != null)
                {
                    string sampleDataSubscription = EKText.SampledataString + ",";

                    sampleDataSubscription += EKText.SampleDataTypeString;
                    sampleDataSubscription += "=" + EKText.PowerString + ",";
                    sampleDataSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                    sampleDataSubscription += EKText.AutoRangeString + "=true";
                    if (_sampleDataPowerCookie == 0)
                    {
                        _processedDataPublisher.OpenSubscription(sampleDataSubscription, this, out _sampleDataPowerCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _sampleDataPowerCookie + "): " + sampleDataSubscription, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _processedDataPublisher.ChangeDataSubscription(_sampleDataPowerCookie, sampleDataSubscription);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public void CloseSampleDataPowerSubscriptions()
        {
            CloseSubscription(ref _sampleDataPowerCookie);
        }
        #endregion

        #region SampleDataComplexSubscriptions
        /// <summary>
        /// Opens or changes the complex subscription, counts a holder and enables the complex Put
        /// in NotifyDataChanged.
        /// </summary>
        public void OpenSampleDataComplexSubscriptions()
        {
            ChangeSampleDataComplexSubscriptions();

            AddNewSubcription(_sampleDataComplexCookie);
            _setComplex = true;
        }
        public void ChangeSampleDataComplexSubscriptions()
        {
            try
            {
                // Complex samples come from the transceiver publisher, not the processing
                // publisher. For that reason EvaluateSubscriptionChange, which only talks to the
                // processing publisher, never changes this cookie.
                if (_transceiverDataPublisher != null)
                {
                    string sampleDataSubscription = EKText.SampledataString + ",";

                    sampleDataSubscription += EKText.SampleDataTypeString;
                    sampleDataSubscription += "=" + EKText.Complex1Float32String + ",";
                    sampleDataSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                    if (_sampleDataComplexCookie == 0)
                    {
                        _transceiverDataPublisher.OpenSubscription(sampleDataSubscription, this, out _sampleDataComplexCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _sampleDataComplexCookie + "): " + sampleDataSubscription, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _transceiverDataPublisher.ChangeDataSubscription(_sampleDataComplexCookie, sampleDataSubscription);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Closing only reaches the publisher when no other holder, such as real-part output, still
        /// counts on the shared cookie. The complex flag is cleared either way.
        /// </summary>
        public void CloseSampleDataComplexSubscriptions()
        {
            CloseSubscription(ref _sampleDataComplexCookie);
            _setComplex = false;
        }
        #endregion

        #region SampleDataRealPartSubscriptions
        /// <summary>
        /// Real-part output reuses the complex subscription and its cookie, so opening it adds a
        /// second holder to the same count. Example: complex open plus real-part open gives count
        /// 2, and closing one leaves the subscription running.
        /// </summary>
        public void OpenSampleDataRealPartSubscriptions()
        {
            ChangeSampleDataComplexSubscriptions();

            AddNewSubcription(_sampleDataComplexCookie);
            _setRealPart = true;
        }

        public void CloseSampleDataRealPartSubscriptions()
        {
            CloseSubscription(ref _sampleDataComplexCookie);
            _setRealPart = false;
        }
        #endregion

        #region SampleDataAngleSubscriptions
        /// <summary>
        /// Angle samples come from the transceiver publisher and are closed through it as well, as
        /// chosen in CloseSubscription.
        /// </summary>
        public void OpenSampleDataAngleSubscriptions()
        {
            ChangeSampleDataAngleSubscriptions();
            AddNewSubcription(_sampleDataAngleCookie);
        }
        public void ChangeSampleDataAngleSubscriptions()
        {
            try
            {
                if (_transceiverDataPublisher != null)
                {
                    string sampleDataSubscription = EKText.SampledataString + ",";

                    sampleDataSubscription += EKText.SampleDataTypeString;
                    sampleDataSubscription += "=" + EKText.AngleString + ",";
                    sampleDataSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                    if (_sampleDataAngleCookie == 0)
                    {
                        _transceiverDataPublisher.OpenSubscription(sampleDataSubscription, this, out _sampleDataAngleCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _sampleDataAngleCookie + "): " + sampleDataSubscription, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _transceiverDataPublisher.ChangeDataSubscription(_sampleDataAngleCookie, sampleDataSubscription);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public void CloseSampleDataAngleSubscriptions()
        {
            CloseSubscription(ref _sampleDataAngleCookie);
        }
        #endregion

        #region SampleDataTSSubscriptions
        /// <summary>
        /// TS samples are requested with an explicit range instead of auto-range.
        /// </summary>
        public void OpenSampleDataTSSubscriptions()
        {
            ChangeSampleDataTSSubscriptions();
            AddNewSubcription(_sampleDataTSCookie);
        }
        public void ChangeSampleDataTSSubscriptions()
        {
            try
            {
                if (_processedDataPublisher != null)
                {
                    string sampleDataSubscription = EKText.SampledataString + ",";

                    sampleDataSubscription += EKText.SampleDataTypeString;
                    sampleDataSubscription += "=" + EKText.SpString + ",";
                    sampleDataSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                    // The merged surface range and start are cast to int, which truncates: 99.7
                    // becomes 99. Later changes from EvaluateSubscriptionChange send the unrounded
                    // invariant-culture value instead.
                    sampleDataSubscription += EKText.RangeString + "=" + (int)_rangeSurface + ",";
                    sampleDataSubscription += EKText.RangeStartString + "=" + (int)_rangeSurfaceStart;
                    if (_sampleDataTSCookie == 0)
                    {
                        _processedDataPublisher.OpenSubscription(sampleDataSubscription, this, out _sampleDataTSCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _sampleDataTSCookie + "): " + sampleDataSubscription, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _processedDataPublisher.ChangeDataSubscription(_sampleDataTSCookie, sampleDataSubscription);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public void CloseSampleDataTSSubscriptions()
        {
            CloseSubscription(ref _sampleDataTSCookie);
        }
        #endregion
        #region EchogramSubscriptions

        /// <summary>
        /// Opens or changes both bottom and surface echogram subscriptions and counts one holder
        /// for each cookie.
        /// </summary>
        public void OpenEchogramSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            ChangeEchogramSubscriptions(echogramOutput);

            AddNewSubcription(_echogramBottomCookie);
            AddNewSubcription(_echogramSurfaceCookie);
        }
        /// <summary>
        /// Registers all of this output's ranges and pixel counts, recomputes the maxima, then
        /// builds two subscriptions. The bottom-referenced echogram uses the bottom maxima and the
        /// surface-referenced one uses the surface maxima. Both use the output's TVG and mean
        /// compression with interpolation.
        /// </summary>
        public void ChangeEchogramSubscriptions(EchogramOutputConfiguration echogramOutput)
        {
            // With a null configuration nothing is registered or opened. Cookies still 0 then make
            // the following AddNewSubcription calls log a failure.
            if (echogramOutput == null)
            {
                return;
            }
            _rangeList.Add(echogramOutput.RangeSurface);
            _rangeStartList.Add(echogramOutput.RangeSurfaceStart); 
            _echogramBottomCountList.Add(echogramOutput.EchogramBottomCount);
            _echogramSurfaceCountList.Add(echogramOutput.EchogramSurfaceCount);
            _rangeBottomList.Add(echogramOutput.RangeBottom);
            _rangeBottomStartList.Add(echogramOutput.RangeBottomStart);
            _rangeSurfaceList.Add(echogramOutput.RangeSurface);
            _rangeSurfaceStartList.Add(echogramOutput.RangeSurfaceStart);
            EvaluateDataRangeValuesFromOutputs();
            
            try
            {
                if (_processedDataPublisher == null)
                {
                    return;
                }
                string echogramSubscription = EKText.EchogramString + ",";
                echogramSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                // The pixel count is the largest count any registered output asked for, so one
                // subscription serves every output on this channel.
                echogramSubscription += EKText.PixelCountString + "=" + _echogramBottomCount + ",";
                echogramSubscription += EKText.RangeString + "=" + (int)_rangeBottom + ",";
                echogramSubscription += EKText.RangeStartString + "=" + (int)_rangeBottomStart + ",";
                echogramSubscription += EKText.TVGTypeString + "=" + echogramOutput.TVG + ",";
                echogramSubscription += EKText.EchogramTypeString + "=" + EKText.BottomString + ",";
                echogramSubscription += EKText.CompressionTypeString + "=" + EKText.MeanString + ",";
                echogramSubscription += EKText.ExpansionTypeString + "=" + EKText.InterpolationString;
                if (_echogramBottomCookie == 0)
                {
                    _processedDataPublisher.OpenSubscription(echogramSubscription, this, out _echogramBottomCookie);
                    BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _echogramBottomCookie + "): " + echogramSubscription, MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    _processedDataPublisher.ChangeDataSubscription(_echogramBottomCookie, echogramSubscription);
                    BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + echogramSubscription, MethodBase.GetCurrentMethod().Name);
                }

                // The string is rebuilt from scratch for the surface echogram, reusing the same
                // variable.
                echogramSubscription = EKText.EchogramString + ",";
                echogramSubscription += EKText.ChannelIDString + "=" + _channelId + ",";
                echogramSubscription += EKText.PixelCountString + "=" + _echogramSurfaceCount + ",";
                echogramSubscription += EKText.RangeString + "=" + (int)_rangeSurface + ",";
                echogramSubscription += EKText.RangeStartString + "=" + (int)_rangeSurfaceStart + ",";
                echogramSubscription += EKText.TVGTypeString + "=" + echogramOutput.TVG + ",";
                echogramSubscription += EKText.EchogramTypeString + "=" + EKText.SurfaceString + ",";
                echogramSubscription += EKText.CompressionTypeString + "=" + EKText.MeanString + ",";
                echogramSubscription += EKText.ExpansionTypeString + "=" + EKText.InterpolationString;
                if (_echogramSurfaceCookie == 0)
                {
                    _processedDataPublisher.OpenSubscription(echogramSubscription, this, out _echogramSurfaceCookie);
                    BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + echogramSubscription, MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    _processedDataPublisher.ChangeDataSubscription(_echogramSurfaceCookie, echogramSubscription);
                    BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + echogramSubscription, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public void CloseEchogramSubscriptions()
        {
            CloseSubscription(ref _echogramBottomCookie);
            CloseSubscription(ref _echogramSurfaceCookie);
        }
        #endregion
        #region EchogramTraceSubscriptions
        /// <summary>
        /// Opens or changes the echo-trace (TS detection) subscription and counts one holder of its
        /// cookie.
        /// </summary>
        public void OpenEchoTraceSubscriptions(EK500OutputConfiguration eK500Output)
        {
            ChangeEchoTraceSubscriptions(eK500Output);

            AddNewSubcription(_echoTraceCookie);
        }
        /// <summary>
        /// Registers only the surface range and start, then builds a TS detection request for a
        /// surface-referenced layer. The configuration is dereferenced without a null check.
        /// </summary>
        public void ChangeEchoTraceSubscriptions(EK500OutputConfiguration eK500Output)
        {
            _rangeSurfaceList.Add(eK500Output.RangeSurface);
            _rangeSurfaceStartList.Add(eK500Output.RangeSurfaceStart);
            EvaluateDataRangeValuesFromOutputs();
            try
            {
                if (_processedDataPublisher != null)
                {
                    string tsDetectionString = EKText.TSDetectionString + ",";
                    tsDetectionString += EKText.ChannelIDString + "=" + _channelId + ",";
                    tsDetectionString += EKText.LayerTypeString + "=" + EKText.SurfaceString + ",";
                    tsDetectionString += EKText.RangeString + "=" + (int)_rangeSurface + ",";
                    tsDetectionString += EKText.RangeStartString + "=" + (int)_rangeSurfaceStart + ",";
                    // Numeric thresholds use format "F" with the invariant culture. That gives two
                    // decimals with a point regardless of system locale, for example -50 becomes
                    // "-50.00".
                    tsDetectionString += EKText.MinTSValueString + "=" + eK500Output.EchoTraceMinTsValue.ToString("F", CultureInfo.InvariantCulture) + ",";
                    tsDetectionString += EKText.MinEchoLengthString + "=" + eK500Output.EchoTraceMinEchoLength.ToString("F", CultureInfo.InvariantCulture) + ",";
                    tsDetectionString += EKText.MaxEchoLengthString + "=" + eK500Output.EchoTraceMaxEchoLength.ToString("F", CultureInfo.InvariantCulture) + ",";
                    tsDetectionString += EKText.MaxGainCompensationString + "=" + eK500Output.EchoTraceMaxGainComp.ToString("F", CultureInfo.InvariantCulture) + ",";
                    tsDetectionString += EKText.MaxPhaseDeviationString + "=" + eK500Output.EchoTraceMaxPhaseDev.ToString("F", CultureInfo.InvariantCulture) + ",";
                    tsDetectionString += EKText.MinSpacingString + "=" + eK500Output.EchoTraceMinSpacing.ToString("F", CultureInfo.InvariantCulture) + ",";
                    tsDetectionString += "Format=" + eK500Output.EchoTraceType;

                    if (_echoTraceCookie == 0)
                    {
                        _processedDataPublisher.OpenSubscription(tsDetectionString, this, out _echoTraceCookie);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + "OpenSubscription(" + _echoTraceCookie + "): " + tsDetectionString, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        _processedDataPublisher.ChangeDataSubscription(_echoTraceCookie, tsDetectionString);
                        BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public void CloseEchogramTraceSubscriptions()
        {
            CloseSubscription(ref _echoTraceCookie);
        }
        #endregion

        #region OnNewData
        /// <summary>
        /// Callback from both publishers. The ping time is read from the buffer and used to find or
        /// create that ping's ChannelInfo. The cookie selects which Put method stores the buffer.
        /// CheckPingEnd then marks the cookie as delivered for the ping. Exceptions from one data
        /// kind are logged inside its branch, so CheckPingEnd still runs for that cookie.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            try
            {
                // Every buffer is read as starting with an 8-byte ping time. A null buffer gives
                // ping time 0.
                var currentPingTime = GetPingTime(pBuf);
                // The first buffer for a new ping time creates its ChannelInfo and raises
                // PingStarted.
                var channelInfo = GetAndCreateChannelInfoForPingTime(currentPingTime);

                if (channelInfo == null)
                {
                    BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name + ": Not able to get channelInfo");
                    return;
                }

                // Buffers shorter than 8 bytes return early here and in the later branches,
                // skipping CheckPingEnd, so that cookie is not marked for the ping.
                if (lCookie == _sampleDataSvCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }
                        channelInfo.PutSvSampleData(pBuf);
                    }
                    catch (Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                if (lCookie == _sampleDataSsCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }
                        channelInfo.PutSsSampleData(pBuf);
                    }
                    catch (Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                if (lCookie == _sampleDataProcessingChainCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }
                        channelInfo.PutProcessChainSampleData(pBuf);
                    }
                    catch (Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                else if (lCookie == _sampleDataPowerCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }
                        channelInfo.PutPowerSampleData(pBuf);
                    }
                    catch (Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                else if (lCookie == _sampleDataComplexCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }

                        // The shared complex buffer can feed complex output, real-part output or
                        // both, depending on which flags are set.
                        if (_setComplex)
                        {
                            channelInfo.PutComplexSampleData(pBuf);
                        }

                        if (_setRealPart)
                        {
                            channelInfo.PutRealPartSampleData(pBuf);
                        }
                    }
                    catch (Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                else if (lCookie == _sampleDataAngleCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }
                        channelInfo.PutAngleSampleData(pBuf);
                    }
                    catch (Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                else if (lCookie == _sampleDataTSCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }
                        channelInfo.PutTSSampleData(pBuf);
                    }
                    catch (Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }
                else if (lCookie == _bottomDetectionCookie)
                {
                    // Bottom detection is deserialized as a whole structure. The time carried in
                    // that structure replaces the prefix time for the CheckPingEnd call below,
                    // while the ChannelInfo was chosen by the prefix time.
                    var bottomDepth = (StructBottomDepth)RawSerializing.Deserialize(pBuf, typeof(StructBottomDepth));
                    channelInfo.BottomDepth = bottomDepth.BottomDepth;
                    channelInfo.BottomReflectivity = bottomDepth.Reflectivity;
                    currentPingTime = bottomDepth.Time;
                }
                else if (lCookie == _echogramSurfaceCookie)
                {
                    // Echogram branches have no inner try, so an exception from their Put goes to
                    // the outer catch and skips CheckPingEnd.
                    if (pBuf.Length < 8)
                    {
                        return;
                    }
                    channelInfo.PutSurfaceEchogramData(pBuf);
                }
                else if (lCookie == _echogramBottomCookie)
                {
                    if (pBuf.Length < 8)
                    {
                        return;
                    }
                    channelInfo.PutBottomEchogramData(pBuf);
                }
                else if (lCookie == _echoTraceCookie)
                {
                    try
                    {
                        if (pBuf.Length < 8)
                        {
                            return;
                        }
                        channelInfo.PutEchoTraceData(pBuf);
                    }
                    catch(Exception ex)
                    {
                        BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
                    }
                }

                // Runs once per buffer after the data is stored. A ping only finishes after every
                // tracked cookie has passed through here since the last ResetPing.
                CheckPingEnd(currentPingTime, lCookie, channelInfo);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        #region BottomDepthSubscription
        /// <summary>
        /// Opens or changes the bottom detection subscription for this channel. It counts one more
        /// holder whenever the cookie is nonzero, including on a change.
        /// </summary>
        public void OpenDepthSubscriptions()
        {
            try
            {
                if (_processedDataPublisher == null)
                {
                    return;
                }
                string bottoDetectionString = EKText.BottomdetectionString + ",";
                bottoDetectionString += EKText.ChannelIDString + "=" + _channelId;
                if (_bottomDetectionCookie == 0)
                {
                    _processedDataPublisher.OpenSubscription(bottoDetectionString, this, out _bottomDetectionCookie);
                }
                else
                {
                    _processedDataPublisher.ChangeDataSubscription(_bottomDetectionCookie, bottoDetectionString);
                }
                AddNewSubcription(_bottomDetectionCookie);
                BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);

            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public void CloseDepthSubscriptions()
        {
            CloseSubscription(ref _bottomDetectionCookie);
        }
        #endregion

        #region BiomassSubscriptions

        /// <summary>
        /// Biomass has no publisher subscription: it hooks the parameter change event and counts a
        /// holder under the fixed biomass key. Calling it twice attaches the handler twice,
        /// matching the count of 2.
        /// </summary>
        public void OpenBiomassSubscriptions()
        {
            try
            {
                PingBiomassParameter.ValueChangeEvent += PingBiomassParameterOnValueChangeEvent;
                AddNewSubcription(_pingBiomassCookie);
                BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Detaches the handler and drops the biomass key only when the last holder closes. If this
        /// empties _subscriptions, RemoveChannel is raised.
        /// </summary>
        public void CloseBiomassSubscriptions()
        {
            if (!ShouldSubscriptionClose(_pingBiomassCookie)) return;

            PingBiomassParameter.ValueChangeEvent -= PingBiomassParameterOnValueChangeEvent;
            RemoveSubcription(_pingBiomassCookie);
            CheckForAliveSubscription();
        }
        #endregion

        #region Subscription and ping handling

        /// <summary>
        /// Adds the cookie to the per-ping table as not yet delivered and raises its holder count.
        /// A cookie of 0 means an open failed; it is logged and nothing is recorded, so it cannot
        /// block ping completion.
        /// </summary>
        private void AddNewSubcription(int cookie)
        {
            if (cookie == 0)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + " Failed : " + _channelId, MethodBase.GetCurrentMethod().Name, null);
                return;
            }
            // A key already present keeps its current delivered flag; only the count changes.
            if (!_subscriptions.ContainsKey(cookie))
            {
                _subscriptions.Add(cookie, false);
            }
            if (!_nrOfSubscriptions.ContainsKey(cookie))
            {
                _nrOfSubscriptions.Add(cookie, 1);
                BaseCollector.ShowDebugMessage(Debug, "New Subscription (", cookie + ")");
            }
            else
            {
                _nrOfSubscriptions[cookie]++;
                BaseCollector.ShowDebugMessage(Debug, "Add one for (", cookie + ")");
            }
        }

        /// <summary>
        /// Removes the cookie from ping tracking only. The holder count is handled by
        /// ShouldSubscriptionClose.
        /// </summary>
        private void RemoveSubcription(int cookie)
        {
            if (_subscriptions.ContainsKey(cookie))
            {
                _subscriptions.Remove(cookie);
            }
        }

        /// <summary>
        /// Check if we are the last subscriber that wants to close down
        /// </summary>
        /// <param name="cookie"></param>
        private bool ShouldSubscriptionClose(int cookie)
        {
            // An untracked cookie is treated as closable, so closing something never counted still
            // reaches the publisher.
            if (!_nrOfSubscriptions.ContainsKey(cookie)) return true;

            _nrOfSubscriptions[cookie]--;
            BaseCollector.ShowDebugMessage(Debug, "Remove one for (", cookie + ")");
            // Reaching zero removes the count entry, so the next Open starts again at 1.
            if (_nrOfSubscriptions[cookie] <= 0)
            {
                _nrOfSubscriptions.Remove(cookie);
                BaseCollector.ShowDebugMessage(Debug, "Close subscription (", cookie +")");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Closes a subscription at its publisher once no holders remain. Takes the cookie by
        /// reference so the caller's field is reset to 0, which makes the next Open create a fresh
        /// subscription instead of changing a closed one.
        /// </summary>
        private void CloseSubscription(ref int cookie)
        {
            if(!ShouldSubscriptionClose(cookie)) return;

            IProcessedDataPublisher processedDataPublisher;
            // Angle and complex subscriptions belong to the transceiver publisher; every other
            // cookie belongs to the processing publisher.
            if (cookie == _sampleDataAngleCookie || cookie == _sampleDataComplexCookie)
            {
                processedDataPublisher = _transceiverDataPublisher;
            }
            else
            {
                processedDataPublisher = _processedDataPublisher;
            }

            try
            {
                // A cookie of 0 was never opened, so there is nothing to close and the field stays
                // 0.
                if (processedDataPublisher != null && cookie != 0)
                {
                    processedDataPublisher.CloseDataSubscription(cookie);
                    RemoveSubcription(cookie);
                    BaseCollector.ShowDebugMessage(Debug, GetType().Name + " (" + cookie + "): " + _channelId, MethodBase.GetCurrentMethod().Name);
                    cookie = 0;

                    // Closing the last tracked subscription raises RemoveChannel.
                    CheckForAliveSubscription();
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Starts a new ping: every tracked cookie is marked as not yet delivered and
        /// IsPingFinished is cleared. Values are replaced by key, so the set and order of keys stay
        /// as they are.
        /// </summary>
        public void ResetPing()
        {
            try
            {
                for (int i = 0; i < _subscriptions.Count; i++)
                {
                    _subscriptions[_subscriptions.ElementAt(i).Key] = false;
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
            IsPingFinished = false;
        }

        /// <summary>
        /// Cookies not being tracked are ignored, so buffers for a cookie with no holders do not
        /// affect completion.
        /// </summary>
        private void PingFinishedForSubscription(int cookie)
        {
            if (_subscriptions.ContainsKey(cookie))
            {
                _subscriptions[cookie] = true;
            }
        }

        /// <summary>
        /// Set to true by CheckPingEnd when a ping finishes and back to false by ResetPing.
        /// </summary>
        public bool IsPingFinished { get; set; }
        public event EventHandler PingFinished;
        private void InvokePingFinished()
        {
            EventHandler handler = PingFinished;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Marks the cookie as delivered and tests whether all tracked cookies have delivered. If
        /// so, it stamps the ping time and the transducer depth for that time into the ChannelInfo,
        /// then raises PingFinished. A ChannelInfo whose PingTime already equals newTime is not
        /// finished again, so later buffers for the same ping do not raise the event twice.
        /// </summary>
        private void CheckPingEnd(ulong newTime, int cookie, ChannelInfo channelInfo)
        {
            // The lock is taken with a 10 ms timeout. If it is not taken, this cookie is not
            // marked, and the call returns without finishing the ping.
            if (Monitor.TryEnter(_subscriptions,10))
            try
            {
                // The lock on _subscriptions covers marking and testing, so concurrent callbacks
                // cannot interleave between the two steps.
                PingFinishedForSubscription(cookie);
                CheckForAliveSubscription();
                // All is true for an empty table. Once the last subscription is removed, any call
                // that reaches this point counts the ping as finished.
                bool pingFinished = _subscriptions.Keys.All(co => _subscriptions[co]);
                if (!pingFinished)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                Monitor.Exit(_subscriptions);
            }
            else
            {
                // A callback that cannot get the lock within 10 ms leaves its cookie unmarked for
                // this ping.
                MsgLog.LogDebugMessage("Failed to enter lock in CheckPingEnd.");
                return;
            }

            if (channelInfo == null)
            {
                return;
            }

            // Guards against finishing the same ping twice. Example: with two cookies, the second
            // buffer finishes ping T and sets PingTime to T; a later buffer for T returns here.
            if (newTime == channelInfo.PingTime)
            {
                return;
            }
            
            channelInfo.PingTime = newTime;
            IOwnShipTransducerDepth ownShipTransducerDepthM = _ownShipManager as IOwnShipTransducerDepth;
            if (ownShipTransducerDepthM != null)
            {
                // Depth below surface is looked up for this channel at the ping's own time.
                channelInfo.TransducerDepth = ownShipTransducerDepthM.GetTransducerDepthBelowSurface(_channelId, newTime, true);
            }
            // The flag is set before the event is raised, so handlers already see the ping as
            // finished.
            IsPingFinished = true;
            InvokePingFinished();
        }

        /// <summary>
        /// Copies the first 8 bytes of the buffer into a ulong in the machine's byte order. A null
        /// buffer gives 0. A buffer shorter than 8 bytes makes BlockCopy throw, which
        /// NotifyDataChanged's outer catch logs.
        /// </summary>
        private ulong GetPingTime(byte[] pBuf)
        {
            ulong[] pingTime = new ulong[1];
            if (pBuf != null)
            {
                Buffer.BlockCopy(pBuf, 0, pingTime, 0, 8);
            }
            return pingTime[0];
        }

        /// <summary>
        /// Returns the ChannelInfo for a ping time, creating and storing a new snapshot if none
        /// exists. On any exception it logs and returns null, which NotifyDataChanged treats as a
        /// reason to drop the buffer.
        /// </summary>
        public ChannelInfo GetAndCreateChannelInfoForPingTime(ulong pingTime)
        {
            ChannelInfo channelInfo = null;
            try
            {
                SortedList<UInt64, ChannelInfo> channelInfoList = _channelInfoList;
                if (!channelInfoList.Keys.Contains(pingTime))
                {
                    channelInfo = CreateNewChannelInfo();
                    // PingStarted is raised before the new entry is added, so a handler that looks
                    // up this ping time at that moment will not find it.
                    InvokePingStarted(pingTime);
                    channelInfoList.Add(pingTime, channelInfo);
                    // Bounds memory: once the list exceeds 1000 pings, the oldest are dropped
                    // until 900 remain. Example: adding the 1001st ping removes 101 entries, the
                    // lowest ping times first.
                    if (channelInfoList.Count > 1000)
                    {
                        while (channelInfoList.Count > 900)
                        {
                            channelInfoList.RemoveAt(0);
                        }
                    }
                    _channelInfoList = channelInfoList;
                }
                else
                {
                    channelInfo = channelInfoList[pingTime];
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
            return channelInfo;
        }

        /// <summary>
        /// Lookup without creation; returns null for an unknown ping time or after an exception.
        /// </summary>
        public ChannelInfo GetChannelInfoForPingTime(ulong pingTime)
        {
            ChannelInfo channelInfo = null;
            try
            {
                SortedList<UInt64, ChannelInfo> channelInfoList = _channelInfoList;
                if (channelInfoList.Keys.Contains(pingTime))
                {
                    channelInfo = channelInfoList[pingTime];
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId, MethodBase.GetCurrentMethod().Name, ex);
            }
            return channelInfo;
        }

        /// <summary>
        /// Removes one ping's ChannelInfo if present; unknown times are ignored.
        /// </summary>
        public void RemoveChannelInfoForPingTime(ulong pingTime)
        {
            SortedList<UInt64, ChannelInfo> channelInfoList = _channelInfoList;
            if (channelInfoList.Keys.Contains(pingTime))
            {
                channelInfoList.Remove(pingTime);
                _channelInfoList = channelInfoList;
            }
        }

        /// <summary>
        /// Removes every stored ping, working from the last index down to index 0.
        /// </summary>
        public void ClearAllChannelInfo()
        {
            SortedList<UInt64, ChannelInfo> channelInfoList = _channelInfoList;
            int count = channelInfoList.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                channelInfoList.RemoveAt(i);
            }
            _channelInfoList = channelInfoList;
        }
        #region Events

        /// <summary>
        /// Raised with the ping time when the first buffer of a new ping creates its ChannelInfo.
        /// </summary>
        public event EventHandler<PingStartedEventArgs> PingStarted;

        private void InvokePingStarted(ulong pingTime)
        {
            EventHandler<PingStartedEventArgs> handler = PingStarted;
            if (handler != null)
            {
                handler(this, new PingStartedEventArgs(pingTime));
            }
        }

        /// <summary>
        /// Fills the transducer latitude and longitude of an existing ping from the own-ship
        /// manager for this channel and ping time. Nothing is done for an unknown ping or when the
        /// manager does not implement IOwnShipConfiguration.
        /// </summary>
        public void MakeOwnshipDataReady(ulong pingTime)
        {
            ChannelInfo channelInfo = GetChannelInfoForPingTime(pingTime);
            if (channelInfo == null)
            {
                return;
            }
            IOwnShipConfiguration ownShipManager = _ownShipManager as IOwnShipConfiguration;
            if (ownShipManager != null)
            {
                // The out arguments write straight into the ChannelInfo, which requires
                // TransducerLatitude and TransducerLongitude to be fields.
                ownShipManager.GetPositionForTransducer(_channelId, pingTime,
                    out channelInfo.TransducerLatitude, out channelInfo.TransducerLongitude);
            }
        }
        #endregion
        #endregion

        #region RemoveChannel handling

        /// <summary>
        /// An empty subscription table means nothing is left to collect for this channel, so
        /// RemoveChannel is raised for its owner to act on.
        /// </summary>
        private void CheckForAliveSubscription()
        {
            if (_subscriptions.Count == 0)
            {
                InvokeRemoveChannel();
            }
        }

        public event EventHandler<RemoveChannelEventArgs> RemoveChannel;

        private void InvokeRemoveChannel()
        {
            EventHandler<RemoveChannelEventArgs> handler = RemoveChannel;
            if (handler != null)
            {
                handler(this, new RemoveChannelEventArgs(ChannelId));
            }
        }

        #endregion

        /// <summary>
        /// Registers one echogram output's ranges and pixel counts without opening or changing any
        /// subscription itself, then recomputes the maxima. EvaluateDataRangeValuesFromOutputs
        /// pushes any resulting differences to the subscriptions that are already open.
        /// </summary>
        public void CollectDataRangeValuesFromOutputs(EchogramOutputConfiguration echogramOutType)
        {
            if (echogramOutType == null)
            {
                return;
            }
            _rangeList.Add(echogramOutType.RangeSurface);
            _rangeStartList.Add(echogramOutType.RangeSurfaceStart);
            _echogramBottomCountList.Add(echogramOutType.EchogramBottomCount);
            _echogramSurfaceCountList.Add(echogramOutType.EchogramSurfaceCount);
            _rangeBottomList.Add(echogramOutType.RangeBottom);
            _rangeBottomStartList.Add(echogramOutType.RangeBottomStart);
            _rangeSurfaceList.Add(echogramOutType.RangeSurface);
            _rangeSurfaceStartList.Add(echogramOutType.RangeSurfaceStart);
            EvaluateDataRangeValuesFromOutputs();
        }
        /// <summary>
        /// Empties all request lists; nothing is re-evaluated here, so the current maxima and
        /// subscriptions stay until the next evaluation.
        /// </summary>
        public void ResetCollectDataRangeValuesFromOutputs()
        {
            _rangeList.Clear();
            _rangeStartList.Clear();
            _rangeSurfaceList.Clear();
            _echogramBottomCountList.Clear();
            _echogramSurfaceCountList.Clear();
            _rangeBottomList.Clear();
            _rangeBottomStartList.Clear();
            _rangeSurfaceList.Clear();
            _rangeSurfaceStartList.Clear();
        }
        /// <summary>
        /// Reduces each request list to its maximum, starting from 0, so empty lists and negative
        /// requests give 0. Range and start range are also raised to at least the display parameter
        /// values. Example: requests {50, 120} with display range 100 give 120; with display range
        /// 200 they give 200. Then it pushes any changed values.
        /// </summary>
        public void EvaluateDataRangeValuesFromOutputs()
        {
            _range = 0;
            foreach (double value in _rangeList.Where(value => _range < value))
            {
                _range = value;
            }
            if (_range < RangeParameter.GetValue())
            {
                _range = RangeParameter.GetValue();
            }

            _rangeStart = 0;
            foreach (double value in _rangeStartList.Where(value => _rangeStart < value))
            {
                _rangeStart = value;
            }
            if (_rangeStart < StartRangeParameter.GetValue())
            {
                _rangeStart = StartRangeParameter.GetValue();
            }

            // Pixel counts and bottom and surface ranges have no parameter floor; they are the
            // plain maxima of the requests.
            _echogramBottomCount = 0;
            foreach (int value in _echogramBottomCountList.Where(value => _echogramBottomCount < value))
            {
                _echogramBottomCount = value;
            }
            _echogramSurfaceCount = 0;
            foreach (int value in _echogramSurfaceCountList.Where(value => _echogramSurfaceCount < value))
            {
                _echogramSurfaceCount = value;
            }
            _rangeBottom = 0;
            foreach (double value in _rangeBottomList.Where(value => _rangeBottom < value))
            {
                _rangeBottom = value;
            }
            _rangeBottomStart = 0;
            foreach (double value in _rangeBottomStartList.Where(value => _rangeBottomStart < value))
            {
                _rangeBottomStart = value;
            }
            _rangeSurface = 0;
            foreach (double value in _rangeSurfaceList.Where(value => _rangeSurface < value))
            {
                _rangeSurface = value;
            }
            _rangeSurfaceStart = 0;
            foreach (double value in _rangeSurfaceStartList.Where(value => _rangeSurfaceStart < value))
            {
                _rangeSurfaceStart = value;
            }
            EvaluateSubscriptionChange();
        }

        /// <summary>
        /// Compares each merged value with the value last sent and, where it changed by more than
        /// Tolerance, sends a partial change to the subscriptions that use it. It then records the
        /// new value as sent. Integer pixel counts go through the same test, so any change of at
        /// least one pixel is sent.
        /// </summary>
        public void EvaluateSubscriptionChange()
        {
            // The general range goes to the Sv, Ss and power subscriptions; start range only to Sv
            // and Ss. Values are written with the invariant culture, for example 120.5 as "120.5".
            if (Math.Abs(_range - _rangeOld) > Tolerance)
            {
                string rangeString = EKText.RangeString + "=" + _range.ToString(CultureInfo.InvariantCulture);
                ChangePartialProcessSubscription(_sampleDataSvCookie, rangeString);
                ChangePartialProcessSubscription(_sampleDataSsCookie, rangeString);
                ChangePartialProcessSubscription(_sampleDataPowerCookie, rangeString);
                _rangeOld = _range;
            }
            if (Math.Abs(_rangeStart - _rangeStartOld) > Tolerance)
            {
                string rangeStartString = EKText.RangeStartString + "=" + _rangeStart.ToString(CultureInfo.InvariantCulture);
                ChangePartialProcessSubscription(_sampleDataSvCookie, rangeStartString);
                ChangePartialProcessSubscription(_sampleDataSsCookie, rangeStartString);
                _rangeStartOld = _rangeStart;
            }

            // Surface range and start feed TS samples, the surface echogram and the echo trace.
            if (Math.Abs(_rangeSurface - _rangeSurfaceOld) > Tolerance)
            {
                string rangeString = EKText.RangeString + "=" + _rangeSurface.ToString(CultureInfo.InvariantCulture);
                ChangePartialProcessSubscription(_sampleDataTSCookie, rangeString);
                ChangePartialProcessSubscription(_echogramSurfaceCookie, rangeString);
                ChangePartialProcessSubscription(_echoTraceCookie, rangeString);
                _rangeSurfaceOld = _rangeSurface;
            }
            if (Math.Abs(_rangeSurfaceStart - _rangeSurfaceStartOld) > Tolerance)
            {
                string rangeStartString = EKText.RangeStartString + "=" + _rangeSurfaceStart.ToString(CultureInfo.InvariantCulture);
                ChangePartialProcessSubscription(_sampleDataTSCookie, rangeStartString);
                ChangePartialProcessSubscription(_echogramSurfaceCookie, rangeStartString);
                ChangePartialProcessSubscription(_echoTraceCookie, rangeStartString);
                _rangeSurfaceStartOld = _rangeSurfaceStart;
            }

            // Bottom range, start and pixel count feed only the bottom echogram.
            if (Math.Abs(_rangeBottom - _rangeBottomOld) > Tolerance)
            {
                string rangeString = EKText.RangeString + "=" + _rangeBottom.ToString(CultureInfo.InvariantCulture);
                ChangePartialProcessSubscription(_echogramBottomCookie, rangeString);
                _rangeBottomOld = _rangeBottom;
            }
            if (Math.Abs(_rangeBottomStart - _rangeBottomStartOld) > Tolerance)
            {
                string rangeStartString = EKText.RangeStartString + "=" + _rangeBottomStart.ToString(CultureInfo.InvariantCulture);
                ChangePartialProcessSubscription(_echogramBottomCookie, rangeStartString);
                _rangeBottomStartOld = _rangeBottomStart;
            }

            if (Math.Abs(_echogramSurfaceCount - _echogramSurfaceCountOld) > Tolerance)
            {
                string pixelCountString = EKText.PixelCountString + "=" + _echogramSurfaceCount;
                ChangePartialProcessSubscription(_echogramSurfaceCookie, pixelCountString);
                _echogramSurfaceCountOld = _echogramSurfaceCount;
            }
            if (Math.Abs(_echogramBottomCount - _echogramBottomCountOld) > Tolerance)
            {
                string pixelCountString = EKText.PixelCountString + "=" + _echogramBottomCount;
                ChangePartialProcessSubscription(_echogramBottomCookie, pixelCountString);
                _echogramBottomCountOld = _echogramBottomCount;
            }
        }

        /// <summary>
        /// Sends a single key=value change for an open subscription on the processing publisher.
        /// Cookie 0 means not open and is skipped. Publisher errors are logged with the change
        /// string and not rethrown.
        /// </summary>
        private void ChangePartialProcessSubscription(int cookie, string subChange)
        {
            if (_processedDataPublisher == null)
            {
                return;
            }
            if (cookie == 0)
            {
                return;
            }

            try
            {
                _processedDataPublisher.ChangeDataSubscription(cookie, subChange);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _channelId + " subChange=" + subChange, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
