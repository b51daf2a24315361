// Stand-in for the message-log product's client API (Zalrozo.MsgLog.Api.Contracts.MessageInfo): one
// message as an application sends it to the message-log service.
using System;
using System.Runtime.Serialization;
using Zalrozo.MsgLog.Api.Common;

namespace Zalrozo.MsgLog.Api.Contracts
{
    /// <summary>
    /// A logged message with its application, source, kind, text and sequence number.
    /// </summary>
    [DataContract]
    public class MessageInfo
    {
        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public DateTime Time { get; set; }

        [DataMember]
        public string Application { get; set; }

        [DataMember]
        public Guid ApplicationRunningInstanceId { get; set; }

        [DataMember]
        public string Source { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public MessageType MessageType { get; set; }

        [DataMember]
        public string MessageIdentifier { get; set; }

        [DataMember]
        public int SequenceNo { get; set; }
    }
}
