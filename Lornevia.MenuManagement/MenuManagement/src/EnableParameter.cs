/*
 * Tracks one named parameter and tells subscribed parameter users whether it is enabled. The state
 * is disabled while the parameter's value, as text, equals an entry of the node's
 * semicolon-separated disabled list. The constructor reads name, disabled list and location from
 * the XML node. Given a service locator, it subscribes the parameter through a ParameterProxySet
 * under a server application prefix that starts as "Local". With location "Auto" it also registers
 * as data source observer, so NotifyActiveSourceChanged can resubscribe under the new prefix.
 * Value changes raise the event only when the enabled state actually flips, and Advice pushes the
 * current state to subscribers at once.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement {
    public class EnableParameter : IDataSourceObserver, IEnableParameter {
        /// <summary>
        /// Added to the caller's index, so enableIndex 2 is reported as 102 in the event arguments.
        /// </summary>
        public const int IndexStartOffset = 100;

        private readonly ParameterProxy _parameter = new ParameterProxy();
        /// <summary>
        /// Stays empty when the node has no disabled attribute. A trailing ';' adds an empty entry.
        /// </summary>
        private readonly ArrayList _disableList = new ArrayList();
        private ParameterProxySet _paramSet;
        private delegate void ParameterChanged(object sender, ButtonParameterEventArgs e);
        private event ParameterChanged OnParameterChanged;
        private readonly bool _useRemote;
        private readonly string _parameterName;
        private string _serverApplicationPrefix = "Local";
        private bool _enabled = true;
        private const bool Locked = false;
        private readonly int _enableIndex;

        public EnableParameter(XmlNode parameterNode, IServiceLocator locator, int enableIndex) {
            _enableIndex = enableIndex + IndexStartOffset;

            // Get name
            XmlAttribute nameAttr = parameterNode.Attributes[NodeEnableParameter.NameAttribute];
            if (nameAttr != null)
                _parameterName = nameAttr.InnerText;

            // Get disablelist
            XmlAttribute disabledAttr = parameterNode.Attributes[NodeEnableParameter.DisabledAttribute];
            if (disabledAttr != null)
                _disableList.AddRange(disabledAttr.InnerText.Split(';'));

            // Get location
            switch (parameterNode.Attributes[NodeParameter.LocationAttribute].InnerText) {
                case MenuXmlText.LocationAutomatic:
                    _useRemote = true;
                    break;
                case MenuXmlText.LocationLocal:
                    _useRemote = false;
                    break;
                default: // Local
                    _useRemote = false;
                    break;
            }

            // Asserts and set up
            if (locator == null)
                return;

            IParameterServer parameterServer = locator.LocateService(typeof(IParameterServer)) as IParameterServer;
            InitializeParameters(parameterServer);

            if (_useRemote) {
                // If no data source manager is found, a remote parameter keeps its initial "Local"
                // subscription.
                IDataSourceManager remoteManager = locator.LocateService(typeof(IDataSourceManager)) as IDataSourceManager;
                if (null != remoteManager)
                    remoteManager.AddDataSourceObserver(this);
            }
        }
        /// <summary>
        /// Failures are logged at debug level and swallowed. _paramSet may then remain null, or be
        /// set without a subscription.
        /// </summary>
        private void InitializeParameters(IParameterServer parameterServer) {
            try {
                _paramSet = new ParameterProxySet(parameterServer);

                _paramSet.Add(_parameter.Initialize(_parameterName));

                // The handler is attached before Subscribe, so value events that follow the
                // subscription reach it.
                _parameter.ValueChangeEvent += ParameterValueChangeEvent;
                _paramSet.Subscribe(_serverApplicationPrefix);
            }
            catch (Exception ex) {
                MsgLog.LogDebugMessage("Failed in EnableParameter.InitializeParameters: " + ex.Message);
            }
        }

        private void NotifyChanges() {
            if (OnParameterChanged != null)
                OnParameterChanged(this, new ButtonParameterEventArgs(true, _enabled, false, false, InputStatus.Released, null, null, _enableIndex, PlusMinusState.PlusMinus, Locked, false, false, ""));
        }

        public void Advice(IParameterUser parameterUser) {
            // Each call adds another handler, so advising the same user twice makes it receive
            // every notification twice. The NotifyChanges call that follows reaches all
            // subscribers, not just the new one.
            OnParameterChanged += parameterUser.OnParameterChanged;

            // We have to do this to update the name
            NotifyChanges();
        }

        private void ParameterValueChangeEvent(object sender, ValueChangeEventArgs args) {
            // A null value is ignored and the last enabled state is kept.
            if (args.parameterValue == null)
                return;
            // With disabled="0;2", a value of 2 gives "2", which matches, so the result is false.
            // An empty list leaves every value enabled.
            bool enabled = _disableList.Cast<string>().All(disableValue => args.parameterValue.ToString() != disableValue);

            if (enabled != _enabled) {
                _enabled = enabled;
                NotifyChanges();
            }
        }

        public void NotifyActiveSourceChanged(string bstrServerApplication) {
            // For a local parameter the prefix stays "Local" and the existing subscription is
            // kept.
            _serverApplicationPrefix = _useRemote ? bstrServerApplication : "Local";
            if (!_useRemote)
                return;
            _paramSet.Unsubscribe();
            _paramSet.Subscribe(_serverApplicationPrefix);
        }
    }
}
