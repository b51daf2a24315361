/*
 * Provides the producer's logging entry points. Initialize records the application name, creates a
 * fresh instance id, and gets an output controller from ClassFactory, initializing it with the
 * discovery scope. Each Log*Message call builds a MessageInfo stamped with a new unique id, the
 * local time and the next sequence number, then pushes it onto the controller's queue, which
 * delivers it later. Initialize must run before any log call or MessagesInQueue, because both
 * dereference the controller.
 */
using System;
using Zalrozo.MsgLog.Api.Common;
using Zalrozo.MsgLog.Api.Contracts;
using MsgLog.Producer.Internal;

namespace MsgLog.Producer.Logger
{
    public class MessageLoggerServiceProxy : IMessageLogger, IDisposable
    {
        #region fields

        private IMessageOutputController _outputController;
        private string _applicationName;
        private Guid _instanceId;

        #endregion

        #region methods
        public void Initialize(string applicationName, Uri serviceDiscoveryScope)
        {
            _applicationName = applicationName;
            // One id per Initialize call; every message from this running instance carries it, so
            // instances of the same application can be told apart.
            _instanceId = Guid.NewGuid();
            InitializeOutputController(serviceDiscoveryScope);
        }

        public void LogDebugMessage(string source, string message)
        {
            // Debug messages have no message identifier, so an empty string is sent.
            LogMessage(ToMessageInfo(source, message, MessageType.Debug, string.Empty));
        }

        public void LogWarningMessage(string source, string message, string messageIdentifier)
        {
            LogMessage(ToMessageInfo(source, message, MessageType.Warning, messageIdentifier));
        }

        public void LogErrorMessage(string source, string message, string messageIdentifier)
        {
            LogMessage(ToMessageInfo(source, message,MessageType.Error , messageIdentifier));
        }

        public int MessagesInQueue
        {
            // Counts messages pushed but not yet accepted by the service; they leave the queue
            // only after a successful send.
            get { return _outputController.MessageQueue.MessagesInQueue; }
        }

        #region IDisposable 
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (_outputController != null))
            {
                _outputController.Dispose();
                // Setting the field to null makes a second Dispose do nothing.
                _outputController = null;
            }
        }
        #endregion

        private void LogMessage(MessageInfo message)
        {
            // Only enqueues; the queue's MessageAdded event makes the controller trigger its
            // worker to send the message.
            _outputController.MessageQueue.Push(message);
        }

        private void InitializeOutputController(Uri scope)
        {
            _outputController = ClassFactory.Get<IMessageOutputController>();
            _outputController.Initialize(scope);
        }

        /// <summary>
        /// Time is local DateTime.Now, not UTC; SequenceNo comes from IdGenerator, and UniqueId is
        /// new for every message.
        /// </summary>
        internal MessageInfo ToMessageInfo(string source, string message, MessageType type, string messageIdentifier)
        {
            return new MessageInfo
            {
                UniqueId = System.Guid.NewGuid(),
                Time = System.DateTime.Now,
                Application = _applicationName,
                Source = source,
                Text = message,
                MessageType = type,
                SequenceNo = IdGenerator.GetNextId(),
                ApplicationRunningInstanceId = _instanceId,
                MessageIdentifier = messageIdentifier,
        };
        }
        #endregion
    }
}
