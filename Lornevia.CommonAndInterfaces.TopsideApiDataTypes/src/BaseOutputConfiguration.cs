using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Class keeping the settings that every output destination has, and its type specific part.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement")]
    public class BaseOutputConfiguration
    {
        /// <summary>
        /// Get and set the name of the output.
        /// </summary>
        [DataMember]
        public String OutputName { get; set; }

        /// <summary>
        /// Get and set the name of the output type.
        /// </summary>
        [DataMember]
        public String OutputTypeName { get; set; }

        /// <summary>
        /// Get and set where the output goes.
        /// </summary>
        [DataMember]
        public EnumOutputDestination OutputDestination { get; set; }

        /// <summary>
        /// Get and set the port of a port output.
        /// </summary>
        [DataMember]
        public String PortName { get; set; }

        /// <summary>
        /// Get and set the port the output had before the port list changed.
        /// </summary>
        [DataMember]
        public String OriginalPortName { get; set; }

        /// <summary>
        /// Get and set the extension of a file output.
        /// </summary>
        [DataMember]
        public String FileExtension { get; set; }

        /// <summary>
        /// Get and set the selected channel.
        /// </summary>
        [DataMember]
        public String SelectedChannel { get; set; }

        /// <summary>
        /// Get and set the short name of the selected channel.
        /// </summary>
        [DataMember]
        public String ChannelShortName { get; set; }

        /// <summary>
        /// Get and set the selected channels.
        /// </summary>
        [DataMember]
        public List<String> SelectedChannels { get; set; }

        /// <summary>
        /// True if the channel is part of the output name.
        /// </summary>
        [DataMember]
        public Boolean UseChannelInName { get; set; }

        /// <summary>
        /// Get and set the output type specific configuration.
        /// </summary>
        [DataMember]
        public SpecificOutputConfigurationBase SpecificOutputConfiguration { get; set; }
    }
}
