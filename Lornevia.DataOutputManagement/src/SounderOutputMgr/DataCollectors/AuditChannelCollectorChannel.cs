/*
 * Watches six parameters of one sounder channel and reports their values as ChannelParameter
 * records. Transmit power and pulse length come from the transceiver manager, the upper and lower
 * bottom detector limits from channel processing, and range and scatter type from the window
 * manager's upper echogram. The constructor subscribes all of them, and TerminateParameters
 * releases them. One change handler serves all six proxies: until each has reported at least once,
 * it only records arrivals and then raises ReadyToLog once; after that, each change raises
 * ChannelParameterChanged with all six current values and the changed one flagged. GetChannel
 * builds the same record on demand with every value flagged, using the last change's time for the
 * transducer depth lookup.
 */
using System;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    //---------------------------------------------------------------------------
    public class AuditChannelCollectorChannel
    {
        #region private variables

        /// <summary>
        /// Time stamp of the most recent parameter change; GetChannel passes it to the transducer
        /// depth lookup, and it stays 0 until a change arrives.
        /// </summary>
        private ulong _lastPingTime;
        private const string ServerApplicationPrefix = "Local";
        private string _channelId = string.Empty;
        /// <summary>
        /// The constructor creates and subscribes this set, and TerminateParameters nulls it, which
        /// makes a second TerminateParameters call do nothing.
        /// </summary>
        private ParameterProxySet _parameterSet;

        private DoubleParameterProxy _transmitPowerParameter = new DoubleParameterProxy();
        private DoubleParameterProxy _pulseLengthParameter = new DoubleParameterProxy();
        private DoubleParameterProxy _bottomDetectorUpperParameter = new DoubleParameterProxy();
        private DoubleParameterProxy _bottomDetectorLowerParameter = new DoubleParameterProxy();
        private DoubleParameterProxy _rangeParameter = new DoubleParameterProxy();
        private StringParameterProxy _tvgParameter = new StringParameterProxy();

        /// <summary>
        /// Null when the object returned by LocateService does not pass the as cast to
        /// IOwnShipTransducerDepth; depth is then reported as 0.
        /// </summary>
        private readonly IOwnShipTransducerDepth _ownShipManagerTransducerDepth;

        /// <summary>
        /// One flag per parameter, set on that parameter's first change; ReadyToLog waits until all
        /// six are set.
        /// </summary>
        private bool _transmitPowerParameterInitialised = false;
        private bool _pulseLengthParameterInitialised = false;
        private bool _bottomDetectorUpperParameterInitialised = false;
        private bool _bottomDetectorLowerParameterInitialised = false;
        private bool _rangeParameterInitialised = false;
        private bool _tvgParameterInitialised = false;

        /// <summary>
        /// Switches the change handler from gathering first values to forwarding changes.
        /// </summary>
        private bool _readyToLogRaised = false;

        #endregion

        #region public events

        public event EventHandler ReadyToLog;

        protected virtual void OnReadyToLog()
        {
            EventHandler eventHandler = ReadyToLog;
            if (null != eventHandler) eventHandler(this, EventArgs.Empty);
        }

        #endregion

        #region public properties


        public string ChannelId
        {
            get { return _channelId; }
        }

        #endregion
        //---------------------------------------------------------------------------
        /// <summary>
        /// Create a new instance of an Audit data collector object for specified channel
        /// </summary>
        /// <param name="channel">The channel to collect audit data for.</param>
        /// <param name="serviceLocator">Service locator object pointer.</param>
        public AuditChannelCollectorChannel(string channel, ServiceLocator serviceLocator)
        {
            _channelId = channel;

            _parameterSet =
                new ParameterProxySet((IParameterServerDN)serviceLocator.LocateService(typeof(IParameterServerDN)));

            _ownShipManagerTransducerDepth =
                    serviceLocator.LocateService(typeof(IOwnShipManagerM)) as IOwnShipTransducerDepth;

            // Paths are the manager name, the channel ID and the parameter name joined by slashes;
            // this prefix ends with a slash, so the parameter name is appended directly.
            string channelTransceiverParameterPath = EKText.TransceiverMgrString + "/" + _channelId + "/";

            _parameterSet.Add(_transmitPowerParameter.Initialize(channelTransceiverParameterPath + EKText.TransmitPowerString));
            _parameterSet.Add(_pulseLengthParameter.Initialize(channelTransceiverParameterPath + EKText.PulseLengthString));

            string channelProcessingParameterPath = EKText.ProcessingMgrString + "/" + ChannelId + "/" + EKText.ChannelProcessingCommonString + "/";
            // Range and scatter type come from this channel's upper echogram in the window
            // manager, not from the processing manager.
            string channelWindowManagerParameterPath = "WindowManager/" + ScreenManagement2.ModeControlString + "/" + _channelId + "/" +
                ScreenManagement2.UpperEchogramString + "/";

            _parameterSet.Add(_bottomDetectorUpperParameter.Initialize(channelProcessingParameterPath + EKText.UpperDetectorLimitString));
            _parameterSet.Add(_bottomDetectorLowerParameter.Initialize(channelProcessingParameterPath + EKText.LowerDetectorLimitString));

            _parameterSet.Add(_rangeParameter.Initialize(channelWindowManagerParameterPath + EKText.RangeString));

            _parameterSet.Add(_tvgParameter.Initialize(channelWindowManagerParameterPath + EKText.ScatterTypeString));

            // All six proxies share one handler, which tells them apart by comparing the sender
            // with each proxy field.
            _transmitPowerParameter.ValueChangeEvent += ChannelParameter_ValueChangeEvent;
            _pulseLengthParameter.ValueChangeEvent += ChannelParameter_ValueChangeEvent;
            _bottomDetectorUpperParameter.ValueChangeEvent += ChannelParameter_ValueChangeEvent;
            _bottomDetectorLowerParameter.ValueChangeEvent += ChannelParameter_ValueChangeEvent;
            _rangeParameter.ValueChangeEvent += ChannelParameter_ValueChangeEvent;
            _tvgParameter.ValueChangeEvent += ChannelParameter_ValueChangeEvent;

            _parameterSet.Subscribe(ServerApplicationPrefix);
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// Terminate parameters opened/subscribed in the constructor.
        /// </summary>
        public void TerminateParameters()
        {
            if (_parameterSet != null && _parameterSet.Parameters != null)
            {
                // Handlers are detached before the set is unsubscribed and terminated, so no later
                // change reaches this object.
                _transmitPowerParameter.ValueChangeEvent -= ChannelParameter_ValueChangeEvent;
                _pulseLengthParameter.ValueChangeEvent -= ChannelParameter_ValueChangeEvent;
                _bottomDetectorUpperParameter.ValueChangeEvent -= ChannelParameter_ValueChangeEvent;
                _bottomDetectorLowerParameter.ValueChangeEvent -= ChannelParameter_ValueChangeEvent;
                _rangeParameter.ValueChangeEvent -= ChannelParameter_ValueChangeEvent;
                _tvgParameter.ValueChangeEvent -= ChannelParameter_ValueChangeEvent;

                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;

                // Clearing the flags and the ready state returns the handler to its gathering
                // mode.
                _transmitPowerParameterInitialised = false;
                _pulseLengthParameterInitialised = false;
                _bottomDetectorUpperParameterInitialised = false;
                _bottomDetectorLowerParameterInitialised = false;
                _rangeParameterInitialised = false;
                _tvgParameterInitialised = false;

                _readyToLogRaised = false;
            }
        }


        private void ChannelParameter_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Empty play state and mode texts: this record carries only this channel's values,
            // unlike the collector's GetChannels.
            ChannelParameterEventArgs eventArgs = new ChannelParameterEventArgs(string.Empty, string.Empty);

            // Each proxy is a separate object, so at most one of these is true; it marks which
            // value changed.
            bool isTransmitPower = sender == _transmitPowerParameter;
            bool isPulseLength = sender == _pulseLengthParameter;
            bool isBottomDetectorUpper = sender == _bottomDetectorUpperParameter;
            bool isBottomDetectorLower = sender == _bottomDetectorLowerParameter;
            bool isRange = sender == _rangeParameter;
            bool IsTvg = sender == _tvgParameter;

            double transducerDepth = 0;

            if (_ownShipManagerTransducerDepth != null)
            {
                // Depth is looked up for this channel at the change's time stamp; it stays 0
                // without the own ship service.
                transducerDepth = _ownShipManagerTransducerDepth.GetTransducerDepthBelowSurface(_channelId, args.parameterTime, true);
            }

            // Recorded before the branch, so GetChannel uses the latest time even for changes that
            // arrive while gathering.
            _lastPingTime = args.parameterTime;

            if (_readyToLogRaised)
            {
                // Each value is paired with its changed flag; the second argument is false here,
                // while GetChannel passes true.
                eventArgs.Channels.Add(new ChannelParameter(_channelId, false, transducerDepth, true
                    , _transmitPowerParameter.GetValue(), isTransmitPower
                    , _pulseLengthParameter.GetValue(), isPulseLength
                    , _bottomDetectorUpperParameter.GetValue(), isBottomDetectorUpper
                    , _bottomDetectorLowerParameter.GetValue(), isBottomDetectorLower
                    , _rangeParameter.GetValue(), isRange
                    , _tvgParameter.GetValue(), IsTvg));

                // Passes the parameter proxy, not this object, as sender; the collector replaces
                // it with itself when forwarding.
                InvokeChannelParameterChanged(sender, eventArgs);
                // Returning here skips the gathering flags, which no longer matter once ready.
                return;
            }

            // Before ready, changes are not forwarded; they only mark their parameter as having
            // reported.
            if (isTransmitPower) _transmitPowerParameterInitialised = true;
            if (isPulseLength) _pulseLengthParameterInitialised = true;
            if (isBottomDetectorUpper) _bottomDetectorUpperParameterInitialised = true;
            if (isBottomDetectorLower) _bottomDetectorLowerParameterInitialised = true;
            if (isRange) _rangeParameterInitialised = true;
            if (IsTvg) _tvgParameterInitialised = true;

            // Example: transmit power, pulse length, both detector limits and range have reported;
            // the first scatter type change completes the set, so ReadyToLog is raised and that
            // change itself is not forwarded.
            if (_transmitPowerParameterInitialised &&
                _pulseLengthParameterInitialised &&
                _bottomDetectorUpperParameterInitialised &&
                _bottomDetectorLowerParameterInitialised &&
                _rangeParameterInitialised &&
                _tvgParameterInitialised)
            {
                OnReadyToLog();
                // Set after raising, so every later change takes the forwarding branch.
                _readyToLogRaised = true;
            }

        }

        //---------------------------------------------------------------------------
        #region events

        public event EventHandler ChannelParameterChanged;

        private void InvokeChannelParameterChanged(object invoker, EventArgs e)
        {
            EventHandler handler = ChannelParameterChanged;
            if (handler != null) handler(invoker, e);
        }
        #endregion

        //---------------------------------------------------------------------------
        public ChannelParameter GetChannel()
        {
            // As in the change handler, depth stays 0 when no own ship service was located.
            double transducerDepth = _ownShipManagerTransducerDepth != null ? _ownShipManagerTransducerDepth.GetTransducerDepthBelowSurface(_channelId, _lastPingTime, true) : 0;

            // Unlike the change handler, every flag here is true, including the second argument
            // and each value's flag.
            return new ChannelParameter(_channelId, true, transducerDepth, true
                , _transmitPowerParameter.GetValue(), true
                , _pulseLengthParameter.GetValue(), true
                , _bottomDetectorUpperParameter.GetValue(), true
                , _bottomDetectorLowerParameter.GetValue(), true
                , _rangeParameter.GetValue(), true
                , _tvgParameter.GetValue(), true);
        }
    }
}
