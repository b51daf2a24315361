/*
 * Manages a LAN port's local port, remote address and remote port as three string parameters,
 * built from the port name and flags passed in the parameters array. AcquireServices stores the
 * port name, output path and flags, and InitializeParameters needs them to build the parameter
 * paths, so it has to run after AcquireServices. InitializeParameters then registers the three
 * parameters and subscribes the set. The per-field flags combine with IsEditable, so turning
 * editing off locks both field groups whatever was passed in, and AcceptChanges commits the set
 * only while editing is on.
 */
using System;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// The LAN port's parameters under the port provider of the sensor IO control. For an output
    /// (an output path given) the remote address is the output's own.
    /// </summary>
    public class LanPortSetupViewModel : FormViewModel
    {
        private const string LocalPortString = "LocalPort";
        private const string RemoteIpAddressString = "RemoteIpAddress";
        private const string RemotePortString = "RemotePort";
        /// <summary>
        /// Appended straight to the output path with no '/' in between, so any separator has to be
        /// part of the output path itself.
        /// </summary>
        private const string OutputRemoteIpAddressString = "REMOTE IP ADDRESS";

        private readonly WpfStringParameter _localPort = new WpfStringParameter();
        private readonly WpfStringParameter _remoteIpAddress = new WpfStringParameter();
        private readonly WpfStringParameter _remotePort = new WpfStringParameter();
        private string _port;
        private string _output;
        /// <summary>
        /// The per-group flags from the parameters array; they only take effect together with
        /// _isEditable.
        /// </summary>
        private bool _localEditable = true;
        private bool _remoteEditable = true;
        /// <summary>
        /// Overrides both group flags when false; cleared through IsEditable, for example by
        /// DisableEditing on the form.
        /// </summary>
        private bool _isEditable = true;

        public LanPortSetupViewModel()
        {
            HelpId = "LanPortSetup";
        }

        public string Title { get; private set; }

        public WpfStringParameter LocalPort
        {
            get { return _localPort; }
        }

        public WpfStringParameter RemoteIpAddress
        {
            get { return _remoteIpAddress; }
        }

        public WpfStringParameter RemotePort
        {
            get { return _remotePort; }
        }

        public bool LocalEditable
        {
            // Example: local editable passed as true, then IsEditable set to false, gives false;
            // passed as false gives false whatever IsEditable is.
            get { return _isEditable && _localEditable; }
        }

        public bool RemoteEditable
        {
            get { return _isEditable && _remoteEditable; }
        }

        /// <summary>
        /// False when the form only shows the settings: Apply is hidden then.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                ApplyButtonVisibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                // LocalEditable and RemoteEditable are computed from _isEditable and have no
                // setters, so bound fields refresh only through these notifications.
                Notify("LocalEditable");
                Notify("RemoteEditable");
            }
        }

        /// <summary>
        /// parameters: { port name, local editable, remote editable, output path or null, display name }.
        /// </summary>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            // The casts throw if element 0 is not a string or element 1 or 2 is not a bool, and an
            // array shorter than five elements throws on indexing.
            _port = (string)parameters[0];
            _localEditable = (bool)parameters[1];
            _remoteEditable = (bool)parameters[2];
            // Uses 'as', so null or a non-string value leaves _output null and the remote address
            // is taken from the port instead.
            _output = parameters[3] as string;
            // With no display name, the title falls back to the port name, for example "Lan Port
            // 1".
            Title = parameters[4] != null ? (string)parameters[4] : _port;
        }

        protected override void InitializeParameters()
        {
            // Example: port "Lan Port 1" gives <SensorIOControlString>/<PortProviderString>/Lan
            // Port 1/, so the local port path ends in "/Lan Port 1/LocalPort".
            string portPrefix = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + _port + "/";
            ParameterSet.Add(_localPort.Initialize(portPrefix + LocalPortString));
            // With an output path, only the remote address comes from the output; the local and
            // remote ports still come from the port.
            if (_output != null)
            {
                ParameterSet.Add(_remoteIpAddress.Initialize(_output + OutputRemoteIpAddressString));
            }
            else
            {
                ParameterSet.Add(_remoteIpAddress.Initialize(portPrefix + RemoteIpAddressString));
            }
            ParameterSet.Add(_remotePort.Initialize(portPrefix + RemotePortString));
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
