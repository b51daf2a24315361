using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.TopsideApiContracts.ApplicationManagement
{
    /// <summary>
    /// Callback of the command target service.
    /// </summary>
    public interface ICommandTargetServiceCallback
    {
        /// <summary>
        /// The value of a command target has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void CommandTargetValueChanged(string commandTargetUrl, object value, Dictionary<string, object> attributes);

        /// <summary>
        /// An attribute of a command target has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void CommandTargetAttributeChanged(string commandTargetUrl, string attributeName, Dictionary<string, object> attributes);
    }
}
