using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    /// Administration of the pings: add, delete and order them; their types, delays, datasets and fans.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement", CallbackContract = typeof(IPingAdministrationServiceCallback), SessionMode = SessionMode.Required)]
    public interface IPingAdministrationService
    {
        /// <summary>
        /// Adds a ping to a transceiver; gives the name of the new ping.
        /// </summary>
        [OperationContract]
        string AddPing(string transceiverName, string pingName);

        /// <summary>
        /// Deletes a ping.
        /// </summary>
        [OperationContract]
        bool DeletePing(string pingName);

        /// <summary>
        /// Moves a ping back.
        /// </summary>
        [OperationContract]
        bool MovePingBack(string pingName);

        /// <summary>
        /// Moves a ping forward.
        /// </summary>
        [OperationContract]
        bool MovePingForward(string pingName);

        /// <summary>
        /// The ping types of the transceivers.
        /// </summary>
        [OperationContract]
        TransceiverPingInfo[] GetPingTypes();

        /// <summary>
        /// The selected ping.
        /// </summary>
        string SelectedPingName { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The ping transmit configurations.
        /// </summary>
        [OperationContract]
        PingTxConfigurations GetPingTxConfigurations();

        /// <summary>
        /// The ping transmit delays.
        /// </summary>
        [OperationContract]
        PingTxDelay[] GetPingTxDelays();

        /// <summary>
        /// The dataset names.
        /// </summary>
        string[] DatasetNames { [OperationContract] get; }

        /// <summary>
        /// The fan names.
        /// </summary>
        string[] FanNames { [OperationContract] get; }

        /// <summary>
        /// Subscribes to ping administration changes.
        /// </summary>
        [OperationContract]
        bool SubscribePingAdministration();

        /// <summary>
        /// Ends the subscription to ping administration changes.
        /// </summary>
        [OperationContract]
        bool UnsubscribePingAdministration();
    }
}
