/*
 * Connects a status message logger service to the viewer by turning logger callbacks into events
 * that carry lists of wrapped messages. Initialize must run first: it stores the message type,
 * finds the logger through the service provider and registers this object as an event client for
 * that type. After that the logger calls the Notify methods, and each one wraps its message in a
 * StatusLogMessage and raises the matching event with a one-item list. DownloadExistingMessages
 * replays stored messages through NotifyNewMessage, so subscribers handle them like new arrivals.
 * The delete and acknowledge methods pass requests back to the logger, and ReleaseResources
 * unregisters.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.FormsAndControls.CommonWpfForms.StatusMessageViewer.LoggerHandling
{
    public class StatusMessageLogger : IViewLogger, IStatusMessageEventSink4
    {
        private IStatusMessageLogger _logger;
        private StatusMessageType _messageType;

        public event Action<List<IViewLogMessage>> NewMessages;
        public event Action<List<IViewLogMessage>,uint> MessagesAcknowledged;
        public event Action<List<IViewLogMessage>,uint,string> MessagesDeleted;

        /// <summary>
        /// Returns false if no logger service is found or if registration throws; the exception is
        /// swallowed. _messageType is set even when this fails.
        /// </summary>
        public bool Initialize(IServiceProvider integrator, StatusMessageType messageType)
        {
            _messageType = messageType;
            _logger = ServiceLocator.LocateService<IStatusMessageLogger>(integrator);
            if (_logger == null)
                return false;
            try
            {
                _logger.AddEventClient(this, (uint)messageType, null);
                return true;
            }
            catch (Exception)
            {}
            return false;
        }


        /// <summary>
        /// Has no null guard on _logger, so a successful Initialize must come first. Items that are
        /// not IStatusMessage3 are skipped.
        /// </summary>
        public void DownloadExistingMessages()
        {
            object enumMessages;
            _logger.EnumMessages((uint)_messageType, null,out enumMessages);
            var enumerator = new ComEnumUnknown(enumMessages);
            foreach (object item in enumerator)
            {
                var statusMessage = item as IStatusMessage3;
                if(statusMessage != null)
                    NotifyNewMessage(statusMessage);
            }
        }


        /// <summary>
        /// Does nothing if Initialize found no logger.
        /// </summary>
        public void ReleaseResources()
        {
            if (_logger == null) return;
            _logger.RemoveEventClient(this);
        }

        #region IStatusMessageLogger methods

        /// <summary>
        /// The list only gates the call and its items are ignored: the logger is asked to delete
        /// every message of messageType, while a null or empty list deletes nothing.
        /// </summary>
        public void DeleteAllMessages(List<IViewLogMessage> messageList, uint messageType)
        {
            if (_logger == null || messageList == null || messageList.Count == 0) return;
            _logger.DeleteAllMessages(messageType, null);
        }

        public void DeleteMessage(IViewLogMessage statusMessage)
        {
            if (_logger == null || statusMessage == null) return;
            var statusLogMessage = statusMessage as IStatusMessageContainter;
            if(statusLogMessage != null)
                _logger.DeleteMessage(statusLogMessage.StatusMessage3);
        }

        public void AcknowledgeMessage(IViewLogMessage statusMessage)
        {
            if (_logger == null || statusMessage == null) return;
            var statusLogMessage = statusMessage as IStatusMessageContainter;
            // Messages already acknowledged (Acked > 0) are not sent to the logger again.
            if (statusLogMessage != null && !MessageAcked(statusLogMessage))
                _logger.AcknowledgeMessage(statusLogMessage.StatusMessage3);
        }

        public void AcknowledgeAllMessages(List<IViewLogMessage> messageList)
        {
            if (_logger == null || messageList == null || messageList.Count == 0) return;
            foreach (IViewLogMessage message in messageList)
            {
                var statusLogMessage = message as IStatusMessageContainter;
                if (statusLogMessage != null && !MessageAcked(statusLogMessage))
                    _logger.AcknowledgeMessage(statusLogMessage.StatusMessage3);
            }
        }

        private bool MessageAcked(IStatusMessageContainter logMessage)
        {
            return logMessage.StatusMessage3.Acked > 0;
        }

        /// <summary>
        /// errorCount stays 0 when there is no logger.
        /// </summary>
        public void GetMessageCountNotAcknowledged(uint messageType, string bstrFilter, out int errorCount)
        {
            errorCount = 0;
            if (_logger == null) return;
            _logger.GetMessageCountNotAcknowledged(messageType, bstrFilter, ref errorCount);
        }

        #endregion

        #region IStatusMessageEventSink methods
        public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
        {
            if (pIStatusMessage == null) return;
            // If the object is not IStatusMessage3, the "as" cast yields null and the wrapper
            // holds null.
            var newLoggedMessage = new StatusLogMessage(pIStatusMessage as IStatusMessage3);
            RaiseMessagesAcknowledged(new List<IViewLogMessage>{newLoggedMessage},0);
        }

        public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
        {
            if (pIStatusMessage == null) return;
            var newLoggedMessage = new StatusLogMessage(pIStatusMessage as IStatusMessage3);
            RaiseMessagesDeleted(new List<IViewLogMessage> { newLoggedMessage },0,null);
        }

        public void NotifyNewMessage(IStatusMessage pIStatusMessage)
        {
            if (pIStatusMessage == null) return;
            var newLoggedMessage = new StatusLogMessage(pIStatusMessage as IStatusMessage3);
            RaiseNewMessagesEvent(new List<IViewLogMessage>{newLoggedMessage});
        }

        /// <summary>
        /// Unlike NotifyMessageAcknowledged, this has no null check, so a null message still raises
        /// an event, carrying a wrapper around null.
        /// </summary>
        public void NotifyMessageAcknowledgedEx(IStatusMessage pIStatusMessage, uint dwFlags)
        {
            var newLoggedMessage = new StatusLogMessage(pIStatusMessage as IStatusMessage3);
            RaiseMessagesAcknowledged(new List<IViewLogMessage> { newLoggedMessage }, dwFlags);
        }

        /// <summary>
        /// Content updates raise no event, so subscribers keep the values they already read.
        /// </summary>
        public void NotifyMessageContentsUpdated(IStatusMessage pIStatusMessage)
        {
            
        }

        public void NotifyMessageDeletedEx(IStatusMessage pIStatusMessage, uint dwFlags, string ids)
        {
            // With no message, subscribers get a null list and must rely on dwFlags and ids alone.
            if (pIStatusMessage == null)
            {
                RaiseMessagesDeleted(null, dwFlags, ids);
                return;
            }
            var newLoggedMessage = new StatusLogMessage(pIStatusMessage as IStatusMessage3);
            RaiseMessagesDeleted(new List<IViewLogMessage> { newLoggedMessage }, dwFlags, ids);
        }
        #endregion


        private void RaiseNewMessagesEvent(List<IViewLogMessage> messages)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            var evt = NewMessages;
            if (evt == null) return;
            evt(messages);
        }

        private void RaiseMessagesDeleted(List<IViewLogMessage> removedMessages, uint dwFlags, string ids)
        {
            var evt = MessagesDeleted;
            if (evt == null) return;
            evt(removedMessages, dwFlags, ids);
        }

        private void RaiseMessagesAcknowledged(List<IViewLogMessage> ackedMessages, uint dwFlags)
        {
            var evt = MessagesAcknowledged;
            if (evt == null) return;
            evt(ackedMessages, dwFlags);
        }
    }
}
