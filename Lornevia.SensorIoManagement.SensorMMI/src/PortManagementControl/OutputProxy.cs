namespace Lornevia.SensorIoManagement.SensorMMI.PortManagementControl
{
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.CommonAndInterfaces.Utility.Parameter;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using System;

    /// <summary>
    /// Represents an 'Output-object'.
    /// </summary>
    public class OutputProxy
    {
        /// <summary>
        /// Listeners receive a plain EventArgs with no detail, so they must read PortNo again to
        /// learn the new value.
        /// </summary>
        public delegate void ParameterChangeEventHandler(object sender, EventArgs args);
        public event ParameterChangeEventHandler ParameterChanged;

        /// <summary>
        /// The 'SensorControl' proxy.
        /// </summary>
        private ISensorControl2 _sensorControl;

        /// <summary>
        /// A class to handle 'ParameterProxy'.
        /// </summary>
        /// <remarks>
        /// Users should use this class to set and get parameters.
        /// </remarks>
        private ParameterProxySet _paramSet;

        /// <summary>
        /// The port to be used for this output.
        /// </summary>
        protected StringParameterProxy _portNo = new StringParameterProxy();
        
        /// <summary>
        /// Initializes a new instance of the SensorApplications.SensorMMI.PortManagementControl.OutputProxy class.
        /// </summary>
        /// <param name="sensorControl">A SensorControl proxy for 'operator control'.</param>
        /// <param name="name">The name of the output to control.</param>
        /// <param name="port">The output port to set.</param>
        /// <remarks>
        /// This constructor is called by the 'PortManagementViewModel'.
        /// Note that the SensorControl-proxy is required when responding to 'parameter set requests'.
        /// </remarks>
        internal OutputProxy(ISensorControl2 sensorControl, string name, string port)
        {
            // The port is stored through the proxy before any subscription exists, so the value is
            // only local until Subscribe binds _portNo to a path.
            this.Output = name;
            _portNo.SetValue(port);
            _sensorControl = sensorControl;
        }

        /// <summary>
        /// Initializes a new instance of the SensorMMI.PortManagementControl.OutputProxy class.
        /// </summary>
        /// <param name="name">The name of the output.</param>
        internal OutputProxy(string name)
        {
            // This constructor sets no sensor control and no port proxy value, so a PortNo write
            // on such an instance falls into the AcceptChanges branch and is never sent.
            this.Output = name;
        }

        /// <summary>
        /// Subscribe to changes to the parameters needed for control.
        /// </summary>
        /// <param name="srv">The service to use with subscribing.</param>
        /// <param name="path">The path storing the current value.</param>
        /// <param name="dataSource">A value indicating wether to use data source or not. Null to avoid subscribing DS.</param>
        internal void Subscribe(object srv, string path, string dataSource)
        {
            // Each call builds a new ParameterProxySet, so calling Subscribe twice leaves the
            // earlier set and its handler in place.
            _paramSet = new ParameterProxySet(srv);
            _paramSet.Add(_portNo.Initialize(path));
            _paramSet.ParameterChanged += new Lornevia.CommonAndInterfaces.ManagedInterfaces.ParameterChangeEventHandler(this.SensorProxyChanged);

            // With a null data source the set is built and the handler is attached, but no
            // subscription is made, so no change callbacks are expected.
            if (dataSource != null)
            {
                _paramSet.Subscribe(dataSource);
            }
        }
        
        internal virtual void ReleaseServices()
        {
            //Wrap up the SensorControl reference:
            _sensorControl = null;

            //Wrap up all parameter and service references:
            if (_paramSet != null)
            {
                // The handler must be detached before Terminate so that a late callback cannot
                // reach SensorProxyChanged after _paramSet is set to null.
                _paramSet.ParameterChanged -= new Lornevia.CommonAndInterfaces.ManagedInterfaces.ParameterChangeEventHandler(this.SensorProxyChanged);
                _paramSet.Terminate();
                _paramSet = null;
                // After release, _portNo is null, so any later PortNo read or write throws
                // NullReferenceException.
                _portNo = null;
            }
        }
        
        /// <summary>
        /// The name of the output.
        /// </summary>
        internal string Output { get; private set; }

        /// <summary>
        /// The port used by the output.
        /// </summary>
        internal virtual string PortNo
        {
            get
            {
                return _portNo.GetValue();
            }
            set
            {
                // The value is staged locally first, and the controller request below reads it
                // back from the proxy rather than from the setter argument.
                _portNo.SetValue(value);
                if (_sensorControl != null)
                {
                    OutputInfo info = new OutputInfo();
                    info.OutputName = this.Output;
                    info.PortName = _portNo.GetValue();

                    // The change is only requested here and is not accepted locally, so the proxy
                    // keeps it pending until the service reports back.
                    _sensorControl.SetOutput(info);

                    OutputProxyChanged();
                }
                else
                {
                    // With no controller there is nowhere to send the change, so it is committed
                    // locally at once.
                    _portNo.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Flag indicating wether LAN-option is present or not, and hence wether LAN is available for use or not.
        /// </summary>
        internal bool UseWithLAN { get; set; }

        /// <summary>
        /// Handler for the 'OutputProxyChanged'-event.
        /// </summary>
        protected void OutputProxyChanged()
        {
            EventArgs args = new EventArgs();
            // This raises the event without a null check, so it throws if nothing has subscribed
            // to ParameterChanged.
            ParameterChanged(this, args);
        }
        
        /// <summary>
        /// Callback function that handles all events from current services.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">Arguments describing the event.</param>
        private void SensorProxyChanged(object sender, Lornevia.CommonAndInterfaces.ManagedInterfaces.ParameterChangeEventArgs args)
        {
            // Notifications are passed on only while the parameter set is valid, so the view is
            // not refreshed with an incomplete state.
            if (_paramSet.IsValid())
            {
                EventArgs eventArgs = new EventArgs();
                ParameterChanged(this, eventArgs);
            }
        }
    }
}
