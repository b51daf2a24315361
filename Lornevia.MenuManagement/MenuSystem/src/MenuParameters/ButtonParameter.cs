/*
 * Builds one display parameter from a menu XML node and keeps it subscribed to a parameter server.
 * The constructor first picks the display parameter class from the node's "type" attribute. It
 * then reads "location" and subscribes the parameter through a ParameterProxySet under the "Local"
 * prefix; for "Auto" it also registers with the data source manager. When the active source
 * changes later, the set is unsubscribed and resubscribed under the new server application prefix.
 */
using System;
using System.Xml;

using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class ButtonParameter : IButtonParameter, IDataSourceObserver
    {
        #region Variables
        private bool _useRemote = false;
        private string _serverApplicationPrefix = "Local";
        private ParameterProxySet _paramSet;
        protected IDisplayButtonParameter DisplayParameter;

        #endregion
        #region Constructor
        public ButtonParameter(XmlNode parameterNode, IServiceLocator locator)
        {
            CreateParameter(parameterNode, locator);
            Initialize(parameterNode, locator);
        }
        #endregion

        protected void CreateParameter(XmlNode parameterNode, IServiceLocator locator)
        {
            // The recognised types are "string", "long", "int", "bool" and "double". Any other
            // value leaves DisplayParameter null, so the later DisplayParameter.Initialize call
            // throws inside the try in InitializeParameters, which only logs the message.
            string type = parameterNode.Attributes["type"].InnerText;
            if (type == "string")
            {
                DisplayParameter = new StringDisplayButtonParameter(this, new StringParameterProxy(), parameterNode, locator);
            }
            else if (type == "long")
            {
                DisplayParameter = new LongLongDisplayButtonParameter(this, new LongLongParameterProxy(), parameterNode, locator);
            }
            else if (type == "int")
            {
                DisplayParameter = new IntDisplayButtonParameter(this, new IntParameterProxy(), parameterNode, locator);
            }
            else if (type == "bool")
            {
                // A bool parameter is carried by an int proxy, so the server handles it as an
                // integer value.
                DisplayParameter = new BoolDisplayButtonParameter(this, new IntParameterProxy(), parameterNode, locator);
            }
            else if (type == "double")
            {
                DisplayParameter = new DoubleDisplayButtonParameter(this, new DoubleParameterProxy(), parameterNode, locator);
            }
        }

        protected void Initialize(XmlNode parameterNode, IServiceLocator locator)
        {
            // Only "Auto" turns on following of the active remote source; "Local" and every other
            // value keep the parameter on the local source.
            switch (parameterNode.Attributes["location"].InnerText)
            {
                case "Auto":
                    _useRemote = true;
                    break;

                case "Local":
                    _useRemote = false;
                    break;

                default:
                    _useRemote = false;
                    break;
            }

            // Subscription happens before observer registration, so the parameter is first bound
            // to the "Local" prefix whatever the location setting is.
            InitializeParameters(locator.LocateService(typeof(IParameterServer)) as IParameterServer);

            if (_useRemote)
            {
                var manager = locator.LocateService(typeof(IDataSourceManager)) as IDataSourceManager;
                if (manager != null)
                {
                    manager.AddDataSourceObserver(this);
                }
            }
        }

        #region IButtonParameter Members
        private void InitializeParameters(IParameterServer parameterServer)
        {
            try
            {
                // The display parameter is initialized before its Parameter is added to the set.
                // Its prefix is assigned before Subscribe, so the parameter and the subscription
                // name the same source.
                _paramSet = new ParameterProxySet(parameterServer);

                DisplayParameter.Initialize();
                _paramSet.Add(DisplayParameter.Parameter);

                DisplayParameter.ServerPrefix = _serverApplicationPrefix;
                _paramSet.Subscribe(_serverApplicationPrefix);
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Failed in MenuCtrl.InitializeParameters: " + e.Message);
            }
        }

        public IDisplayButtonParameter Parameter
        {
            get
            {
                return DisplayParameter;
            }
        }
        #endregion
        #region IDataSourceObserver Members

        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            // When remote following is off, the prefix is forced back to "Local", so a source
            // change notification does not move this parameter to another server.
            _serverApplicationPrefix = _useRemote ? bstrServerApplication : "Local";

            if (DisplayParameter != null)
            {
                _paramSet.Unsubscribe();
                DisplayParameter.ServerPrefix = _serverApplicationPrefix;
                _paramSet.Subscribe(_serverApplicationPrefix);
            }
        }

        #endregion
    }
}
