using System;
using System.Windows.Threading;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Runs code on a dispatcher's thread without waiting for it.
    /// </summary>
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Queues the action on the dispatcher's thread.
        /// </summary>
        public static void InvokeAsynchronously(this Dispatcher dispatcher, Action action)
        {
            dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Runs the action at once when called on the dispatcher's thread, otherwise queues it
        /// there.
        /// </summary>
        public static void InvokeAsynchronouslyIfRequired(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
