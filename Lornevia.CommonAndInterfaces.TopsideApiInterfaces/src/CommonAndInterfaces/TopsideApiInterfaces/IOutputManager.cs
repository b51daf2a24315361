namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Interface to the OutputManager.
    /// </summary>
    [Guid("81D58989-AAFF-4648-865B-66814CA8753F"), ComVisible(true)]
    public interface IOutputManager
    {
        /// <summary> Event to notify how the configuration has changed. </summary>
        event EventHandler OutputConfigurationChanged;

        /// <summary>
        /// Retrieve collector configuration settings (0 buffer size means no collector for data type).
        /// </summary>
        /// <param name="outputNameId"> String id of output object.</param>
        /// <returns>the configuration.</returns>
        CollectorConfiguration GetCollectorConfiguration(string outputNameId);

        /// <summary>
        /// Retrieve collector configuration settings from data type (0 buffer size means no collector for data type).
        /// </summary>
        /// <param name="dataType">Type of data.</param>
        /// <returns>the configuration.</returns>
        CollectorConfiguration GetCollectorConfigurationByDataType(string dataType);

        /// <summary>
        /// Gets a list of the Collector- or StreamConfigurations.
        /// </summary>
        /// <value>List of configurations.</value>
        CollectorConfiguration[] CollectorConfigurationList { get; }

        /// <summary>
        /// Add an output to the configuration.
        /// </summary>
        /// <param name="outputConfiguration">output to add.</param>
        /// <returns>New configuration.</returns>
        BaseOutputConfiguration AddNewOutputDestination(BaseOutputConfiguration outputConfiguration);

        /// <summary>
        /// Retrieve a specific (Collector-, or Stream-) Configuration with given OutputNameId.
        /// </summary>
        /// <param name="outputNameId">OutputNameId as used when getting the collector configurationlist.</param>
        /// <returns>the specific configuration.</returns>
        BaseOutputConfiguration GetBaseOutputConfiguration(string outputNameId);

        /// <summary>
        /// Remove an output from the output configuration.
        /// </summary>
        /// <param name="outputNameId">string defining the output to remove.</param>
        void RemoveOutput(string outputNameId);

        /// <summary>
        /// Setup default settings for a new output depending on its TYPE.
        /// </summary>
        /// <param name="outputTypeString">string defining the type.</param>
        /// <returns>the object to be initialized and stored.</returns>
        BaseOutputConfiguration CreateDefaultBaseOutputConfiguration(string outputTypeString);

        /// <summary>
        /// Check the settings for validity.
        /// </summary>
        /// <param name="outputConfiguration">New or updated configuration.</param>
        /// <returns>True if the settings are OK.</returns>
        bool CheckSettings(BaseOutputConfiguration outputConfiguration);
    }
}
