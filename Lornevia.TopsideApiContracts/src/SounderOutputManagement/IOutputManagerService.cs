using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.SounderOutputManagement
{
    /// <summary>
    /// Manages output destinations and collector configurations. Configurations are identified by
    /// the outputNameId string. Clients are told of changes through OutputConfigurationChanged. To
    /// add a destination, first call CreateDefaultBaseOutputConfiguration to get a prototype, edit
    /// it, optionally check it with CheckSettings, then pass it to AddNewOutputDestination.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement", CallbackContract = typeof(ISounderOutputManagerServiceCallback), SessionMode = SessionMode.Required)]        
    public interface IOutputManagerService
    {
        /// <summary>
        /// Get a Collectors configuration with the given Configuration Id.
        /// </summary>
        /// <param name="outputNameId"></param>
        /// <returns>The corresponding Collector configuration</returns>
        [OperationContract]
        CollectorConfiguration GetCollectorConfiguration(string outputNameId);

        /// <summary>
        /// Get a Collectors configuration with the given data type.
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns>The corresponding Collector configuration</returns>
        [OperationContract]
        CollectorConfiguration GetCollectorConfigurationByDataType(string dataType);

        /// <summary>
        /// Gets a BaseOutputConfiguration with the given Configuration Id
        /// </summary>
        /// <param name="outputNameId"></param>
        /// <returns>The corresponding BaseOutput configuration</returns>
        [OperationContract]
        BaseOutputConfiguration GetBaseOutputConfiguration(string outputNameId);

        /// <summary>
        /// Remove a given config
        /// </summary>
        /// <param name="outputNameId"></param>
        [OperationContract]
        void RemoveOutput(string outputNameId);

        /// <summary> 
        /// Get the current collectors list
        /// </summary>
        CollectorConfiguration[] CollectorConfigurationList { [OperationContract] get; }

        /// <summary>
        /// Add a new output destination
        /// </summary>
        /// <param name="outputConfiguration"></param>
        [OperationContract]
        BaseOutputConfiguration AddNewOutputDestination(BaseOutputConfiguration outputConfiguration);
        
        /// <summary>
        /// Asks topside for a default config. Using it as a prototype when making a new one.
        /// </summary>
        /// <param name="outputTypeString">Has to match some enumeration defined on topside</param>
        /// <returns>A default filled BaseOutputConfiguration to be used as a protoype for a new destination</returns>
        [OperationContract]
        BaseOutputConfiguration CreateDefaultBaseOutputConfiguration(string outputTypeString);

        /// <summary>
        /// Used to check that an outputconfiguration has correct settings
        /// </summary>
        /// <param name="outputConfiguration">contains the settings to be checked</param>
        /// <returns>true if outputconfiguration has correct settings, false otherwise</returns>
        [OperationContract]
        bool CheckSettings(BaseOutputConfiguration outputConfiguration);
    }
    /// <summary>
    /// Callback sent to clients when output configurations change.
    /// </summary>
    public interface ISounderOutputManagerServiceCallback
    {
        /// <summary>
        /// Carries no data, so after this the client must fetch the configurations it needs again,
        /// for example through CollectorConfigurationList or GetBaseOutputConfiguration.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OutputConfigurationChanged();
    }
}
