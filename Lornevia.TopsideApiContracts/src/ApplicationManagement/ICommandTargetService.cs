using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.TopsideApiContracts.ApplicationManagement
{
    /// <summary>
    /// Reads and sets the command targets of the server and subscribes to their changes.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.ApplicationManagement", CallbackContract = typeof(ICommandTargetServiceCallback), SessionMode = SessionMode.Required)]
    public interface ICommandTargetService
    {
        /// <summary>
        /// Sets the value of a command target.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SetCommandTargetValue(string commandTargetUrl, object value);

        /// <summary>
        /// Sets an attribute of a command target.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SetCommandTargetAttribute(string commandTargetUrl, string attributeName, object value);

        /// <summary>
        /// Subscribes to a command target; false when it cannot be subscribed.
        /// </summary>
        [OperationContract]
        bool ConnectCommandTarget(string commandTargetUrl);

        /// <summary>
        /// Ends the subscription to a command target.
        /// </summary>
        [OperationContract]
        void DisconnectCommandTarget(string commandTargetUrl);

        /// <summary>
        /// Ends every command target subscription of this client.
        /// </summary>
        [OperationContract]
        void DisconnectAllCommandTargets();
    }
}
