using System;
using System.ServiceModel;

namespace Lornevia.WcfUtilities.Client
{
    /// <summary>
    /// Base of the client-side callback objects: logging. Callbacks run on WCF's threads, not on
    /// the caller's synchronization context.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public abstract class ServiceCallbackBase
    {
        protected void LogMessage(string message)
        {
            LogMessage(message, 0);
        }

        protected void LogMessage(string message, int messageLevel)
        {
            WcfUtilitiesModule.LogDebug(GetType().Name, message, messageLevel);
        }

        /// <summary>
        /// Runs a task later on the background work queue, in call order, so that the callback
        /// returns at once.
        /// </summary>
        public void ScheduleAsyncHandlingOfTask(Action task)
        {
            BackgroundWorkQueue.Instance.QueueItem(task);
        }

        /// <summary>
        /// Logs a callback at the verbose level.
        /// </summary>
        protected void LogMethodCallInfo(string message)
        {
            LogMessage(message, 10);
        }
    }
}
