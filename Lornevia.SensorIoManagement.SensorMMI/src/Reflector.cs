/*
 * Forwards bytes received on one hardware port unchanged to another. Two string parameters,
 * InputPort and OutputPort, default to "None". A change to either is handled in ParameterChanging,
 * which looks up the port's comm process through IHWPortManager. For the input port it subscribes
 * this object for data; for the output port it keeps the process as send target. DataReceived then
 * sends each received block to the output, if one is set.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Interop.Communication;
using Lornevia.CommonAndInterfaces.Interop.NotifyCommunication;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    public class Reflector : ParameterProviderComponent, ICommNotify
    {
        private IHWPortManager portManager;
        private ICommProcess inCommProcess;
        private ICommProcess outCommProcess;

        private StringParameter inputPort = new StringParameter();
        private StringParameter outputPort = new StringParameter();

        public Reflector()
        {
            ComponentName = "Reflector";
            InitializeParameters();
        }

        protected override bool OnAcquireServices()
        {
            // The port manager must be acquired before port parameters take effect; changes made
            // while it is null leave the port unassigned.
            portManager = LocateService<IHWPortManager>();

            return true;
        }

        protected override bool OnStop()
        {
            return true;
        }

        protected override bool OnReleaseServices()
        {
            // remove parameters from service container
            CleanupParameters();

            portManager = null;
            outCommProcess = null;

            return true;
        }

        private void InitializeParameters()
        {
            // "None" is the value that means no port; for either parameter it leaves the port
            // unassigned.
            Add(inputPort.Initialize("InputPort", "Port for incomming data","None"));
            Add(outputPort.Initialize("OutputPort", "Port to retransmitt data", "None"));

            ParameterChanged += new ParameterChangedEventHandler(Reflector_ParameterChanged);
            ParameterChanging += new ParameterChangingEventHandler(Reflector_ParameterChanging);
        }

        private void Reflector_ParameterChanging(object sender, ParameterChangingEventArgs args)
        {
            if (args.Name == inputPort.Name)
            {
                // Unsubscribes from the previous input port and drops it before any new
                // subscription is made.
                if (inCommProcess != null)
                {
                    (inCommProcess as ICommDataSubscription)?.UnSubscribe(this);
                    inCommProcess = null;
                }
                // Subscribes only when the input comm process supports ICommDataSubscription;
                // otherwise the input stays unsubscribed and nothing is forwarded.
                if ((string)args.Value != "None" && portManager != null && inCommProcess == null)
                {
                    object commProcess = null;
                    object ui = null;
                    portManager.GetHWPortProperties((string)args.Value, out commProcess, out ui);
                    inCommProcess = commProcess as ICommProcess;
                    ui = null; // Just in case.
                    ICommDataSubscription subscriber = inCommProcess as ICommDataSubscription;
                    if (subscriber != null)
                    {
                        subscriber.Subscribe(this);
                    }
                }
            }
            else if (args.Name == outputPort.Name)
            {
                // Cleared first, so "None", a missing port manager or a comm process without
                // ICommProcess all leave no output and stop forwarding.
                outCommProcess = null;
                if ((string)args.Value != "None" && portManager != null)
                {
                    object commProcess;
                    object ui;
                    portManager.GetHWPortProperties((string)args.Value, out commProcess, out ui);
                    outCommProcess = commProcess as ICommProcess;
                }
            }
        }

        /// <summary>
        /// Data received on the input port is sent on as it came to the output port, if one is set.
        /// </summary>
        public void DataReceived(ref byte pData, int nLength)
        {
            // Reads the field once, so the null check and Send use the same object even if the
            // output port changes in between.
            ICommProcess output = outCommProcess;
            if (output != null)
            {
                output.Send(ref pData, nLength);
            }
        }

        private void Reflector_ParameterChanged(object sender, ParameterChangedEventArgs args)
        {
        }
    }
}
