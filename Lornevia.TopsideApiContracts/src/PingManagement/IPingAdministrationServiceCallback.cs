using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    ///     Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface IPingAdministrationServiceCallback
    {
        /// <summary>
        ///     Pingconfigurations has been updated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyPingTxConfigurationUpdated( PingTxConfigurations pingTxConfigurations, string hint);

        /// <summary>
        ///     Available fans has been updated
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyAvailableFansUpdated(string[] availableFans);

        /// <summary>
        ///     The pingtxdelays have been updated
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays);
    }
}
