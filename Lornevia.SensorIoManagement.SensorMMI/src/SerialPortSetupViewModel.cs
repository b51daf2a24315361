/*
 * Manages a serial port's baud rate, data bits and parity as three string parameters whose paths
 * are built from the port name passed at acquisition. InitializeParameters needs _port from
 * AcquireServices to build the paths, then registers the parameters and subscribes the set.
 * AcceptChanges commits them only while the form is editable.
 */
using System;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// The serial port's parameters under the port provider of the sensor IO control.
    /// </summary>
    public class SerialPortSetupViewModel : FormViewModel
    {
        private const string BaudrateString = "Baudrate";
        private const string DatabitString = "Databit";
        private const string ParityString = "Parity";

        private readonly WpfStringParameter _baudrate = new WpfStringParameter();
        private readonly WpfStringParameter _databits = new WpfStringParameter();
        private readonly WpfStringParameter _parity = new WpfStringParameter();
        private string _port;
        private bool _isEditable = true;

        public SerialPortSetupViewModel()
        {
            HelpId = "SerialPortSetup";
        }

        public string Title { get; private set; }

        public WpfStringParameter Baudrate
        {
            get { return _baudrate; }
        }

        public WpfStringParameter Databits
        {
            get { return _databits; }
        }

        public WpfStringParameter Parity
        {
            get { return _parity; }
        }

        /// <summary>
        /// False when the form only shows the settings: OK and Apply are hidden then.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                ApplyButtonVisibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                Notify("IsEditable");
            }
        }

        /// <summary>
        /// parameters: { port name, display name }.
        /// </summary>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            // Element 0 must be the port name; the cast throws on any other non-null type, and an
            // empty array throws on indexing.
            _port = (string)parameters[0];
            // A one-element array is accepted: the title then falls back to the port name.
            // Example: { "Serial Port 2" } gives the title "Serial Port 2".
            Title = parameters.Length > 1 && parameters[1] != null ? (string)parameters[1] : _port;
        }

        protected override void InitializeParameters()
        {
            // Example: port "Serial Port 2" gives
            // <SensorIOControlString>/<PortProviderString>/Serial Port 2/, so the baud rate path
            // ends in "/Serial Port 2/Baudrate".
            string portPrefix = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + _port + "/";
            ParameterSet.Add(_baudrate.Initialize(portPrefix + BaudrateString));
            ParameterSet.Add(_databits.Initialize(portPrefix + DatabitString));
            ParameterSet.Add(_parity.Initialize(portPrefix + ParityString));
            // Called once all three parameters have been added to the set.
            ParameterSet.Subscribe(ServerApplicationPrefix);
        }

        protected override bool AcceptChanges()
        {
            // In read-only mode, edits are dropped instead of committed; true is returned in both
            // cases.
            if (_isEditable)
            {
                ParameterSet.AcceptChanges();
            }
            return true;
        }
    }
}
