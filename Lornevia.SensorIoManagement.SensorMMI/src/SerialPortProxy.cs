/*
 * Wraps one ComPortInfo record as a bindable view model for a single serial port, so a UI can show
 * its name, settings and status. The constructor keeps the raw port name, builds a localized label
 * and copies the parity into a WpfStringParameter. Update swaps in a fresh record and announces
 * the changed settings. Setting Protocol writes back into the record and forwards the whole record
 * to the sensor control until ReleaseServices clears that reference.
 */
using System;
using System.Globalization;
using System.Text;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    public class SerialPortProxy : IPortProxy, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly string _serialPort;                
        private string _translatedName;
        private ComPortInfo _comPortInfo;
        private ISensorControl2 _sensorControl;        
        /// <summary>
        /// Shown as "-" until the owner assigns a value; the same holds for _outputs.
        /// </summary>
        private string _sensors = "-";
        private readonly bool _verified = true;
        private readonly WpfStringParameter _parity = new WpfStringParameter();
        private string _outputs = "-";
        /// <summary>
        /// Exceptions are caught and logged at debug level, so construction does not throw; fields
        /// assigned before a failure keep their values and the rest keep their defaults.
        /// </summary>
        internal SerialPortProxy(IServiceProvider provider, ISensorControl2 sensorControl, ComPortInfo comPortInfo, bool verified)
        {
            try
            {
                _serialPort = comPortInfo.PortName;
                _translatedName = _serialPort;
                _verified = verified;
                // Without a language manager, or for a name without spaces, the translated name
                // stays the raw port name.
                var manager = ServiceLocator.LocateService<ILanguageManager>(provider);
                if (manager != null)
                {
                    // A name such as "A B 3" splits into {"A","B","3"}, giving the localized
                    // "SerialPort" string followed by " 3".
                    var words = _serialPort.Split(new char[] { ' ' });
                    if (words.Length > 1)
                    {
                        _translatedName = manager.GetString("SerialPort") + " " + words[words.Length - 1];
                    }
                }
                _comPortInfo = comPortInfo;
                _sensorControl = sensorControl;


                _parity.SetValueNn(_comPortInfo.Parity);

                this.IsLAN = false;


            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Exception creating SerialPortProxy " + ex.Message);
            }
        }
        #region INotifyPropertyChanged

        public delegate void ParameterChangeEventHandler(object sender, EventArgs args);
        public event ParameterChangeEventHandler ParameterChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void SerialPortProxyChanged(object sender,
            ParameterChangeEventArgs args)
        {
            EventArgs e = new EventArgs();
            ParameterChanged(this, e);
        }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; propName must match a property
        /// name for bindings to refresh.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
        #endregion

        #region ISerialPortProxy Members
        /// <summary>
        /// Afterwards the Protocol setter still changes the local record but no longer forwards it.
        /// </summary>
        internal void ReleaseServices()
        {
            _sensorControl = null;
        }

        /// <summary>
        /// Parity is pushed into the existing parameter object rather than announced with Notify,
        /// so bindings to that object stay attached.
        /// </summary>
        internal void Update(ComPortInfo port)
        {
            _comPortInfo = port;
           


            _parity.SetValueNn(_comPortInfo.Parity);

            Notify("Baudrate");
            Notify("Databits");
            Notify("Protocol");
        }

        public string PortName
        {
            get { return _serialPort; }
        }

        public string DisplayName
        {
            get { return _comPortInfo.DisplayName; }
        }

        // Check for non-default ports
        public string TranslatedName
        {
            // Returns the record's display name when it differs from its port name, otherwise the
            // localized name built in the constructor.
            get
            {
                if (_comPortInfo.PortName != _comPortInfo.DisplayName )
                {
                    return _comPortInfo.DisplayName;
                }
                return _translatedName;
            }
        }

        public string Resource
        {
            get { return _comPortInfo.ResourceName; }
        }

        public string Baudrate
        {
            // Invariant culture keeps the number free of locale-specific formatting.
            get { return _comPortInfo.BaudRate.ToString(CultureInfo.InvariantCulture); }
        }

        public string Databits
        {
            get { return _comPortInfo.DataBits.ToString(CultureInfo.InvariantCulture); }
        }

        public WpfStringParameter Parity
        {
            get { return _parity; }

        }

        public string Protocol
        {
            get
            {
                return _comPortInfo.Protocol;
            }
            set
            {
                // The record is changed in place and then sent whole to the sensor control; this
                // setter raises no change notification.
                _comPortInfo.Protocol = value;
                if (_sensorControl != null)
                {
                    _sensorControl.SetComPort(_comPortInfo);
                }
            }
        }

        public string Sensors
        {
            get { return _sensors; }
            set
            {
                _sensors = value;
                Notify("Sensors");
            }
        }

        public string Outputs
        {
            get { return _outputs; }
            set
            {
                _outputs = value;
                Notify("Outputs");
            }
        }

        /// <summary>
        /// Set to false by the constructor.
        /// </summary>
        public bool IsLAN
        {
            get; set;
        }

        public bool Verified
        {
            // Fixed at construction from the verified argument.
            get { return _verified; }
        }

        #endregion
    }
}
