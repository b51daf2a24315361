// Stand-in for the message-log product's consumer API (MsgLog.Consumer.Interfaces.Message): a logged
// message as the publisher hands it to a viewer.
using System;
using System.Runtime.Serialization;

namespace MsgLog.Consumer.Interfaces
{
    /// <summary>
    /// A published message; acknowledgements and deletions name it by UniqueId.
    /// </summary>
    [DataContract]
    public class Message
    {
        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
