/*
 * One-way callbacks that push processed bottom profiles and the names of available profiles to
 * clients of IBottomProfileService.
 */
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.Processing
{
    public interface IBottomProfileServiceClient
    {
        /// <summary>
        /// The cookie matches the value SubscribeBottomProfile returned, so a client with several
        /// fan subscriptions can tell them apart.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyNewBottomProfile(int cookie, BottomProfileData profileData);

        [OperationContract(IsOneWay = true)]
        void NotifyAvailableProfiles(string[] profilearray);

    }
}
