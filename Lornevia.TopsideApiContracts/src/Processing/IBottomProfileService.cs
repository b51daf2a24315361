using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.Processing
{
    /// <summary>
    /// Defines the operations to control the Bridges Processing.
    /// To have medium load on the server, do not let individual user subscribe for more than abt 3 hz update rate.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing", CallbackContract = typeof(IBottomProfileServiceClient), SessionMode = SessionMode.Required)]
    public interface IBottomProfileService
    {
        /// <summary>
        /// Used to subscribe for processed bottomprofiles for the given fan.
        /// </summary>
        /// <param name="fanName">Name of the fan to subscribe for</param>
        /// <returns>cookie associated with the subscription</returns>
        [OperationContract]
        int SubscribeBottomProfile(string fanName);

        /// <summary>
        /// Used to close the subscription for processed bottomprofiles for the given fan.
        /// </summary>
        /// <param name="fanName">Name of the fan to subscribe for</param>
        /// <param name="cookie">cookie associated with the subscription(created by the subscribe function)</param>
        [OperationContract]
        void CloseBottomProfileSubscription(string fanName, int cookie);

        /// <summary>
        /// Used to retieve the available profile registers available in the system.
        /// </summary>
        /// <returns>containing all profile registrations.</returns>
        [OperationContract]
        string[] GetAvailableProfiles();

        /// <summary>
        /// Subscribe for new available profiles.
        /// </summary>
        [OperationContract]
        void SubscribeAvailableProfiles();

        /// <summary>
        /// Unsubscribe for available profiles.
        /// </summary>
        [OperationContract]
        void UnsubscribeAvailableProfiles();
    }
}
