using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.Processing
{
    /// <summary>
    /// Defines the operations to control the Bridges Processing.
    /// To have medium load on the server, do not let individual user subscribe for more than abt 3 hz update rate.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing", CallbackContract = typeof(ISonarProcessingServiceClient), SessionMode = SessionMode.Required)]
    public interface ISonarProcessingService
    {
        /// <summary>
        /// Used to subscribe for processet sonardata for the given fan.
        /// </summary>
        /// <param name="fanName">Name of the fan to subscribe for</param>
        /// <returns>cookie associated with the subscription</returns>
        [OperationContract]
        int SubscribeSonarData(string fanName);

        /// <summary>
        /// Used to close the subscription for processet sonardata.
        /// </summary>
        /// <param name="cookie">cookie associated with the subscription(created by the subscribe funktion)</param>
        /// <returns>Subscriptionclose was successful true or false</returns>
        [OperationContract]
        bool CloseSonarDataSubscription(int cookie);
    }
}
