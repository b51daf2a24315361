using System.ServiceModel;

namespace Lornevia.TopsideApiContracts.TimeServer
{
    /// <summary>
    /// Callback of the time server service
    /// </summary>
    public interface ITimeServerServiceCallback
    {
        /// <summary>
        /// Called by the server to make the client poll the new file time.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PollNewFileTimeAsLong();
    }
}
