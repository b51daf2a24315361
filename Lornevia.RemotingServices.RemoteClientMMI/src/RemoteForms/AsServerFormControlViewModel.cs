/*
 * Edits the server-side remoting endpoint: the local address and base port under the remote
 * command dispatcher, plus a list of local address choices refilled from a comma-separated
 * parameter. An Apply change to the address or port marks the form changed and sets the
 * reinitialize-communication parameter to 1, while other change types refresh the bound
 * properties. The port sits in an int proxy. Incoming port values are converted from their string
 * form and passed back through ServerLocalPort, which also raises the notification.
 */
using System;
using System.Collections.ObjectModel;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.RemotingServices.RemoteClientMMI.RemoteForms
{
    // ReSharper disable once InconsistentNaming
    public class AsServerFormControlViewModel : FormControlViewModel
    {
        private readonly ObservableCollection<string> _localIPAlternatives = new ObservableCollection<string>();
        private readonly StringParameterProxy _availableIPs = new StringParameterProxy();
        private readonly IntParameterProxy _serverBrowsePort = new IntParameterProxy();
        /// <summary>
        /// Set to 1 on any applied address or port change; no handler is attached to it.
        /// </summary>
        private readonly IntParameterProxy _serverReinitializeRemotingCommunication = new IntParameterProxy();
        private readonly StringParameterProxy _serverBrowseLocalIp = new StringParameterProxy();

        public AsServerFormControlViewModel(IFormService formService) : base(formService)
        {
            HelpId = "RemoteInstallation";
            Name = "AsServerFormControlViewModel";
        }

        public override void OnAcquireServices(object[] parameters)
        {
            InitializeParameters();
            base.OnAcquireServices(parameters);
        }

        protected void InitializeParameters()
        {
            AddParameter(_availableIPs, EKText.RemoteCommandDispatcherString + "/AvailableIPAddresses");
            AddParameter(_serverReinitializeRemotingCommunication, EKText.RemoteCommandDispatcherString + "/ReinitializeCommunication");
            AddParameter(_serverBrowsePort, EKText.RemoteCommandDispatcherString + "/RemotingBasePort");
            AddParameter(_serverBrowseLocalIp, EKText.RemoteCommandDispatcherString + "/RemotingLocalIP");
            _availableIPs.ValueChangeEvent += availableIPs_ValueChangeEvent;
            _serverBrowseLocalIp.ValueChangeEvent += serverBrowseLocalIP_ValueChangeEvent;
            _serverBrowsePort.ValueChangeEvent += serverBrowsePort_ValueChangeEvent;

        }

        void availableIPs_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            string[] ips = args.parameterValue.ToString().Split(',');
            _localIPAlternatives.Clear();
            foreach (string ip in ips)
                _localIPAlternatives.Add(ip);
        }

        void serverBrowsePort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                _serverReinitializeRemotingCommunication.SetValue(1);
                return;
            }
            
            // Convert.ToInt32 reads the value's string form and throws FormatException on
            // non-numeric text. Assigning ServerLocalPort then writes the number back to the proxy
            // and notifies the binding.
            ServerLocalPort = Convert.ToInt32(args.parameterValue.ToString());
        }

        void serverBrowseLocalIP_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                _serverReinitializeRemotingCommunication.SetValue(1);
                return;
            }

            // A non-Apply change only notifies, so the binding re-reads the address from the
            // proxy.
            OnPropertyChanged("ServerLocalIP");
        }

        public ObservableCollection<string> LocalIPAlternatives
        {
            get
            {
                return _localIPAlternatives;
            }
        }

        public string ServerLocalIP
        {
            get
            {
                return _serverBrowseLocalIp.GetValue();
            }
            set
            {
                _serverBrowseLocalIp.SetValue(value);
            }
        }

        public int ServerLocalPort
        {
            get
            {
                return _serverBrowsePort.GetValue();
            }
            set
            {
                // The proxy is written before the notification, so a bound control that reads
                // ServerLocalPort in response sees the new value.
                _serverBrowsePort.SetValue(value);
                OnPropertyChanged("ServerLocalPort");
            }
        }
    }
}
