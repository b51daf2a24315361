/*
 * Maps one protocol choice onto two remote string parameters: a stabilisation parameter that holds
 * the ASCII or binary mode string, and a binary protocol parameter that holds the protocol name.
 * The MruProtocol setter writes both parameters. The change handlers rebuild the shown protocol
 * from whichever parameter arrives, and _binaryProtocol keeps the last binary name so that a
 * switch back to binary mode can restore it. No values flow and no handlers run until
 * OnAcquireServices has bound the three proxies and subscribed to them. The list of available
 * ports is also subscribed and split on commas.
 */
using System;
using System.Collections.ObjectModel;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.SensorIoManagement.SensorMMI.Properties;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.SensorIoManagement.SensorMMI.Motion
{
    public class MotionFormControlViewModel : FormControlViewModel
    {
        /// <summary>
        /// Holds the protocol shown in the view: Resources.ProtocolAscii or a binary protocol name.
        /// The change handlers write it directly, so remote updates never set HasChanges.
        /// </summary>
        private string _mruProtocol;
        /// <summary>
        /// Holds the last binary protocol name that was seen. While it is null, a stabilisation
        /// change to binary leaves _mruProtocol untouched.
        /// </summary>
        private string _binaryProtocol;

        /// <summary>
        /// These proxies stay unbound until OnAcquireServices initializes each one with its
        /// parameter address.
        /// </summary>
        private readonly StringParameterProxy _motionBinaryProtocolParameterProxy = new StringParameterProxy();
        private readonly StringParameterProxy _stabilisationParameterProxy = new StringParameterProxy();
        private readonly StringParameterProxy _availablePortsParameterProxy = new StringParameterProxy();

        public MotionFormControlViewModel(IFormService formService) : base(formService)
        {
            HelpId = "MruSetup";
            Name = "MotionFormControlViewModel";

            // The same resource strings are compared in the MruProtocol setter, so these entries
            // must stay identical to them.
            _protocolList.Add(Resources.ProtocolAscii);
            _protocolList.Add(Resources.ProtocolEM1000);
            _protocolList.Add(Resources.ProtocolEM3000);
        }

        public string MruProtocol
        {
            get { return _mruProtocol; }
            set
            {
                _mruProtocol = value;

                // Any value other than the ASCII resource text, including null, counts as binary.
                // For example, choosing the EM3000 entry writes MotionBinaryString to
                // stabilisation and the EM3000 text to the protocol parameter.
                if (_mruProtocol == Resources.ProtocolAscii)
                {
                    _stabilisationParameterProxy.SetValue(EKText.MotionAsciiString);
                }
                else
                {
                    _stabilisationParameterProxy.SetValue(EKText.MotionBinaryString);
                    _motionBinaryProtocolParameterProxy.SetValue(_mruProtocol);
                    _binaryProtocol = _mruProtocol;
                }

                OnPropertyChanged("MruProtocol");
                // Only a selection made through this setter marks the form dirty.
                HasChanges = true;
            }
        }

        private ObservableCollection<string> _protocolList = new ObservableCollection<string>();
        public ObservableCollection<string> ProtocolList
        {
            get
            {
                return _protocolList;
            }
            set
            {
                _protocolList = value;
                OnPropertyChanged("ProtocolList");
            }
        }

        public override void OnAcquireServices(object[] parameters)
        {
            string addressSource;

            // Parameter addresses are path segments joined with "/".
            addressSource = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + EKText.MotionBinaryString + "/" + SensorControlParam.ProtocolString;
            ParameterSet.Add(_motionBinaryProtocolParameterProxy.Initialize(addressSource));
            // The handler is attached after the proxy is added, so it observes values delivered
            // through the parameter set.
            _motionBinaryProtocolParameterProxy.ValueChangeEvent += MotionBinaryProtocolParameterProxyOnValueChangeEvent;

            addressSource = EKText.SensorDataSubscriptionManagerString + "/" + EKText.StabilisationString;
            ParameterSet.Add(_stabilisationParameterProxy.Initialize(addressSource));
            _stabilisationParameterProxy.ValueChangeEvent += StabilisationParameterProxyOnValueChangeEvent;

            ParameterSet.Add(_availablePortsParameterProxy.Initialize(EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + SensorControlParam.AvailablePortsString));
            _availablePortsParameterProxy.ValueChangeEvent += AvailablePortsParameterProxyOnValueChangeEvent;

            // Base to retrieve strings
            base.OnAcquireServices(parameters);
        }

        private void AvailablePortsParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The comma split keeps empty segments, so "COM1,,COM2" gives three entries.
            string value = args.parameterValue.ToString();

            var ports = value.Split(',');

            foreach (var port in ports)
            {
                
            }
        }

        /// <summary>
        /// For the binary mode the name is the last known value of the binary protocol parameter.
        /// </summary>
        private void StabilisationParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Any stabilisation value other than the two known mode strings leaves _mruProtocol
            // unchanged, but the view is still refreshed.
            if (args.parameterValue.ToString() == EKText.MotionAsciiString)
            {
                _mruProtocol = Resources.ProtocolAscii;
            }
            else if (args.parameterValue.ToString() == EKText.MotionBinaryString && _binaryProtocol != null)
            {
                _mruProtocol = _binaryProtocol;
            }

            OnPropertyChanged("MruProtocol");
        }

        private void MotionBinaryProtocolParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A remote protocol value overwrites the shown protocol whatever the current
            // stabilisation mode is. It also becomes the cached binary name.
            _mruProtocol = args.parameterValue.ToString();
            _binaryProtocol = _mruProtocol;
            OnPropertyChanged("MruProtocol");
        }

        private void DataProtocolOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
        }

        public override void OnReleaseServices()
        {
            base.OnReleaseServices();
        }

        public override bool OnAcceptChanges()
        {
            return base.OnAcceptChanges();
        }
    }
}
