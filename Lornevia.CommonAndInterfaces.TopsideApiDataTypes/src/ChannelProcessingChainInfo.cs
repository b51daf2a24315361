/*
 * Groups a channel's gain and TVG settings into one struct that can be used both over COM and
 * through data contract serialization.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    [ComVisible(true)]
    [Guid("7D95B516-932D-4104-98BF-09C8621B175A")]
    [DataContract]
    public struct ChannelProcessingChainInfo
    {
        // Gain/TVG processing configuration parameters
        [DataMember]
        public ManualTVGInfo ManualTVG;
        /// <summary>
        /// FixedGainInfo nests a CommonInfo inside, so this holds two struct levels.
        /// </summary>
        [DataMember]
        public FixedGainInfo FixedGain;
        [DataMember]
        public TVGInfo TVG;
    }
}
