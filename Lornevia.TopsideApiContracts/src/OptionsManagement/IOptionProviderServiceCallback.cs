using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.OptionsManagement
{
    /// <summary>
    /// Callback of the options management service.
    /// </summary>
    public interface IOptionProviderServiceCallback
    {
        /// <summary>
        /// The option states may have changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void VerifyOptionState();
    }
}
