using System;
using System.ServiceModel;
using Lornevia.WcfUtilities.ChannelProvider;

namespace Lornevia.WcfUtilities.Server
{
    /// <summary>
    /// Base of every service class. An instance lives for one client session: it is created on
    /// the client's first call, and OnServiceClosing runs once when the session's channel closes
    /// or faults.
    /// </summary>
    public abstract class ServiceBase : ServiceHelperBase
    {
        private bool _closing;

        protected ServiceBase()
        {
            OperationContext context = OperationContext.Current;
            if (context != null && context.Channel != null)
            {
                context.Channel.Closed += (sender, e) => ServiceClosing();
                context.Channel.Faulted += (sender, e) => ServiceClosing();
                // Mono closes the session's instance context, not its channel.
                context.InstanceContext.Closed += (sender, e) => ServiceClosing();
                context.InstanceContext.Faulted += (sender, e) => ServiceClosing();
            }
        }

        /// <summary>
        /// Runs an action; a failure is logged with the given message and not thrown on.
        /// </summary>
        public static void RunMethod(Action method, string errorMessage)
        {
            try
            {
                method();
            }
            catch (Exception e)
            {
                WcfUtilitiesModule.LogDebug("ServiceBase", errorMessage + e.Message, 0);
            }
        }

        /// <summary>
        /// Called once when the client's session ends: unsubscribe from the backends here.
        /// </summary>
        protected virtual void OnServiceClosing()
        {
        }

        /// <summary>
        /// The callback channel of the calling client.
        /// </summary>
        protected T GetWcfChannel<T>()
        {
            return CallbackChannelProvider.GetCallbackChannel<T>();
        }

        /// <summary>
        /// Runs the work item later on the background work queue, in call order.
        /// </summary>
        protected void QueueWorkItem(Action workItem)
        {
            BackgroundWorkQueue.Instance.QueueItem(workItem);
        }

        private void ServiceClosing()
        {
            lock (this)
            {
                if (_closing)
                {
                    return;
                }
                _closing = true;
            }
            RunMethod(OnServiceClosing, GetType().Name + ".OnServiceClosing failed: ");
        }
    }
}
