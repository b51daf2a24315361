using System.ServiceModel;

namespace Lornevia.WcfUtilities.Contracts
{
    /// <summary>
    /// The directory of a server's services at its base address: gives the endpoint address of
    /// each service contract. Every service endpoint listens on a port of its own (Mono's net.tcp
    /// transport cannot share one port between endpoints), so a client asks here first.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.WcfUtilities.Contracts")]
    public interface IServiceDirectory
    {
        /// <summary>
        /// The endpoint address of the service contract with this full name, or null when the
        /// server has no such service.
        /// </summary>
        [OperationContract]
        string GetServiceAddress(string contractName);
    }
}
