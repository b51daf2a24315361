using System.ServiceModel;

namespace Lornevia.TopsideApiContracts.TimeServer
{
    /// <summary>
    /// This interface is used to distribute the filetime from the topside to clients
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.TimeServer", CallbackContract = typeof(ITimeServerServiceCallback))]
    public interface ITimeServerService
    {
        /// <summary>
        /// This function requestes the current filetime from the topside.
        /// </summary>
        [OperationContract]
        long GetFileTimeAsLong();
    }
}
