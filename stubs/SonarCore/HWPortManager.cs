// Stand-in for the native sonar core's hardware port manager (a host): its serial and LAN ports are
// UDP sockets on the loopback address. Each port of its configuration node receives on LocalPort
// and sends to RemotePort on 127.0.0.1:
//   <HWPortManager>
//     <Port Name="Lan Port 1" LocalPort="56001" RemotePort="56002"/>
//   </HWPortManager>
//   Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.HWPortManager"
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lornevia.CommonAndInterfaces.Interop.Communication;
using Lornevia.CommonAndInterfaces.Interop.NotifyCommunication;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The configured ports by name; GetHWPortProperties gives a port as its communication process
    /// (null for an unknown name). The sockets close when the component stops.
    /// </summary>
    public class HWPortManager : CoreComponent, IHWPortManager, IComponentRunControl
    {
        private readonly Dictionary<string, LoopbackPort> ports = new Dictionary<string, LoopbackPort>();

        public override bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            base.LoadConfiguration(stg);
            var stg2 = stg as IHierarchicalParameterStg2;
            if (stg2 != null)
            {
                foreach (IHierarchicalParameterStg2 port in stg2.GetSubStoragesByName("Port"))
                {
                    string name = port.GetValue("Name", string.Empty);
                    ports[name] = new LoopbackPort(port.GetValue("LocalPort", 0), port.GetValue("RemotePort", 0));
                }
            }
            return true;
        }

        public void GetHWPortProperties(string port, out object commProcess, out object portProperty)
        {
            LoopbackPort loopbackPort;
            ports.TryGetValue(port, out loopbackPort);
            commProcess = loopbackPort;
            portProperty = null;
        }

        public new bool Stop()
        {
            foreach (LoopbackPort port in ports.Values)
            {
                port.Close();
            }
            return true;
        }
    }

    /// <summary>
    /// One port: what arrives on the local UDP port goes to the subscribers' ICommNotify, what is
    /// sent goes to the remote UDP port.
    /// </summary>
    public class LoopbackPort : ICommProcess, ICommProcess2, ICommDataSubscription
    {
        private readonly UdpClient client;
        private readonly IPEndPoint remote;
        private readonly List<ICommNotify> subscribers = new List<ICommNotify>();
        private readonly Thread receiver;

        public LoopbackPort(int localPort, int remotePort)
        {
            client = new UdpClient(new IPEndPoint(IPAddress.Loopback, localPort));
            remote = new IPEndPoint(IPAddress.Loopback, remotePort);
            receiver = new Thread(Receive) { IsBackground = true, Name = "LoopbackPort " + localPort };
            receiver.Start();
        }

        public void Subscribe(object subscriber)
        {
            var notify = subscriber as ICommNotify;
            if (notify != null)
            {
                lock (subscribers)
                {
                    subscribers.Add(notify);
                }
            }
        }

        public void UnSubscribe(object subscriber)
        {
            lock (subscribers)
            {
                subscribers.Remove(subscriber as ICommNotify);
            }
        }

        public void Send(ref byte pData, int nsize)
        {
            var data = new byte[nsize];
            unsafe
            {
                fixed (byte* source = &pData)
                {
                    System.Runtime.InteropServices.Marshal.Copy((IntPtr)source, data, 0, nsize);
                }
            }
            client.Send(data, nsize, remote);
        }

        public void SendEx(int nsize, byte[] pData)
        {
            client.Send(pData, nsize, remote);
        }

        public void SendEx(int nsize, byte[] pData, out int result)
        {
            client.Send(pData, nsize, remote);
            result = 0;
        }

        public void ChangeSettings(string settings)
        {
        }

        internal void Close()
        {
            client.Close();
        }

        private void Receive()
        {
            try
            {
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] data = client.Receive(ref from);
                    if (data.Length == 0)
                    {
                        continue;
                    }
                    ICommNotify[] current;
                    lock (subscribers)
                    {
                        current = subscribers.ToArray();
                    }
                    foreach (ICommNotify subscriber in current)
                    {
                        subscriber.DataReceived(ref data[0], data.Length);
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
