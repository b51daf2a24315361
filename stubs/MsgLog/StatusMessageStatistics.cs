// Stand-in for the message-log product's API (MsgLog.Interfaces.StatusMessageStatistics and
// IMessageStatisticsProvider): the statistics of the logged messages that the publisher sends.
using System;
using System.Runtime.Serialization;

namespace MsgLog.Interfaces
{
    /// <summary>
    /// The statistics of the logged messages.
    /// </summary>
    [DataContract]
    public class StatusMessageStatistics
    {
    }

    /// <summary>
    /// Passes on the statistics of the logged messages.
    /// </summary>
    public interface IMessageStatisticsProvider
    {
        event Action<StatusMessageStatistics> MessageStatistics;
    }
}
