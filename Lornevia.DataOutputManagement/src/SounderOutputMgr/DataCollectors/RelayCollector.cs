/*
 * Forwards live values from the parameter server to relay output destinations as short timestamped
 * telegrams. AddOutputDestination opens one ParameterProxySet subscription per relay type. That
 * set's value-change handler formats a line or datagram, and SendBufferToOutput writes it to every
 * destination of that type. StopOutputDestination closes a type's set once no destination of that
 * type is left, and ReleaseServices closes them all. For the Navigation type the collector instead
 * publishes its destinations' port names to a sensor I/O parameter, rebuilt when destinations or
 * the port list change.
 */
namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Text;

    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.CommonAndInterfaces.Utility.GeographicalHelpers;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
    using DataOutputManagement.SounderOutputMgr.DataOutputMakers;
    using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

    #endregion

    /// <summary>
    /// The relay output type
    /// </summary>
    public class RelayCollector : OutputBaseClasses.BaseCollector
    {
        /// <summary>
        /// Proxy for the annotation text parameter; its value changes drive
        /// AnnotationTextOnValueChangeEvent while _annotationParameterSet is open.
        /// </summary>
        private readonly StringParameterProxy _annotationText = new StringParameterProxy();

        /// <summary>
        /// Non-null exactly while the annotation subscription is open; the Open and Close methods
        /// test it so repeated calls do nothing.
        /// </summary>
        private ParameterProxySet _annotationParameterSet;
        /// <summary>
        /// Taken from the output manager in AcquireServices; its PortListChanged event re-runs
        /// SetupRelayNMEAPort, which adds port names only while this field is set.
        /// </summary>
        private IPortListManager _portListManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCollector"/> class.
        /// </summary>
        public RelayCollector()
        {
            // The type names compared throughout this class are EnumRelayType member names
            // obtained with ToString, e.g. "Navigation".
            DataTypeName = "RelayOutput";
            Name = "RelayOutput";
            EnumType = typeof(EnumRelayType);
        }

        /// <summary>
        /// Creates the new output target in a specialized class.
        /// </summary>
        public override IBaseOutput CreateNewOutputDestination(string outputTypeString)
        {
            IBaseOutput outputDestination = new RelayOutput();
            SetOutputTypeName(outputDestination, outputTypeString);
            return outputDestination;
        }

        /// <summary>Called when shutting down the output process, use it to shut down a specific output type</summary>
        /// <param name="baseoutputDestination">The baseoutput destination.</param>
        public override void StopOutputDestination(IBaseOutput baseoutputDestination)
        {
            // Base handling runs first; the rest decides whether the relay type of the stopped
            // destination still has users.
            base.StopOutputDestination(baseoutputDestination);

            BaseOutputConfiguration currentConfiguration = baseoutputDestination.BaseOutputConfiguration;
            if (currentConfiguration == null)
            {
                return;
            }

            // Counts destinations still in ListOfOutputDestinations with the same type name; a
            // non-zero count keeps the shared subscription open for them.
            int counter = 0;
            foreach (IBaseOutput baseOutput in ListOfOutputDestinations)
            {
                BaseOutputConfiguration configuration = baseOutput.BaseOutputConfiguration;
                if ((configuration != null) &&
                    (configuration.OutputTypeName == currentConfiguration.OutputTypeName))
                {
                    counter++;
                }
            }

            // Navigation rebuilds its published port list before the count check, so the list
            // follows every stop, even when other Navigation destinations remain.
            if (EnumRelayType.Navigation.ToString() == currentConfiguration.OutputTypeName)
            {
                SetupRelayNMEAPort();
            }

            if (counter > 0)
            {
                return;
            }

            // Only reached when no destination of this type is left; each branch closes the one
            // subscription group belonging to the type.
            if (EnumRelayType.Annotation.ToString() == currentConfiguration.OutputTypeName)
            {
                CloseAnnotationSubscriptions();
                return;
            }

            if (EnumRelayType.MotionSensor.ToString() == currentConfiguration.OutputTypeName)
            {
                CloseMotionSubscriptions();
                return;
            }

            // Closing the relay NMEA group also writes the none value to the port-list parameter
            // before unsubscribing.
            if (EnumRelayType.Navigation.ToString() == currentConfiguration.OutputTypeName)
            {
                CloseRelayNMEASubscriptions();
                return;
            }

            if (EnumRelayType.SoundVelocity.ToString() == currentConfiguration.OutputTypeName)
            {
                CloseSoundVelocitySubscription();
                return;
            }

            if (EnumRelayType.Temperature.ToString() == currentConfiguration.OutputTypeName)
            {
                CloseTemperatureSubscription();
            }
        }

        /// <summary>Called when adding a new output target.
        /// </summary>
        /// <param name="baseoutputDestination">The output configuration.</param>
        /// <returns>true if ok</returns>
        public override bool AddOutputDestination(IBaseOutput baseoutputDestination)
        {
            // The base result is returned unless the destination has no configuration, in which
            // case false is returned and no subscription is opened.
            bool retVal = base.AddOutputDestination(baseoutputDestination);

            BaseOutputConfiguration baseConfiguration = baseoutputDestination.BaseOutputConfiguration;

            if (baseConfiguration == null)
            {
                return false;
            }

            // Each Open method returns at once if its set already exists, so a second destination
            // of the same type reuses the first subscription. Navigation opens the relay NMEA
            // port-list group; an unknown type name opens nothing.
            if (EnumRelayType.Annotation.ToString() == baseConfiguration.OutputTypeName)
            {
                OpenAnnotationSubscriptions();
            }
            else if (EnumRelayType.MotionSensor.ToString() == baseConfiguration.OutputTypeName)
            {
                OpenMotionSubscriptions();
            }
            else if (EnumRelayType.Navigation.ToString() == baseConfiguration.OutputTypeName)
            {
                OpenRelayNMEASubscriptions();
            }
            else if (EnumRelayType.SoundVelocity.ToString() == baseConfiguration.OutputTypeName)
            {
                OpenSoundVelocitySubscription();
            }
            else if (EnumRelayType.Temperature.ToString() == baseConfiguration.OutputTypeName)
            {
                OpenTemperatureSubscription();
            }

            return retVal;
        }
        /// <summary>Acquires services</summary>
        /// <param name="pUnkRunContext">The punk run context.</param>
        public override void AcquireServices(object pUnkRunContext)
        {
            // pUnkRunContext must implement IServiceProvider or the cast throws. When no
            // ISounderOutputManager is found the method returns before base.AcquireServices, so
            // the base acquires nothing either.
            var outputManager = ((IServiceProvider)pUnkRunContext).GetService(typeof(ISounderOutputManager)) as ISounderOutputManager;
            if (outputManager == null)
            {
                return;
            }
            _portListManager = outputManager.PortListManager;
            // Port list changes re-publish the Navigation port list through
            // PortListManagerOnPortListChanged; ReleaseServices removes this handler.
            _portListManager.PortListChanged += PortListManagerOnPortListChanged;

            base.AcquireServices(pUnkRunContext);
        }

        /// <summary>
        /// Releases all services acquired in AcquireServices and disconnects
        /// all eventsubscriptions
        /// </summary>        
        public override void ReleaseServices()
        {
            // Each Close method returns immediately when its group was never opened, so all six
            // are called unconditionally. An exception stops the remaining closes, but
            // base.ReleaseServices still runs after the catch.
            try
            {
                if (_portListManager != null)
                {
                    _portListManager.PortListChanged -= PortListManagerOnPortListChanged;
                }

                CloseAnnotationSubscriptions();
                CloseNavigationSubscriptions();
                CloseMotionSubscriptions();
                CloseRelayNMEASubscriptions();
                CloseSoundVelocitySubscription();
                CloseTemperatureSubscription();
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }

            base.ReleaseServices();
        }

        #region Annotation
        /// <summary>
        /// Builds the annotation subscription once; it requires an IAnnotationManager to be
        /// locatable, though only its presence is checked.
        /// </summary>
        private void OpenAnnotationSubscriptions()
        {
            if (_annotationParameterSet != null)
            {
                return;
            }

            if (ServiceLocator == null)
            {
                return;
            }
            var annotationManager = ServiceLocator.LocateService(typeof(IAnnotationManager)) as IAnnotationManager;
            if (annotationManager == null)
            {
                return;
            }

            _annotationParameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));

            // Subscribes to the AnnotationManager/AnnotationText parameter path formed from the
            // EKText constants.
            _annotationParameterSet.Add(_annotationText.Initialize(
                EKText.AnnotationManagerString + "/" + EKText.AnnotationTextString));

            _annotationText.ValueChangeEvent += AnnotationTextOnValueChangeEvent;
            _annotationParameterSet.Subscribe(ServerApplicationPrefix);
        }

        private void CloseAnnotationSubscriptions()
        {
            if (_annotationParameterSet == null)
            {
                return;
            }

            // Teardown mirrors setup: detach the handler, unsubscribe, terminate, then clear the
            // field so a later Open rebuilds the set; the other groups follow the same sequence.
            _annotationText.ValueChangeEvent -= AnnotationTextOnValueChangeEvent;
            _annotationParameterSet.Unsubscribe();
            _annotationParameterSet.Terminate();
            _annotationParameterSet = null;
        }

        private void AnnotationTextOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            try
            {
                // The parameter value is cast to string; a null text or zero time gives no line
                // and nothing is sent.
                string line = CreateAnnotationString(args.parameterTime, (string)args.parameterValue);
                if (line == null)
                {
                    return;
                }

                // The ASCII bytes of the line go to Annotation destinations, with the parameter
                // time passed on as the ping time.
                SendBufferToOutput(Encoding.ASCII.GetBytes(line), args.parameterTime, EnumRelayType.Annotation.ToString());
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Formats "CS,&lt;time&gt;,&lt;text&gt;". The time is a Windows file time in 100 ns units,
        /// converted to UTC and written as HHmmssff, so 13:05:09.47 UTC with text "Start" gives
        /// "CS,13050947,Start". Returns null for null text, a zero time, or any exception, which is
        /// reported first.
        /// </summary>
        public string CreateAnnotationString(ulong time, string annotation)
        {
            try
            {
                if (annotation == null)
                {
                    return null;
                }

                // time is unsigned, so this test only rejects zero; the same holds for the other
                // Create methods.
                if (time <= 0)
                {
                    return null;
                }

                string telegram = "CS,";
                DateTime dateTime = DateTime.FromFileTime((long)time).ToUniversalTime();
                string timeText = dateTime.ToString("HHmmssff");
                telegram += timeText;
                telegram += ",";
                telegram += annotation;
                return telegram;
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }


        #endregion

        #region Navigation

        /// <summary>
        /// Latitude and longitude proxies for OwnShip/Latitude and OwnShip/Longitude, filled while
        /// _navigationParameterSet is open.
        /// </summary>
        private readonly DoubleParameterProxy _latidudeDoubleParameterProxy = new DoubleParameterProxy();

        private readonly DoubleParameterProxy _longitudeDoubleParameterProxy = new DoubleParameterProxy();

        private ParameterProxySet _navigationParameterSet;

        /// <summary>
        /// Latest position in degrees; the latitude handler only stores into it, while the
        /// longitude handler stores and then sends.
        /// </summary>
        private GeoPos _currentPositionDegrees;

        private void OpenNavigationSubscriptions()
        {
            if (_navigationParameterSet != null)
            {
                return;
            }

            if (ServiceLocator == null) return;

            _navigationParameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));

            _navigationParameterSet.Add(_latidudeDoubleParameterProxy.Initialize(
                EKText.OwnShipString + "/" + EKText.LatitudeString));

            _navigationParameterSet.Add(_longitudeDoubleParameterProxy.Initialize(
                EKText.OwnShipString + "/" + EKText.LongitudeString));

            _latidudeDoubleParameterProxy.ValueChangeEvent += LatitudeParameterValueChangeEvent;
            _longitudeDoubleParameterProxy.ValueChangeEvent += LongitudeParameterValueChangeEvent;

            _navigationParameterSet.Subscribe(ServerApplicationPrefix);
        }

        /// <summary>
        /// A telegram goes out only on a longitude change, pairing the new longitude with whatever
        /// latitude was stored last.
        /// </summary>
        private void LongitudeParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _currentPositionDegrees.Longitude = (Double)args.parameterValue;

            string line = CreateNavigationString(args.parameterTime, _currentPositionDegrees);
            if (line == null)
            {
                return;
            }

            SendBufferToOutput(Encoding.ASCII.GetBytes(line), args.parameterTime, EnumRelayType.Navigation.ToString());
        }

        private void LatitudeParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _currentPositionDegrees.Latitude = (Double)args.parameterValue;
        }

        /// <summary>
        /// Formats "GL,&lt;HHmmssff&gt;,&lt;position&gt;", with the position text produced by
        /// EthernetOutput.Position2String from the given latitude and longitude; a zero time gives
        /// null.
        /// </summary>
        public static string CreateNavigationString(ulong time, GeoPos currentPositionDegrees)
        {
            if (time <= 0)
            {
                return null;
            }

            string telegram = "GL,";
            DateTime dateTime = DateTime.FromFileTime((long)time).ToUniversalTime();
            string timeText = dateTime.ToString("HHmmssff");
            telegram += timeText;
            telegram += ",";
            telegram += EthernetOutput.Position2String(currentPositionDegrees.Latitude, currentPositionDegrees.Longitude, "0000.0000", "0000.0000");
            return telegram;
        }

        private void CloseNavigationSubscriptions()
        {
            if (_navigationParameterSet == null)
            {
                return;
            }

            _latidudeDoubleParameterProxy.ValueChangeEvent -= LatitudeParameterValueChangeEvent;
            _longitudeDoubleParameterProxy.ValueChangeEvent -= LongitudeParameterValueChangeEvent;

            _navigationParameterSet.Unsubscribe();
            _navigationParameterSet.Terminate();
            _navigationParameterSet = null;
        }


        #endregion

        #region Motion

        /// <summary>
        /// Public motion proxies for OwnShip/Heave, Roll and Pitch; heave and roll are read with
        /// GetValue when a pitch change arrives.
        /// </summary>
        public DoubleParameterProxy HeaveDoubleParameterProxy = new DoubleParameterProxy();

        public DoubleParameterProxy RollDoubleParameterProxy = new DoubleParameterProxy();

        public DoubleParameterProxy PitchDoubleParameterProxy = new DoubleParameterProxy();

        private ParameterProxySet _motionParameterSet;

        private void OpenMotionSubscriptions()
        {
            if (_motionParameterSet != null)
            {
                return;
            }

            if (ServiceLocator == null) return;

            _motionParameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));

            _motionParameterSet.Add(HeaveDoubleParameterProxy.Initialize(
                EKText.OwnShipString + "/" + EKText.HeaveString));

            _motionParameterSet.Add(PitchDoubleParameterProxy.Initialize(
                EKText.OwnShipString + "/" + EKText.PitchString));

            _motionParameterSet.Add(RollDoubleParameterProxy.Initialize(
                EKText.OwnShipString + "/" + EKText.RollString));

            _motionParameterSet.Subscribe(ServerApplicationPrefix);

            // Only pitch changes trigger output; heave or roll changes alone send nothing. Unlike
            // the other groups, this handler is attached after Subscribe.
            PitchDoubleParameterProxy.ValueChangeEvent += PitchParameterOnValueChangeEvent;
        }

        private void PitchParameterOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args == null) return;
            // Pitch comes from the event; heave and roll are the proxies' current values at that
            // moment.
            byte[] datagram = CreateMotionBytes(args.parameterTime, HeaveDoubleParameterProxy.GetValue(), RollDoubleParameterProxy.GetValue(), (Double)args.parameterValue);
            if (datagram == null)
            {
                return;
            }

            SendBufferToOutput(datagram, args.parameterTime, EnumRelayType.MotionSensor.ToString());
        }

        private void CloseMotionSubscriptions()
        {
            if (_motionParameterSet == null)
            {
                return;
            }

            PitchDoubleParameterProxy.ValueChangeEvent -= PitchParameterOnValueChangeEvent;

            _motionParameterSet.Unsubscribe();
            _motionParameterSet.Terminate();
            _motionParameterSet = null;
        }

        /// <summary>
        /// Builds a binary datagram: ASCII "MS,HHmmssff," (12 bytes), followed by heave, roll and
        /// pitch as 4-byte floats in BitConverter's machine byte order, 24 bytes in all. The
        /// doubles are narrowed to float, so precision beyond single precision is lost. Returns
        /// null for a zero time.
        /// </summary>
        public static byte[] CreateMotionBytes(ulong time, double heave, double roll, double pitch)
        {
            if (time <= 0)
            {
                return null;
            }

            DateTime dateTime = DateTime.FromFileTime((long)time).ToUniversalTime();

            byte[] heaveBytes = BitConverter.GetBytes((float)heave);
            byte[] rollBytes = BitConverter.GetBytes((float)roll);
            byte[] pitchBytes = BitConverter.GetBytes((float)pitch);

            string timeString = "MS," + dateTime.ToString("HHmmssff") + ",";
            var timeBytes = Encoding.ASCII.GetBytes(timeString);

            // The buffer length is the sum of the parts; all three floats are 4 bytes, so naming
            // pitch before roll here does not change the size.
            var datagram = new byte[timeBytes.Length + heaveBytes.Length + pitchBytes.Length + rollBytes.Length];

            timeBytes.CopyTo(datagram, 0);
            // Write order is heave, roll, pitch, each placed after the bytes already written:
            // offsets 12, 16 and 20 after the 12-byte header.
            heaveBytes.CopyTo(datagram, timeBytes.Length);
            rollBytes.CopyTo(datagram, timeBytes.Length + heaveBytes.Length);
            pitchBytes.CopyTo(datagram, timeBytes.Length + heaveBytes.Length + rollBytes.Length);
            return datagram;
        }

        #endregion

        #region RelayNMEA
        /// <summary>
        /// Proxy for the SensorIOControl/Outputs/Reflector port-number parameter; it is written,
        /// not read, and carries the comma-separated port names of the Navigation destinations.
        /// </summary>
        private readonly StringParameterProxy _relayNMEAOutputPortList = new StringParameterProxy();
        
        private ParameterProxySet _relayNMEAParameterSet;

        /// <summary>
        /// Opened for the Navigation relay type; after subscribing it publishes the current port
        /// list at once.
        /// </summary>
        private void OpenRelayNMEASubscriptions()
        {
            if (_relayNMEAParameterSet != null)
            {
                return;
            }

            if (ServiceLocator == null) return;

            _relayNMEAParameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));

            _relayNMEAParameterSet.Add(_relayNMEAOutputPortList.Initialize(
                EKText.SensorIOControlString + @"/Outputs/Reflector/" +ParameterText.SensorControlParam.PortNoString));

            _relayNMEAParameterSet.Subscribe(ServerApplicationPrefix);
            SetupRelayNMEAPort();
        }

        /// <summary>
        /// Rebuilds the port list from scratch and does nothing unless the relay NMEA group is
        /// open, so the PortListChanged handler has no effect before a Navigation destination is
        /// added.
        /// </summary>
        private void SetupRelayNMEAPort()
        {
            if (_relayNMEAParameterSet == null)
            {
                return;
            }

            string relayNMEAOutputPortListParameter = "";
            // Navigation destinations with OriginalPortName "COM1" and "COM3" give "COM1,COM3". A
            // comma is added only after a non-empty string, and names are added only while
            // _portListManager is set, so without it the list stays empty. With no Navigation
            // destinations, an empty string is published.
            foreach (IBaseOutput baseOutput in ListOfOutputDestinations)
            {
                BaseOutputConfiguration configuration = baseOutput.BaseOutputConfiguration;
                if (configuration != null)
                {
                    if (configuration.OutputTypeName == EnumRelayType.Navigation.ToString())
                    {
                        if (!string.IsNullOrEmpty(relayNMEAOutputPortListParameter))
                        {
                            relayNMEAOutputPortListParameter += ",";
                        }

                        if (_portListManager != null)
                        {
                            relayNMEAOutputPortListParameter += configuration.OriginalPortName;
                        }
                    }
                }
            }

            _relayNMEAOutputPortList.SetValue(relayNMEAOutputPortListParameter);
            _relayNMEAOutputPortList.AcceptChanges();
        }

        private void CloseRelayNMEASubscriptions()
        {
            if (_relayNMEAParameterSet == null)
            {
                return;
            }

            // Writes the none value rather than an empty list before unsubscribing, so the port
            // parameter is cleared on close.
            _relayNMEAOutputPortList.SetValue(ParameterText.General.NoneString);
            _relayNMEAOutputPortList.AcceptChanges();

            _relayNMEAParameterSet.Unsubscribe();
            _relayNMEAParameterSet.Terminate();
            _relayNMEAParameterSet = null;
        }



        #endregion

        #region SoundVelocity
        /// <summary>
        /// Proxy for OwnShip/EnvironmentData/SoundVelocity; each change sends one PR telegram to
        /// SoundVelocity destinations.
        /// </summary>
        private readonly DoubleParameterProxy _soundVelocityDoubleParameterProxy = new DoubleParameterProxy();

        private ParameterProxySet _soundVelocityParameterSet;

        private void OpenSoundVelocitySubscription()
        {
            if (_soundVelocityParameterSet != null)
            {
                return;
            }

            if (ServiceLocator == null) return;

            _soundVelocityParameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));

            _soundVelocityParameterSet.Add(_soundVelocityDoubleParameterProxy.Initialize(
                EKText.OwnShipString + "/" + EKText.EnvironmentDataString + "/" + EKText.SoundVelocityString));

            _soundVelocityDoubleParameterProxy.ValueChangeEvent += SoundVelocityDoubleParameterProxyOnValueChangeEvent;

            _soundVelocityParameterSet.Subscribe(ServerApplicationPrefix);
        }

        private void CloseSoundVelocitySubscription()
        {
            if (_soundVelocityParameterSet == null)
            {
                return;
            }

            _soundVelocityDoubleParameterProxy.ValueChangeEvent -= SoundVelocityDoubleParameterProxyOnValueChangeEvent;

            _soundVelocityParameterSet.Unsubscribe();
            _soundVelocityParameterSet.Terminate();
            _soundVelocityParameterSet = null;
        }

        private void SoundVelocityDoubleParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            string line = CreateSoundVelocityString(args.parameterTime, (Double)args.parameterValue);
            if (line == null)
            {
                return;
            }
            SendBufferToOutput(Encoding.ASCII.GetBytes(line), args.parameterTime, EnumRelayType.SoundVelocity.ToString());
        }

        /// <summary>
        /// Formats "PR,&lt;HHmmssff&gt;,/UTILITY MENU/Sound Velocity=&lt;value&gt; m/s", with the
        /// value rounded to a whole number in invariant culture, e.g. 1494.6 gives "1495 m/s". A
        /// zero time gives null.
        /// </summary>
        public static string CreateSoundVelocityString(ulong time, double soundVelocity)
        {
            if (time <= 0)
            {
                return null;
            }

            DateTime dateTime = DateTime.FromFileTime((long)time).ToUniversalTime();
            string telegram = "PR," + dateTime.ToString("HHmmssff") + ",/UTILITY MENU/Sound Velocity=";
            telegram += soundVelocity.ToString("F0", CultureInfo.InvariantCulture) + " m/s";

            return telegram;
        }
        #endregion

        #region Temperature
        /// <summary>
        /// Proxy for OwnShip/EnvironmentData/Temperature; each change sends one MTW telegram to
        /// Temperature destinations.
        /// </summary>
        private readonly DoubleParameterProxy _temperatureDoubleParameterProxy = new DoubleParameterProxy();

        private ParameterProxySet _temperatureParameterSet;

        private void OpenTemperatureSubscription()
        {
            if (_temperatureParameterSet != null)
            {
                return;
            }

            if (ServiceLocator == null) return;

            _temperatureParameterSet = new ParameterProxySet(ServiceLocator.LocateService(typeof(IParameterServerDN)));

            _temperatureParameterSet.Add(_temperatureDoubleParameterProxy.Initialize(
                EKText.OwnShipString + "/" + EKText.EnvironmentDataString + "/" + EKText.TemperatureString));

            _temperatureDoubleParameterProxy.ValueChangeEvent += TemperatureDoubleParameterProxyOnValueChangeEvent;

            _temperatureParameterSet.Subscribe(ServerApplicationPrefix);
        }

        private void CloseTemperatureSubscription()
        {
            if (_temperatureParameterSet == null)
            {
                return;
            }

            _temperatureDoubleParameterProxy.ValueChangeEvent -= TemperatureDoubleParameterProxyOnValueChangeEvent;

            _temperatureParameterSet.Unsubscribe();
            _temperatureParameterSet.Terminate();
            _temperatureParameterSet = null;
        }

        private void TemperatureDoubleParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            try
            {
                // Exceptions from the cast, formatting or sending are reported here and not passed
                // back to the event source.
                string line = CreateTemperatureString(args.parameterTime, (Double)args.parameterValue);
                if (line == null)
                {
                    return;
                }

                SendBufferToOutput(Encoding.ASCII.GetBytes(line), args.parameterTime, EnumRelayType.Temperature.ToString());
            }
            catch (Exception ex)
            {
                ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Formats "$SDMTW,&lt;HHmmssff&gt;,&lt;temperature&gt;,C*&lt;checksum&gt;", with two
        /// decimals in invariant culture and the checksum as two uppercase hex digits; e.g. 8.5
        /// gives "...,8.50,C*" followed by the checksum. A zero time gives null.
        /// </summary>
        public static string CreateTemperatureString(ulong time, double temperature)
        {
            if (time <= 0)
            {
                return null;
            }

            // The checksum is an XOR over the characters between the leading '$' and the '*', as
            // in the other NMEA telegrams.
            string telegram = "$SDMTW,";
            DateTime dateTime = DateTime.FromFileTime((long)time).ToUniversalTime();
            string timeText = dateTime.ToString("HHmmssff");
            telegram += timeText;
            telegram += ",";
            telegram += temperature.ToString("F2", CultureInfo.InvariantCulture);
            telegram += ",C*";
            // Starting at index 1 and taking Length - 2 characters skips the '$' and ends on the
            // 'C' just before the trailing '*'.
            telegram += GetCheckSum(telegram.Substring(1, telegram.Length - 2)).ToString("X2");
            return telegram;
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// Writes the buffer to every destination whose OutputTypeName equals outputTypeName,
        /// skipping destinations with no configuration or no Output; several destinations of one
        /// type each get the same bytes.
        /// </summary>
        internal void SendBufferToOutput(byte[] buf, ulong pingTime, string outputTypeName)
        {
            foreach (IBaseOutput baseOutput in ListOfOutputDestinations)
            {
                BaseOutputConfiguration configuration = baseOutput.BaseOutputConfiguration;
                if (configuration == null || configuration.OutputTypeName != outputTypeName)
                {
                    continue;
                }
                IOutput output = baseOutput.Output;
                if (output == null)
                {
                    continue;
                }
                output.WriteBufferToOutput(buf, pingTime, true);
            }
        }
       
        public ulong MakeLong(UInt32 lowPart, UInt32 highPart)
        {
            return (ulong)(lowPart | highPart << 16);
        }

        /// <summary>
        /// XOR of the ASCII bytes of source, with non-ASCII characters encoded as '?'. For "AB",
        /// 0x41 ^ 0x42 = 0x03; an empty string gives 0.
        /// </summary>
        public static byte GetCheckSum(string source)
        {
            byte checkSum = 0;
            var chars = Encoding.ASCII.GetBytes(source);
            for (int p = 0; p < chars.Length; p++)
            {
                int nmeaByte = chars[p];
                checkSum ^= (byte)nmeaByte;
            }
            return checkSum;
        }

        #endregion

        /// <summary>
        /// Keeps the published Navigation port list current when the port list manager reports a
        /// change.
        /// </summary>
        void PortListManagerOnPortListChanged(object sender, EventArgs e)
        {
            SetupRelayNMEAPort();
        }
    }

    /// <summary>
    /// Holds a latitude and a longitude that are set separately, each with its own time; the pair
    /// and its Time are committed only when the pending latitude and longitude times are equal.
    /// </summary>
    public class WorldPosition
    {
        private double _tempLongitude;
        private double _tempLatitude;
        private ulong _timeTempLongitude;
        private ulong _timeTempLatitude;

        private double _longitude;
        internal double Latitude
        {
            get { return _latitude; }
        }

        internal double Longitude
        {
            get { return _longitude; }
        }

        private double _latitude;
        private ulong _time;

        public ulong Time
        {
            get { return _time; }
        }

        /// <summary>
        /// Each setter stores the pending value with its time and then calls Update, so the
        /// committed pair changes only once the other coordinate has arrived with the same time.
        /// </summary>
        public void SetLatitude(ulong dwlTime, double latitude)
        {
            _tempLatitude = latitude;
            _timeTempLatitude = dwlTime;
            Update();
        }

        public void SetLongitude(ulong dwlTime, double longitude)
        {
            _tempLongitude = longitude;
            _timeTempLongitude = dwlTime;
            Update();
        }

        public void Update()
        {
            if (_timeTempLongitude == _timeTempLatitude)
            {
                if (_longitude > -200)
                {
                    _longitude = _tempLongitude;
                }

                if (_latitude > -200)
                {
                    _latitude = _tempLatitude;
                }
                _time = _timeTempLongitude;
            }
        }
    }
}
