/*
 * Edits the receiver's port, protocol and baud rate through four remote parameters under the
 * MruReceiver path. OnAcquireServices first builds the port list: the fixed "None" and "LAN"
 * entries, then the COM ports that the hardware port manager reports as available, minus ports
 * already taken by existing port objects. When no manager is reachable, a single "COM1" entry is
 * added instead. InitializeParameters then binds the proxies, attaches handlers and calls
 * CheckApplications, which subscribes the parameter set to the first logged-in application whose
 * name contains "beamformer". Handlers keep port and receive mode consistent. OnReleaseServices
 * detaches the same four handlers before the base release.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.SensorIoManagement.SensorMMI.Properties;

namespace Lornevia.SensorIoManagement.SensorMMI.Motion
{
    public class MotionSetupViewModel : FormControlViewModel
    {
        private string _currentApplication;

        /// <summary>
        /// This text is shown until CheckApplications finds a logged-in application.
        /// </summary>
        private string _connection = "Not connected";

        private readonly StringParameterProxy _dataProtocol = new StringParameterProxy();
        private readonly StringParameterProxy _mruPort = new StringParameterProxy();
        private readonly IntParameterProxy _mruSpeed = new IntParameterProxy();
        /// <summary>
        /// Receive mode 1 goes with the "LAN" port and 0 with every other local port choice.
        /// </summary>
        private readonly IntParameterProxy _mruReceiveMode = new IntParameterProxy();

        // Available hardware ports
        private readonly ObservableCollection<string> _portList = new ObservableCollection<string>();

        // Available protocols
        private readonly ObservableCollection<string> _protocolList = new ObservableCollection<string>();

        // Available baudrates
        private readonly ObservableCollection<int> _baudRateList = new ObservableCollection<int>();

        public MotionSetupViewModel(IFormService formService) : base(formService)
        {
            Name = "MotionSetupViewModel";

            // Discovered COM ports are appended later, so the order is None, LAN, then the COM
            // ports.
            _portList.Add("None");
            _portList.Add("LAN");

            _protocolList.Add("Ascii");
            _protocolList.Add("EM3000");
            _protocolList.Add("EM1000");

            // These rates apply only while BaudEnabled is true, which means the port name contains
            // "COM".
            _baudRateList.Add(9600);
            _baudRateList.Add(19200);
            _baudRateList.Add(38400);
            _baudRateList.Add(115200);
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // Since the list is formulated according to serial ports, lets take it here!
            var obj = ServiceProvider.GetService(typeof (ISensorIOControl)) as IObjectServiceProvider;
            // The port manager is reached in two steps: the ISensorIOControl service is cast to
            // IObjectServiceProvider, then it is queried by the IHWPortManager interface GUID. A
            // failure at either step leaves objectService null.
            object objectService = null;
            if (obj != null)
            {
                Guid portManagerGuid = typeof(IHWPortManager).GUID;
                obj.QueryService(ref portManagerGuid, out objectService);
            }

            var portManager = objectService as IParameterProvider;

            if (portManager != null)
            {
                // Available ports
                object result = portManager.GetParameter(SensorControlParam.AvailableComPortsString);

                // A null result adds no COM ports and does not trigger the COM1 fallback either,
                // because that fallback belongs only to the missing-manager branch.
                if (result != null)
                {
                    // Example: "COM1,COM2,COM3" becomes three entries. If one existing port object
                    // reports PortNo "COM2", the list ends as None, LAN, COM1, COM3.
                    var portList = ((string) result).Split(',').ToList();

                    // Get all existing ports
                    var enumerator = portManager as IObjectInfo;
                    if (enumerator != null)
                    {
                        object enumobj;
                        enumerator.EnumSubObjects(out enumobj);

                        // Iterate thru ports
                        var iterator = new ComEnumUnknown(enumobj);
                        if (iterator.IsOK())
                        {
                            foreach (object o in iterator)
                            {
                                var hwPort = o as IParameterProviderDN;
                                if (hwPort != null)
                                {
                                    object value = null;
                                    int result2 = 0;

                                    // The status comes back in result2. A negative status skips
                                    // this port object, so its port stays offered.
                                    hwPort.GetParameter_r(SensorControlParam.PortNoString, out value, out result2);

                                    // Verify that run through, (only one instance that exists, any other will be skipped)
                                    if (result2 >= 0)
                                    {
                                        if (portList.Contains((string)value))
                                        {
                                            // List.Remove drops only the first matching entry.
                                            portList.Remove((string)value);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    foreach (var port in portList)
                    {
                        _portList.Add(port);
                    }
                }
            }
            else
            {
                _portList.Add("COM1");
            }

            // This runs whether or not port discovery succeeded, so the parameters are bound in
            // every case.
            InitializeParameters();
        }

        public override void OnReleaseServices()
        {
            // These four removals mirror the subscriptions in InitializeParameters.
            _dataProtocol.ValueChangeEvent -= DataProtocolValueChangeEvent;
            _mruPort.ValueChangeEvent -= MruPortValueChangeEvent;
            _mruSpeed.ValueChangeEvent -= MruSpeedValueChangeEvent;
            _mruReceiveMode.ValueChangeEvent -= MruReceiveModeValueChangeEvent;

            base.OnReleaseServices();
        }

        protected void InitializeParameters()
        {
            String address = MruReceiver.MruReceiverString + "/";

            // Each proxy address is the receiver path plus its own parameter name.
            ParameterSet.Add(_dataProtocol.Initialize(address + MruReceiver.ProtocolString));
            ParameterSet.Add(_mruPort.Initialize(address + MruReceiver.COMPortString));
            ParameterSet.Add(_mruSpeed.Initialize(address + MruReceiver.COMSpeedString));
            ParameterSet.Add(_mruReceiveMode.Initialize(address + MruReceiver.ReceiveModeString));

            _dataProtocol.ValueChangeEvent += DataProtocolValueChangeEvent;
            _mruPort.ValueChangeEvent += MruPortValueChangeEvent;
            _mruSpeed.ValueChangeEvent += MruSpeedValueChangeEvent;
            _mruReceiveMode.ValueChangeEvent += MruReceiveModeValueChangeEvent;

            // CheckApplications runs after all four proxies are in the set, so its subscription
            // covers them.
            CheckApplications();
        }

        public override bool OnAcceptChanges()
        {
            // Pending parameter edits are committed before the base accept.
            ParameterSet.AcceptChanges();
            return base.OnAcceptChanges();
        }

        private void DataProtocolValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only local edits mark the form dirty. Remote updates just refresh the bound
            // property.
            if (args.IsLocalChange)
            {
                HasChanges = true;
            }

            OnPropertyChanged("MruProtocol");
        }

        private void MruPortValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                // A local choice of "LAN" switches receive mode to 1. Any other port, including
                // "None" or a COM port, switches it to 0.
                if ((string)args.parameterValue == "LAN")
                {
                    _mruReceiveMode.SetValue(1);
                }
                else
                {
                    _mruReceiveMode.SetValue(0);
                }

                HasChanges = true;
            }

            OnPropertyChanged("MruPort");
            // BaudEnabled depends on the port, so it is refreshed together with it.
            OnPropertyChanged("BaudEnabled");
        }

        private void MruSpeedValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
            {
                HasChanges = true;
            }

            OnPropertyChanged("MruSpeed");
        }

        private void MruReceiveModeValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Mode 1 forces the port to "LAN". With any other mode the port keeps its value, and
            // only when it already reads "LAN" is it written back and the view refreshed.
            if (_mruReceiveMode.GetValue() == 1)
            {
                _mruPort.SetValue("LAN");
                OnPropertyChanged("MruPort");
            }
            else
            {
                if (_mruPort.GetValue() == "LAN")
                {
                    _mruPort.SetValue("LAN");
                    OnPropertyChanged("MruPort");
                }
            }
        }

        /// <summary>
        /// The port value lives only in the proxy, and there is no local field.
        /// </summary>
        public string MruPort
        {
            get { return _mruPort.GetValue(); }
            set
            {
                _mruPort.SetValue(value);
                OnPropertyChanged("MruPort");
                // Baud availability changes with the port, so both notifications are raised.
                OnPropertyChanged("BaudEnabled");
            }
        }

        public ObservableCollection<string> AvailablePorts
        {
            get { return _portList; }
        }

        public ObservableCollection<string> AvailableProtocols
        {
            get { return _protocolList; }
        }

        public ObservableCollection<int> BaudRateList
        {
            get { return _baudRateList; }
        }

        public string MruProtocol
        {
            get { return _dataProtocol.GetValue(); }
            set
            {
                _dataProtocol.SetValue(value);
                OnPropertyChanged("MruProtocol");
            }
        }

        public int MruSpeed
        {
            get { return _mruSpeed.GetValue(); }
            set
            {
                _mruSpeed.SetValue(value); 
                OnPropertyChanged("MruSpeed");
            }
        }

        public string Connection
        {
            get { return _connection; }
            set { _connection = value;
                OnPropertyChanged("Connection");
            }
        }

        public bool BaudEnabled
        {
            get
            {
                // This returns false for a null or empty port. Otherwise it is a case-sensitive
                // "COM" substring test: "COM3" gives true, while "LAN" and "None" give false.
                if (string.IsNullOrEmpty(_mruPort.GetValue()))
                    return false;

                return _mruPort.GetValue().Contains("COM");
            }
        }

        internal void OnClickSetup(object sender, RoutedEventArgs e)
        {

        }

        private void CheckApplications()
        {
            // Without the remote application manager, nothing is subscribed and Connection stays
            // "Not connected".
            var remoteApplicationManager = ServiceProvider.GetService(typeof(IRemoteApplicationManager)) as IRemoteApplicationManager;

            if (remoteApplicationManager != null)
            {
                object obj;
                remoteApplicationManager.EnumApplicatons(out obj);

                var iterator = new ComEnumUnknown(obj);
                if (iterator.IsOK())
                {
                    foreach (object o in iterator)
                    {
                        var app = o as IRemoteApplication;
                        var info = o as IObjectInfo;

                        if (app != null && info != null)
                        {
                            // The name test is case-insensitive and excludes "Local", so
                            // "Beamformer A" matches.
                            if (info.Name != "Local" && info.Name.ToLower().Contains("beamformer"))
                            {
                                // Only a logged-in match counts. The loop stops at the first one,
                                // so later matches are ignored.
                                if (app.IsLoggedIn != 0)
                                {
                                    _currentApplication = info.Name;
                                    break;
                                }
                            }
                        }
                    }

                    // The parameter set is subscribed to the application only when one was found.
                    // Otherwise it stays unsubscribed.
                    if (!string.IsNullOrEmpty(_currentApplication))
                    {
                        ParameterSet.Subscribe(_currentApplication);
                        Connection = "Connected to " + _currentApplication;
                    }
                }
            }
        }
    }
}
