/*
 * Edits the client-side remoting connection: the remote address, remote port, local address and
 * communication mode, each mirrored to a parameter proxy under the application browser. The list
 * of local address choices is refilled from a comma-separated parameter. An Apply change on any of
 * the four connection parameters marks the form changed and sets the reinitialize-communication
 * parameter to 1, while other change types refresh the view. An incoming remote address resets
 * that flag to 0 and clears HasChanges. The remote address is held both as a dotted string in its
 * proxy and as four integer parts, and each part setter rebuilds the string through GetAddress.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.RemotingServices.RemoteClientMMI.RemoteForms
{
    // ReSharper disable once InconsistentNaming
    public class AsClientFormControlViewModel : FormControlViewModel
    {
        /// <summary>
        /// Starts Hidden, while the two fields below start at Visibility.Visible, the enum's
        /// default value; only the public setters change any of the three.
        /// </summary>
        private Visibility _commModeVisibility = Visibility.Hidden;
        private Visibility _localPortVisibility;
        private Visibility _remoteVisibility;
        /// <summary>
        /// The four parts of the remote address in order; Ip1 to Ip4 use indexes 0 to 3, and
        /// GetAddress joins them.
        /// </summary>
        private readonly int[] _ip = new int[4];
        /// <summary>
        /// Port kept as an int, apart from the string parameter that stores it.
        /// </summary>
        private int _clientRemotePort;
        private readonly ObservableCollection<string> _localIPAlternatives = new ObservableCollection<string>();
        private readonly StringParameterProxy _availableIPs = new StringParameterProxy();
        private readonly StringParameterProxy _clientBrowseLocalIp = new StringParameterProxy();
        private readonly StringParameterProxy _clientBrowseRemotePort = new StringParameterProxy();
        private readonly StringParameterProxy _clientBrowseRemoteIp = new StringParameterProxy();
        private readonly IntParameterProxy _clientBrowseCommunicationMode = new IntParameterProxy();
        /// <summary>
        /// Written as 1 when any connection parameter is applied and as 0 after a remote address is
        /// loaded; no change handler is attached to it.
        /// </summary>
        private readonly IntParameterProxy _clientReinitializeRemotingCommunication = new IntParameterProxy();

        public AsClientFormControlViewModel(IFormService formService) : base(formService)
        {
            HelpId = "RemoteInstallation";
            Name = "AsClientFormControlViewModel";
        }

        public override void OnAcquireServices(object[] parameters)
        {
            InitializeParameters();
            base.OnAcquireServices(parameters);
        }

        protected void InitializeParameters()
        {
            AddParameter(_availableIPs, EKText.RemoteCommandDispatcherString + "/AvailableIPAddresses");
            AddParameter(_clientBrowseRemotePort, "RemoteApplicationManager/ApplicationBrowser/RemotePort");
            AddParameter(_clientBrowseRemoteIp, "RemoteApplicationManager/ApplicationBrowser/RemoteIP");
            AddParameter(_clientBrowseLocalIp, "RemoteApplicationManager/ApplicationBrowser/LocalIP");
            AddParameter(_clientBrowseCommunicationMode, "RemoteApplicationManager/ApplicationBrowser/CommMode");
            AddParameter(_clientReinitializeRemotingCommunication, "RemoteApplicationManager/ApplicationBrowser/ReinitializeCommunication");
            _availableIPs.ValueChangeEvent += availableIPs_ValueChangeEvent;
            _clientBrowseLocalIp.ValueChangeEvent += clientBrowseLocalIP_ValueChangeEvent;
            _clientBrowseRemoteIp.ValueChangeEvent += clientBrowseRemoteIP_ValueChangeEvent;
            _clientBrowseRemotePort.ValueChangeEvent += clientBrowseRemotePort_ValueChangeEvent;
            _clientBrowseCommunicationMode.ValueChangeEvent += clientBrowseCommunicationMode_ValueChangeEvent;
        }

        void availableIPs_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            string[] ips = args.parameterValue.ToString().Split(',');
            _localIPAlternatives.Clear();
            foreach (string ip in ips)
                _localIPAlternatives.Add(ip);
        }

        void clientBrowseLocalIP_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Apply on the local address marks the form changed and requests reinitialization; any
            // other change only notifies the binding, which re-reads the proxy.
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                _clientReinitializeRemotingCommunication.SetValue(1);
                return;
            }
            
            OnPropertyChanged("ClientLocalIP");
        }

        void clientBrowseRemotePort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                _clientReinitializeRemotingCommunication.SetValue(1);
                return;
            }
            
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text. The ClientRemotePort setter then writes the number back to the string proxy
            // and raises the notification.
            ClientRemotePort = Convert.ToInt32(args.parameterValue.ToString());
        }

        void clientBrowseCommunicationMode_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                _clientReinitializeRemotingCommunication.SetValue(1);
                return;
            }

            OnPropertyChanged("CommunicationMode");
        }

        void clientBrowseRemoteIP_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                _clientReinitializeRemotingCommunication.SetValue(1);
                return;
            }
            
            string[] ip = args.parameterValue.ToString().Split('.');
            Ip1 = int.Parse(ip[0]);
            Ip2 = int.Parse(ip[1]);
            Ip3 = int.Parse(ip[2]);
            Ip4 = int.Parse(ip[3]);
            // Once all four parts are stored, the reinitialize flag goes back to 0 and the form
            // counts as unchanged after loading an address from the parameter side.
            _clientReinitializeRemotingCommunication.SetValue(0);
            HasChanges = false;
        }

        private string GetAddress()
        {
            string result = "";
            bool first = true;
            foreach (int ipPart in _ip)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    result += ".";
                }
                result += ipPart.ToString(CultureInfo.InvariantCulture);
            }

            return result;
        }

        public ObservableCollection<string> LocalIPAlternatives
        {
            get
            {
                return _localIPAlternatives;
            }
        }

        public string ClientRemoteIP
        {
            get
            {
                return _clientBrowseRemoteIp.GetValue();
            }
            set
            {
                _clientBrowseRemoteIp.SetValue(value);
            }
        }

        public int ClientRemotePort
        {
            get
            {
                return _clientRemotePort;
            }
            set
            {
                // The cached int is updated first, and then the proxy gets its invariant-culture
                // string, so 8080 becomes "8080".
                _clientRemotePort = value;
                if(_clientBrowseRemotePort != null)
                    _clientBrowseRemotePort.SetValue(_clientRemotePort.ToString(CultureInfo.InvariantCulture));
                OnPropertyChanged("ClientRemotePort");
            }
        }

        public string Title { get; set; }

        public string ClientLocalIP
        {
            get
            {
                return _clientBrowseLocalIp.GetValue();
            }
            set
            {
                _clientBrowseLocalIp.SetValue(value);
            }
        }

        public Visibility LocalPortVisibility
        {
            get
            {
                return _localPortVisibility;
            }
            set
            {
                _localPortVisibility = value;
                OnPropertyChanged("LocalPortVisibility");
            }
        }

        public Visibility CommModeVisibility
        {
            get
            {
                return _commModeVisibility;
            }
            set
            {
                _commModeVisibility = value;
                OnPropertyChanged("CommModeVisibility");
            }
        }

        public Visibility RemoteVisibility
        {
            get
            {
                return _remoteVisibility;
            }
            set
            {
                _remoteVisibility = value;
                OnPropertyChanged("RemoteVisibility");
            }
        }

        public int CommunicationMode
        {
            get
            {
                return _clientBrowseCommunicationMode.GetValue();
            }
            set
            {
                // Unlike the string-backed properties, this setter raises PropertyChanged itself,
                // and the mode handler raises it again on a non-Apply change.
                _clientBrowseCommunicationMode.SetValue(value);
                OnPropertyChanged("CommunicationMode");
            }
        }

        public int Ip1
        {
            get
            {
                return _ip[0];
            }
            set
            {
                // Changing one part rewrites the whole address string in the proxy from all four
                // stored parts.
                _ip[0] = value;
                _clientBrowseRemoteIp.SetValue(GetAddress());
                OnPropertyChanged("Ip1");
            }
        }

        public int Ip2
        {
            get
            {
                return _ip[1];
            }
            set
            {
                _ip[1] = value;
                _clientBrowseRemoteIp.SetValue(GetAddress());
                OnPropertyChanged("Ip2");
            }
        }

        public int Ip3
        {
            get
            {
                return _ip[2];
            }
            set
            {
                _ip[2] = value;
                _clientBrowseRemoteIp.SetValue(GetAddress());
                OnPropertyChanged("Ip3");
            }
        }

        public int Ip4
        {
            get
            {
                return _ip[3];
            }
            set
            {
                _ip[3] = value;
                _clientBrowseRemoteIp.SetValue(GetAddress());
                OnPropertyChanged("Ip4");
            }
        }
    }
}
