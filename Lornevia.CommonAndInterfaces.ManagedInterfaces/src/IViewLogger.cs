/*
 * Wraps a status-message log for a view. Initialize takes a service provider and a message type,
 * DownloadExistingMessages fetches the stored messages, and ReleaseResources ends use.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewLogger
    {
        bool Initialize(IServiceProvider integrator, StatusMessageType messageType);
        void DownloadExistingMessages();
        void ReleaseResources();
        
        /// <summary>
        /// Each event hands over a list of messages, so one raise can cover many messages.
        /// </summary>
        event Action<List<IViewLogMessage>> NewMessages;
        event Action<List<IViewLogMessage>, uint> MessagesAcknowledged;
        event Action<List<IViewLogMessage>, uint, string> MessagesDeleted;

        void DeleteAllMessages(List<IViewLogMessage> messageTypes, uint messageType);
        void DeleteMessage(IViewLogMessage statusMessage);
        
        void AcknowledgeMessage(IViewLogMessage statusMessage);
        void AcknowledgeAllMessages(List<IViewLogMessage> messageList);

        /// <summary>
        /// The count comes back through the out parameter, not as a return value.
        /// </summary>
        void GetMessageCountNotAcknowledged(uint messageType, string bstrFilter, out int messageCount);
    }
}
