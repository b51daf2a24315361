// Stand-in for the native sonar core's sensor control (a host): the core owns the serial and LAN
// ports, the sensors that read them and the outputs. This stand-in keeps the ports and sensors that
// are created and set through ISensorControl2 and tells its subscribers when the ports change; it
// reads no port, so it has no sensor objects, no outputs and no port traffic to monitor.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// Ports and sensors by name. A sensor is kept as "name@type", the sensor's name and its type.
    /// </summary>
    public class SensorControl : CoreComponent, ISensorControl2
    {
        private readonly List<ComPortInfo> comPorts = new List<ComPortInfo>();
        private readonly List<LanPortInfo> lanPorts = new List<LanPortInfo>();
        private readonly List<SensorInfo> sensors = new List<SensorInfo>();
        private readonly List<IPortUpdateSubscriber> subscribers = new List<IPortUpdateSubscriber>();
        private int lastCookie;

        public ComPortInfoList EnumComPorts()
        {
            lock (comPorts)
            {
                return new ComPortInfoList { ValidPorts = comPorts.Count, Ports = comPorts.ToArray() };
            }
        }

        public void SetComPort(ComPortInfo updatedPort)
        {
            Set(comPorts, p => p.PortName == updatedPort.PortName, updatedPort);
            ComPortsUpdated();
        }

        public LanPortInfoList EnumLanPorts()
        {
            lock (lanPorts)
            {
                return new LanPortInfoList { ValidPorts = lanPorts.Count, Ports = lanPorts.ToArray() };
            }
        }

        public void SetLanPort(LanPortInfo updatedPort)
        {
            Set(lanPorts, p => p.PortName == updatedPort.PortName, updatedPort);
            LanPortsUpdated();
        }

        public SensorInfoList EnumSensors()
        {
            lock (sensors)
            {
                return new SensorInfoList { ValidSensors = sensors.Count, Sensors = sensors.ToArray() };
            }
        }

        public void SetSensor(SensorInfo updatedSensor)
        {
            Set(sensors, s => s.SensorName == updatedSensor.SensorName, updatedSensor);
        }

        /// <summary>
        /// The core's sensor objects count the telegrams of their port; this stand-in has none.
        /// </summary>
        public ISensorStatusHolder GetSensorObject(string sensorName)
        {
            return null;
        }

        public OutputInfoList EnumOutputs()
        {
            return new OutputInfoList();
        }

        public void SetOutput(OutputInfo updatedOutput)
        {
        }

        public void CreateComPort(string port)
        {
            Set(comPorts, p => p.PortName == port, new ComPortInfo { PortName = port, DisplayName = port });
            ComPortsUpdated();
        }

        public void DeleteComPort(string port)
        {
            lock (comPorts)
            {
                comPorts.RemoveAll(p => p.PortName == port);
            }
            ComPortsUpdated();
        }

        public void CreateLanPort(string port)
        {
            Set(lanPorts, p => p.PortName == port, new LanPortInfo { PortName = port, DisplayName = port });
            LanPortsUpdated();
        }

        public void DeleteLanPort(string port)
        {
            lock (lanPorts)
            {
                lanPorts.RemoveAll(p => p.PortName == port);
            }
            LanPortsUpdated();
        }

        public void SubscribeUpdates(IPortUpdateSubscriber subscriber)
        {
            Subscribe(subscribers, subscriber);
        }

        public void UnsubscribeUpdates(IPortUpdateSubscriber subscriber)
        {
            Unsubscribe(subscribers, subscriber);
        }

        /// <summary>
        /// The machine's IPv4 addresses, separated by commas.
        /// </summary>
        public string GetAvailableIpAddresses()
        {
            return string.Join(",", NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString()));
        }

        /// <summary>
        /// The machine's serial ports, separated by commas.
        /// </summary>
        public string GetAvailableComPorts()
        {
            return string.Join(",", SerialPort.GetPortNames());
        }

        /// <summary>
        /// A new monitor's cookie, from 1. No traffic reaches it: the stand-in reads no port.
        /// </summary>
        public int StartMonitoringPort(string portName, IPortUpdateSubscriber subscriber)
        {
            return System.Threading.Interlocked.Increment(ref lastCookie);
        }

        public void StopMonitoringPort(string portName, int cookie)
        {
        }

        public bool AddSensor(string sensorType, SensorInfo newSensor)
        {
            newSensor.SensorName = newSensor.SensorName + "@" + sensorType;
            newSensor.SensorType = sensorType;
            Set(sensors, s => s.SensorName == newSensor.SensorName, newSensor);
            return true;
        }

        public bool RemoveSensor(SensorInfo theSensor)
        {
            lock (sensors)
            {
                return sensors.RemoveAll(s => s.SensorName == theSensor.SensorName) > 0;
            }
        }

        /// <summary>
        /// Replaces the item that matches, or adds it.
        /// </summary>
        private static void Set<T>(List<T> items, Predicate<T> match, T item)
        {
            lock (items)
            {
                int index = items.FindIndex(match);
                if (index < 0)
                {
                    items.Add(item);
                }
                else
                {
                    items[index] = item;
                }
            }
        }

        private void ComPortsUpdated()
        {
            ComPortInfoList ports = EnumComPorts();
            foreach (IPortUpdateSubscriber subscriber in Clients(subscribers))
            {
                subscriber.ComPortsUpdated(ports);
            }
        }

        private void LanPortsUpdated()
        {
            LanPortInfoList ports = EnumLanPorts();
            foreach (IPortUpdateSubscriber subscriber in Clients(subscribers))
            {
                subscriber.LanPortsUpdated(ports);
            }
        }
    }
}
