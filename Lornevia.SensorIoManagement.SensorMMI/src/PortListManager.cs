using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// The serial and LAN ports of the sensor control, by their unique names ("Serial Port 1",
    /// "Lan Port 1") and their display names: the port's own display name when it has one,
    /// otherwise the unique name with "Serial Port"/"Lan Port" translated. PortListChanged is
    /// raised when the sensor control reports new port settings.
    /// </summary>
    public class PortListManager : IPortListManager, IPortUpdateSubscriber
    {
        private readonly ILanguageManager _languageManager;
        private readonly ISensorControl2 _sensorControl;
        private ComPortInfo[] _comPorts = new ComPortInfo[0];
        private LanPortInfo[] _lanPorts = new LanPortInfo[0];

        public PortListManager(IServiceProvider serviceProvider)
        {
            _languageManager = ServiceLocator.LocateService<ILanguageManager>(serviceProvider);
            _sensorControl = ServiceLocator.LocateService<ISensorControl2>(serviceProvider);
            if (_sensorControl != null)
            {
                _comPorts = Valid(_sensorControl.EnumComPorts());
                _lanPorts = Valid(_sensorControl.EnumLanPorts());
                _sensorControl.SubscribeUpdates(this);
            }
        }

        public event EventHandler PortListChanged;

        public string TranslatedPort { get; set; }

        /// <summary>
        /// The display names of all serial ports, then of all LAN ports.
        /// </summary>
        public List<string> GetAvailablePorts()
        {
            var ports = new List<string>();
            foreach (ComPortInfo port in _comPorts)
            {
                ports.Add(DisplayName(port.PortName, port.DisplayName));
            }
            foreach (LanPortInfo port in _lanPorts)
            {
                ports.Add(DisplayName(port.PortName, port.DisplayName));
            }
            return ports;
        }

        /// <summary>
        /// "Serial Port n" and "Lan Port n" with the port kind in the operator's language; other
        /// names as they are.
        /// </summary>
        public string TranslateIO(string s)
        {
            if (_languageManager == null || s == null)
            {
                return s;
            }
            string[] components = s.Split(' ');
            if (components.Length == 3 && components[1] == "Port")
            {
                if (components[0].StartsWith("Seria"))
                {
                    return _languageManager.GetString("SerialPort") + " " + components[2];
                }
                if (components[0].StartsWith("La") || components[0].StartsWith("LA"))
                {
                    return _languageManager.GetString("LANPort") + " " + components[2];
                }
            }
            return s;
        }

        /// <summary>
        /// The unique name of the port shown as translatedVal; unknown names as they are.
        /// </summary>
        public string UntranslateIO(string translatedVal)
        {
            foreach (ComPortInfo port in _comPorts)
            {
                if (DisplayName(port.PortName, port.DisplayName) == translatedVal || TranslateIO(port.PortName) == translatedVal)
                {
                    return port.PortName;
                }
            }
            foreach (LanPortInfo port in _lanPorts)
            {
                if (DisplayName(port.PortName, port.DisplayName) == translatedVal || TranslateIO(port.PortName) == translatedVal)
                {
                    return port.PortName;
                }
            }
            return translatedVal;
        }

        public string TranslateDisplayIO(string s)
        {
            foreach (ComPortInfo port in _comPorts)
            {
                if (port.PortName == s)
                {
                    return DisplayName(port.PortName, port.DisplayName);
                }
            }
            foreach (LanPortInfo port in _lanPorts)
            {
                if (port.PortName == s)
                {
                    return DisplayName(port.PortName, port.DisplayName);
                }
            }
            return s;
        }

        /// <summary>
        /// The LAN port shown as displayName (or with that unique name); an empty one when there is none.
        /// </summary>
        public LanPortInfo GetLanPort(string displayName)
        {
            string portName = UntranslateIO(displayName);
            foreach (LanPortInfo port in _lanPorts)
            {
                if (port.PortName == portName)
                {
                    return port;
                }
            }
            return new LanPortInfo();
        }

        /// <summary>
        /// The protocol of the port shown as displayName; null for an unknown port.
        /// </summary>
        public string GetProtocol(string displayName)
        {
            string portName = UntranslateIO(displayName);
            foreach (ComPortInfo port in _comPorts)
            {
                if (port.PortName == portName)
                {
                    return port.Protocol;
                }
            }
            foreach (LanPortInfo port in _lanPorts)
            {
                if (port.PortName == portName)
                {
                    return port.Protocol;
                }
            }
            return null;
        }

        public void LanPortsUpdated(LanPortInfoList info)
        {
            _lanPorts = Valid(info);
            OnPortListChanged();
        }

        public void ComPortsUpdated(ComPortInfoList info)
        {
            _comPorts = Valid(info);
            OnPortListChanged();
        }

        public void NewTxString(int cookie, byte[] txText)
        {
        }

        public void NewRxString(int cookie, byte[] rxText)
        {
        }

        private string DisplayName(string portName, string displayName)
        {
            return !string.IsNullOrEmpty(displayName) && displayName != portName ? displayName : TranslateIO(portName);
        }

        private void OnPortListChanged()
        {
            EventHandler handler = PortListChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static ComPortInfo[] Valid(ComPortInfoList list)
        {
            var ports = new ComPortInfo[list.Ports == null ? 0 : Math.Min(list.ValidPorts, list.Ports.Length)];
            Array.Copy(list.Ports ?? ports, ports, ports.Length);
            return ports;
        }

        private static LanPortInfo[] Valid(LanPortInfoList list)
        {
            var ports = new LanPortInfo[list.Ports == null ? 0 : Math.Min(list.ValidPorts, list.Ports.Length)];
            Array.Copy(list.Ports ?? ports, ports, ports.Length);
            return ports;
        }
    }
}
