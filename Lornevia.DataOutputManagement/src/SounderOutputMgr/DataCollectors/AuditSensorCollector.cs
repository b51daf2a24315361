/*
 * Two audit collectors build snapshots of the configured sensors and transducers, together with
 * the current sounder play state, and raise an event whenever the ship configuration reports a
 * change to either list. Each collector looks up its configuration services through the service
 * locator in its constructor and attaches change handlers there; TerminateParameters detaches
 * those handlers. OpenSubscriptions and CloseSubscriptions separately manage a shared-parameter
 * subscription that supplies the play state read into every snapshot. GetSensors and
 * GetTransducers can also be called directly, in which case the snapshot carries a generic
 * description instead of an empty one.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.LanguageManagement.LanguageTexts.Properties;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    #region AuditSensorCollector

    /// <summary>
    /// This class enables access to sensor parameters on the server.
    /// </summary>
    public class AuditSensorCollector
    {
        #region Class Variables

        /// <summary>
        /// Kept after construction because OpenSubscriptions uses it again to locate the parameter
        /// server.
        /// </summary>
        private ServiceLocator _serviceLocator;

        //Need to know:
        //  - configuration change
        private IOwnShipConfiguration _ownShipConfiguration;

        //  - port list changed
        private IPortListManager _portListManager;

        #endregion Class Variables

        #region Object creations

        /// <summary>
        /// Constructor
        /// </summary>
        public AuditSensorCollector(ServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;

            // port list
            var sounderOutputMgr = _serviceLocator.LocateService(typeof(ISounderOutputManager)) as ISounderOutputManager;
            // When the sounder output manager cannot be found, _portListManager stays null and no
            // port-list handler is attached.
            if (sounderOutputMgr != null)
            {
                _portListManager = sounderOutputMgr.PortListManager;
                if (_portListManager != null)
                {
                    _portListManager.PortListChanged += PortListManager_PortListChanged;
                }
            }

            // The sensor-list handler is attached only when this service is found; GetSensors
            // reads from the same field.
            _ownShipConfiguration = _serviceLocator.LocateService(typeof(IOwnShipConfiguration)) as IOwnShipConfiguration;
            if (_ownShipConfiguration != null)
            {
                _ownShipConfiguration.SensorListChanged += OwnShipConfiguration_SensorListChanged;
            }
        }

        /// <summary>
        /// Used to release services and dispoce of resources
        /// </summary>
        public void TerminateParameters()
        {
            // The null checks mirror the constructor, so only handlers that were actually attached
            // are removed. The parameter subscription is left open; CloseSubscriptions handles
            // that separately.
            if (_portListManager != null)
            {
                _portListManager.PortListChanged -= PortListManager_PortListChanged;
            }
            if (_ownShipConfiguration != null)
            {
                _ownShipConfiguration.SensorListChanged -= OwnShipConfiguration_SensorListChanged;
            }
        }
        #endregion Object creations

        #region Parameter access
        /// <summary>
        /// Application prefix passed to ParameterProxySet.Subscribe in OpenSubscriptions.
        /// </summary>
        private const string ServerApplicationPrefix = "Local";

        /// <summary>
        /// Null means no subscription is open. OpenSubscriptions creates this set and
        /// CloseSubscriptions clears it.
        /// </summary>
        private ParameterProxySet _parameterSet;
        /// <summary>
        /// The same proxy instance is reused across reopenings and is re-initialized each time
        /// OpenSubscriptions builds a new set.
        /// </summary>
        private readonly StringParameterProxy _playState = new StringParameterProxy();

        /// <summary>
        /// This method opens subscriptions for shared parameters on the server side.
        /// </summary>
        public void OpenSubscriptions()
        {
            // The guard makes repeated calls no-ops until CloseSubscriptions resets the field to
            // null.
            if (_parameterSet == null)
            {
                _parameterSet = new ParameterProxySet(_serviceLocator.LocateService(typeof(IParameterServerDN)));

                // The parameter path joins the sounder operation control name and the play state
                // name with "/".
                _parameterSet.Add(
                    _playState.Initialize(
                        EKText.SounderOperationControlString + "/" + ParameterText.SounderOperation.PlayStateString));

                _parameterSet.Subscribe(ServerApplicationPrefix);
            }
        }

        /// <summary>
        /// This method closes the shared parameter subscriptions.
        /// </summary>
        public void CloseSubscriptions()
        {
            // Setting the field to null after terminating lets a later OpenSubscriptions build a
            // fresh set.
            if (_parameterSet != null && _parameterSet.Parameters != null)
            {
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
        }
        #endregion Parameter access

        /// <summary>
        /// The handler is empty, so port list changes do not produce a SensorParameterChanged
        /// event.
        /// </summary>
        private void PortListManager_PortListChanged(object sender, EventArgs e)
        {
        }

        private void OwnShipConfiguration_SensorListChanged(object sender, EventArgs e)
        {
            // Passing true leaves the description empty in event-driven snapshots.
            SensorParameterEventArgs args = GetSensors(true);

            InvokeSensorParameterChanged(this, args);
        }

        public event EventHandler SensorParameterChanged;

        private void InvokeSensorParameterChanged(object invoker, EventArgs e)
        {
            // Copying the delegate to a local first means a subscriber that detaches between the
            // null check and the call cannot cause a null invocation.
            var onLocalEvent = SensorParameterChanged;
            if (onLocalEvent != null)
            {
                onLocalEvent(invoker, e);
            }
        }

        /// <summary>
        /// Returns the Sensors.
        /// </summary>
        /// <param name="fromEvent">Defines, whether this method is called form within a known event</param>
        /// <returns>An instance of SensorParameterEventArgs.</returns>
        public SensorParameterEventArgs GetSensors(bool fromEvent)
        {
            // Direct calls get the generic sensors resource text; calls made from the change
            // handler get an empty description.
            string description = (!fromEvent ? Resources.Sensors_Generic : string.Empty);

            var args = new SensorParameterEventArgs(_playState.GetValue(), description);

            var sensors = _ownShipConfiguration.GetConfiguredSensorList();
            if (sensors != null)
            {
                foreach (ConfiguredSensor sensor in sensors)
                {
                    // Collects the types of the enabled telegrams, each followed by a comma.
                    string sb = String.Empty;
                    if (sensor.ConfiguredTelegrams != null)
                        foreach (ConfiguredTelegram tel in sensor.ConfiguredTelegrams)
                        {
                            // Only telegrams whose Enabled value is exactly 1 are listed.
                            if (tel.Enabled == 1)
                                sb = sb + tel.TelegramType + ",";
                        }
                    if (!String.IsNullOrEmpty(sb))
                    {
                        // Strips the trailing comma. For example, enabled types A and B first
                        // build "A,B,", and removing the comma at index 3 gives "A,B".
                        if (sb.Length > sb.LastIndexOf(",", StringComparison.Ordinal))
                        {
                            sb = sb.Remove(sb.LastIndexOf(",", StringComparison.Ordinal), 1);
                        }
                    }

                    // Each offset is formatted with two decimals in the current culture. For
                    // example, offsets 1.5, -0.25 and 3 become "1.50, -0.25, 3.00".
                    string offsets = string.Format("{0}, {1}, {2}", sensor.XOffset.ToString("f2"), sensor.YOffset.ToString("f2"), sensor.ZOffset.ToString("f2"));

                    // Every value is passed with its changed flag set to true, so each snapshot
                    // presents all fields as changed.
                    args.Sensors.Add(new SensorParameter(
                        sensor.SensorType, true,
                        sensor.Port, true,
                        sensor.CustomName, true,
                        sb, true,
                        sensor.TalkerID, true,
                        offsets, true));
                }
            }

            return args;
        }
    }
    #endregion AuditSensorCollector

    /// <summary>
    /// Holds one transducer's display values, each paired with a flag that marks it as changed.
    /// Both are set only through the constructor.
    /// </summary>
    public class TransducerParameter
    {
        private bool _modelChanged;
        public string Model
        {
            get { return _model; }
        }

        public bool ModelChanged
        {
            get { return _modelChanged; }
        }

        private bool _serialNumberChanged;
        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        public bool SerialNumberChanged
        {
            get { return _serialNumberChanged; }
        }

        private bool _customNameChanged;
        public string CustomName
        {
            get { return _customName; }
        }

        public bool CustomNameChanged
        {
            get { return _customNameChanged; }
        }

        private bool _mountingChanged;
        public string Mounting
        {
            get { return _mounting; }
        }

        public bool MountingChanged
        {
            get { return _mountingChanged; }
        }

        private bool _orientationChanged;
        public string Orientation
        {
            get { return _orientation; }
        }

        public bool OrientationChanged
        {
            get { return _orientationChanged; }
        }

        private bool _offsetChanged;
        public string Offset
        {
            get { return _offset; }
        }

        public bool OffsetChanged
        {
            get { return _offsetChanged; }
        }

        /// <summary>
        /// These empty defaults are overwritten by the constructor with whatever values are passed,
        /// including null.
        /// </summary>
        private string _model = string.Empty;
        private string _serialNumber = string.Empty;
        private string _customName = string.Empty;
        private string _mounting = string.Empty;
        private string _orientation = string.Empty;
        private string _offset = string.Empty;


        public TransducerParameter(string model, bool modelChanged, 
            string serialNumber, bool serialNumberChanged, 
            string customName, bool customNameChanged, 
            string mounting, bool mountingChanged, 
            string orientation, bool orientationChanged, 
            string offset, bool offsetChanged)
        {
            _model = model;
            _modelChanged = modelChanged;
            _serialNumber = serialNumber;
            _serialNumberChanged = serialNumberChanged;
            _customName = customName;
            _customNameChanged = customNameChanged;
            _mounting = mounting;
            _mountingChanged = mountingChanged;
            _orientation = orientation;
            _orientationChanged = orientationChanged;
            _offset = offset;
            _offsetChanged = offsetChanged;
        }
    }

    /// <summary>
    /// Carries a transducer snapshot: the play state, a description, the UTC time of creation, and
    /// a list that the collector fills after construction.
    /// </summary>
    public class TransducerParameterEventArgs : EventArgs
    {

        public string Description
        {
            get { return _description; }
        }

        public DateTime Timestamp
        {
            get { return _timestamp; }
        }

        public string PlayState
        {
            get { return _playState; }
        }

        public List<TransducerParameter> Transducers
        {
            get { return _transducers; }
        }

        /// <summary>
        /// Returns true only when the value is flagged as changed and enabled equals 1. For
        /// example, (true, 1) gives true, while (true, 0) and (false, 1) give false.
        /// </summary>
        private bool Updateble(bool changed, int enabled)
        {
            if (changed && 1 == enabled)
                return true;

            return false;
        }

        private string _description = string.Empty;

        /// <summary>
        /// Also assigned in the constructor, so the timestamp reflects when this instance was
        /// created.
        /// </summary>
        private DateTime _timestamp = DateTime.UtcNow;

        private string _playState = string.Empty;

        /// <summary>
        /// Starts empty. Callers add entries through the Transducers getter, because no setter is
        /// exposed.
        /// </summary>
        private List<TransducerParameter> _transducers = new List<TransducerParameter>();

        public TransducerParameterEventArgs(string playState, string description)
        {
            _description = description;
            _timestamp = DateTime.UtcNow;
            _playState = playState;

        }
    }

    #region AuditTransducerCollector

    /// <summary>
    /// This class enables access to transducer parameters on the server.
    /// </summary>
    public class AuditTransducerCollector
    {
        #region Class Variables

        /// <summary>
        /// Kept so that OpenSubscriptions can locate the parameter server later.
        /// </summary>
        private ServiceLocator _serviceLocator;


        private IOwnShipTransducerConfiguration _ownShipTransducerConfiguration;

        #endregion Class Variables

        #region Object creations
        /// <summary>
        /// Constructor
        /// </summary>
        public AuditTransducerCollector(ServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;

            // The change handler is attached only when the transducer configuration service is
            // found; GetTransducers reads from the same field.
            _ownShipTransducerConfiguration = _serviceLocator.LocateService(typeof(IOwnShipTransducerConfiguration)) as IOwnShipTransducerConfiguration;
            if (_ownShipTransducerConfiguration != null)
            {
                _ownShipTransducerConfiguration.TransducerListChanged += OwnShipTransducerConfiguration_TransducerListChanged;
            }

        }

        /// <summary>
        /// Used to release services and dispoce of resources
        /// </summary>
        public void TerminateParameters()
        {
            // Removes only the handler that the constructor attached. The parameter subscription
            // must be closed separately through CloseSubscriptions.
            if (_ownShipTransducerConfiguration != null)
            {
                _ownShipTransducerConfiguration.TransducerListChanged -= OwnShipTransducerConfiguration_TransducerListChanged;
            }
        }
        #endregion Object creations

        #region Parameter access
        private const string ServerApplicationPrefix = "Local";

        private ParameterProxySet _parameterSet;
        private readonly StringParameterProxy _playState = new StringParameterProxy();

        /// <summary>
        /// This method opens subscriptions for shared parameters on the server side.
        /// </summary>
        public void OpenSubscriptions()
        {
            // This works the same way as in the sensor collector: a second call does nothing until
            // CloseSubscriptions resets _parameterSet.
            if (_parameterSet == null)
            {
                _parameterSet = new ParameterProxySet(_serviceLocator.LocateService(typeof(IParameterServerDN)));

                _parameterSet.Add(
                    _playState.Initialize(
                        EKText.SounderOperationControlString + "/" + ParameterText.SounderOperation.PlayStateString));

                _parameterSet.Subscribe(ServerApplicationPrefix);
            }
        }

        /// <summary>
        /// This method closes the shared parameter subscriptions.
        /// </summary>
        public void CloseSubscriptions()
        {
            // Only a set that has a parameter collection is unsubscribed and terminated. Clearing
            // the field allows a later reopening.
            if (_parameterSet != null && _parameterSet.Parameters != null)
            {
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
        }
        #endregion Parameter access

        private void OwnShipTransducerConfiguration_TransducerListChanged(object sender, EventArgs e)
        {
            // Passing true gives event-driven snapshots an empty description.
            TransducerParameterEventArgs args = GetTransducers(true);

            InvokeTransducerParameterChanged(this, args);
        }

        public event EventHandler TransducerParameterChanged;

        private void InvokeTransducerParameterChanged(object invoker, EventArgs e)
        {
            // The local copy guards against the delegate becoming null between the check and the
            // invocation.
            var onLocalEvent = TransducerParameterChanged;
            if (onLocalEvent != null)
            {
                onLocalEvent(invoker, e);
            }
        }

        /// <summary>
        /// Returns the Transducers.
        /// </summary>
        /// <param name="fromEvent">Defines, whether this method is called form within a known event</param>
        /// <returns>An instance of TransducerParameterEventArgs.</returns>
        public TransducerParameterEventArgs GetTransducers(bool fromEvent)
        {
            // Direct calls get the generic transducers resource text; calls made from the change
            // handler get an empty description.
            string description = (!fromEvent ? Resources.Transducers_Generic : string.Empty);

            // The play state comes from the shared parameter proxy that OpenSubscriptions
            // initializes.
            var args = new TransducerParameterEventArgs(_playState.GetValue(), description);

            var transducers = _ownShipTransducerConfiguration.GetAvailableTransducers();
            if (transducers != null)
            {
                foreach (var transducer in transducers)
                {
                    // Offsets are formatted like the sensor offsets: three values with two
                    // decimals each, separated by ", ", in the current culture.
                    string offsets = string.Format(
                        "{0}, {1}, {2}", 
                        transducer.XOffset.ToString("f2"), 
                        transducer.YOffset.ToString("f2"), 
                        transducer.ZOffset.ToString("f2"));

                    // All six values are marked as changed. The serial number is converted to text
                    // with ToString.
                    args.Transducers.Add(new TransducerParameter(
                        transducer.Name, true,
                        transducer.SerialNumber.ToString(), true,
                        transducer.CustomName, true,
                        transducer.Mounting, true,
                        transducer.Orientation, true,
                        offsets, true));
                }
            }

            return args;
        }
    }
    #endregion AuditTransducerCollector
}
