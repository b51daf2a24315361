/*
 * Receives status message events from the logger, converts each new one to message info and pushes
 * it into the queue its owner assigns. When console logging is on, it also prints a time-stamped
 * line before pushing. Deletions and acknowledgments are received but ignored. MessageQueue must
 * be set before StartSubscription, because NotifyNewMessage pushes without checking it, and
 * Dispose unregisters from the logger.
 */
using MsgLog.Producer.Logger;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using System;

namespace MsgLogMediator
{
    internal class StatusMessageSubsciber : IStatusMessageEventSink, IDisposable
    {
        private readonly bool _logToConsole;
        private IStatusMessageLogger _internalMessageLogger;

        public StatusMessageSubsciber(bool logToConsole)
        {
            _logToConsole = logToConsole;
        }

        /// <summary>
        /// Only the owner sets this; it is readable only inside the class.
        /// </summary>
        public IMessageQueue MessageQueue { private get; set; }

        public void StartSubscription(IStatusMessageLogger internalMessageLogger)
        {
            _internalMessageLogger = internalMessageLogger;
            // A null logger leaves the subscriber unregistered, so no notifications arrive.
            _internalMessageLogger?.AddEventClient(this, AppUtil.MessageTypesToSubscribeOn, null);
        }

        public void NotifyNewMessage(IStatusMessage statusMessage)
        {
            if (_logToConsole)
            {
                Console.WriteLine(GetTimeStampedDebugInfo(statusMessage));
            }

            MessageQueue.Push(MessageUtil.ToMessageInfo(statusMessage));
        }

        public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
        {
        }

        public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unregistering happens before the queue is cleared.
            _internalMessageLogger?.RemoveEventClient(this);
            _internalMessageLogger = null;
            MessageQueue = null;
        }

        private static string GetTimeStampedDebugInfo(IStatusMessage statusMessage)
        {
            // For source Pump and text Started, this gives the local long time followed by
            // ":Pump->Started".
            return $"{DateTime.Now.ToLongTimeString()}:{statusMessage.Source}->{statusMessage.MessageText}";
        }
    }
}
