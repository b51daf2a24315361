// Stand-in for the message-log product's service contract (Zalrozo.MsgLog.Api.Contracts.
// IMessageLogPublisherService): the service that publishes the logged messages to their viewers
// (047's StatusMsgPublisherProxyHost discovers it). The stand-in service does not serve it.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using MsgLog.Consumer.Interfaces;
using MsgLog.Interfaces;
using Zalrozo.MsgLog.Api.Common;

namespace Zalrozo.MsgLog.Api.Contracts
{
    /// <summary>
    /// Publishes the logged messages of the subscribed kinds and, on request, their statistics;
    /// takes acknowledgements and deletions.
    /// </summary>
    [ServiceContract(Namespace = "http://Zalrozo.MsgLog.Api.Contracts", CallbackContract = typeof(IMessageLogPublisherCallback))]
    public interface IMessageLogPublisherService
    {
        [OperationContract]
        void Subscribe(MessageType messageTypes);

        [OperationContract]
        void Unsubscribe();

        [OperationContract]
        void DeleteMessage(List<Guid> messageIds);

        [OperationContract]
        void AcknowledgeMessage(List<Guid> messageIds);

        [OperationContract]
        void StartStatisticsSubscription();

        [OperationContract]
        void StopStatisticsSubscription();
    }

    /// <summary>
    /// What the publisher tells its subscribers.
    /// </summary>
    public interface IMessageLogPublisherCallback
    {
        [OperationContract(IsOneWay = true)]
        void NewMessages(List<Message> messages);

        [OperationContract(IsOneWay = true)]
        void MessagesAcknowledged(List<Guid> messageIds);

        [OperationContract(IsOneWay = true)]
        void MessagesDeleted(List<Guid> messageIds);

        [OperationContract(IsOneWay = true)]
        void MessageStatistics(StatusMessageStatistics statistics);
    }
}
