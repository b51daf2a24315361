using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.OptionsManagement
{
    /// <summary>
    /// The option states and product identity of the server.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.OptionsManagement", CallbackContract = typeof(IOptionProviderServiceCallback))]
    public interface IOptionsManagementService
    {
        /// <summary>
        /// Whether an option is enabled.
        /// </summary>
        [OperationContract]
        bool RequestOptionState(string optionId);

        /// <summary>
        /// The product name.
        /// </summary>
        string ProductName { [OperationContract] get; }

        /// <summary>
        /// The product group id.
        /// </summary>
        string ProductGroupId { [OperationContract] get; }

        /// <summary>
        /// The market segment.
        /// </summary>
        string MarketSegment { [OperationContract] get; }
    }
}
