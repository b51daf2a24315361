using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.Processing
{
    /// <summary>
    /// Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface ISonarProcessingServiceClient
    {
        /// <summary>
        /// Indicates that a new ping has started and gives updated pingcycle contextinfomation.
        /// </summary>
        /// <param name="cookie">cookie query from the subscribe fanname query</param>
        /// <param name="profileData">Information about the ping just started</param>
        /// <param name="configurationData">Fanconfiguration from which ping originated</param>
        [OperationContract(IsOneWay = true)]
        void NotifyPingStarted(int cookie, PingInfoData profileData, ConfigurationData configurationData);

        /// <summary>
        /// New processed sonardata
        /// </summary>
        /// <param name="cookie">cookie query from the subscribe fanname query</param>
        /// <param name="sonarData">New processed raw sonardata</param>
        [OperationContract(IsOneWay = true)]
        void NotifyNewSonarData(int cookie, SonarDataPackage sonarData);

        /// <summary>
        /// Indicates that ping has finnished.
        /// </summary>
        /// <param name="cookie">cookie query from the subscribe fanname query</param>
        [OperationContract(IsOneWay = true)]
        void NotifyPingFinnished(int cookie);

        /// <summary>
        /// false,0= alive, true,1 = Error, 3 =restart
        /// </summary>
        /// <param name="status"></param>
        [OperationContract(IsOneWay = true)]
        void NotifyNewTransceiverStatus(int status);
    }
}
