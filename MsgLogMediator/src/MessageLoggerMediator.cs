/*
 * Forwards status messages from a status message logger service into a message output queue.
 * LoadConfiguration reads the scope and console flag, and these only take effect if it runs before
 * AcquireServices. AcquireServices looks up the logger and a debug sink from the provider, then
 * builds an output controller bound to a net.tcp address made from the scope. It then attaches a
 * subscriber that pushes each incoming message into that controller's queue. Start does nothing,
 * Stop disposes both sub-components, and Dispose calls Stop and then ReleaseServices.
 */
using MsgLog.Producer.Logger;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Collections;

namespace MsgLogMediator
{
    public class MessageLoggerMediator : IComponentRunControl, IComponentInfo, IDisposable
    {
        private bool _logToConsole;

        private StatusMessageSubsciber _messageSubscriber;
        private MessageOutputController _outputController;
        private IStatusMessageSink3 _msgSink;

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            // An empty scope is later replaced by the machine name in GetDiscoveryScope.
            _scope = stg.GetValue("Scope", string.Empty);
            _logToConsole = stg.GetValue("LogToConsole", false);
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            try
            {
                var statusMessageLogger = integrator.GetService(typeof(IStatusMessageLogger)) as IStatusMessageLogger;
                // The sink is fetched before the null check so LogDebugMessage can report the
                // failure; if the sink is also missing, the text is dropped.
                _msgSink = integrator.GetService(typeof(IStatusMessageSink3)) as IStatusMessageSink3;

                if (statusMessageLogger == null)
                {
                    LogDebugMessage("Unable to connect to Status Message Logger, no messages will be forwarded to the Message logger service");
                    // No sub-components are created on this path, so a later Stop has nothing to
                    // dispose.
                    return false;
                }

                AppUtil.Initialize(integrator);

                Uri discoveryScope = GetDiscoveryScope();
                InitializeSubComponents(statusMessageLogger, discoveryScope, _logToConsole);

                return true;
            }
            catch (Exception ex)
            {
                LogDebugMessage("Exception in MessageLoggerMediator.OnAcquireServices: " + ex.Message);
                return false;
            }
        }

        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            // The subscriber is disposed first, which unregisters it from the logger before the
            // controller behind its queue goes away.
            _messageSubscriber?.Dispose();
            _outputController?.Dispose();
            // Clearing the fields makes repeated Stop or Dispose calls skip objects already
            // disposed.
            _messageSubscriber = null;
            _outputController = null;

            return true;
        }

        public bool ReleaseServices()
        {
            _msgSink = null;
            return true;
        }

        public string Name { get; set; }
        public int Id { get; set; }
        public string Description { get; set; }
        public IEnumerable Children { get { return null; } }
        public object GetChildByName(string child){ return null; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // When disposing is false, nothing is released.
            if (disposing)
            {
                Stop();
                ReleaseServices();
            }
        }

        private void InitializeSubComponents(IStatusMessageLogger internalMessageLogger, Uri scope, bool logToConsole)
        {
            _outputController = new MessageOutputController();
            // The controller is initialized first so that its MessageQueue exists when the
            // subscriber is given it.
            _outputController.Initialize(scope);

            _messageSubscriber = new StatusMessageSubsciber(logToConsole)
            {
                MessageQueue = _outputController.MessageQueue
            };

            // Subscribing comes last, so no notification can arrive before the subscriber's queue
            // is set.
            _messageSubscriber.StartSubscription(internalMessageLogger);
        }

        private Uri GetDiscoveryScope()
        {
            if (string.IsNullOrEmpty(_scope))
            {
                // The machine name is written back to _scope, so later calls reuse it.
                _scope = System.Environment.MachineName;
            }

            return new Uri(string.Format("net.tcp://{0}", _scope));
        }

        public void LogDebugMessage(string msg)
        {
            _msgSink?.NotifyNewMessage(msg, "MessageLogMediator", 1, 0);
        }

        private string _scope = string.Empty;
    }
}
