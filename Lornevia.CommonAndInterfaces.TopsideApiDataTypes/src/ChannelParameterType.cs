using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Channel setting to modify
    /// </summary>
    public enum ChannelParameterType
    {
        /// <summary>
        /// Channel name
        /// </summary>
        ChannelName,

        /// <summary>
        /// Channel Transducer Depth
        /// </summary>
        ChannelTransducerDepth,

        /// <summary>
        /// Channel Transmit Power
        /// </summary>
        ChannelTransmitPower,

        /// <summary>
        /// Channel Pulse Length
        /// </summary>
        ChannelPulseLength,

        /// <summary>
        /// Channel Bottom Detection Upper
        /// </summary>
        ChannelBottomDetectionUpper,

        /// <summary>
        /// Channel Bottom Detection Lower
        /// </summary>
        ChannelBottomDetectionLower,

        /// <summary>
        /// Channel Range
        /// </summary>
        ChannelRange,

        /// <summary>
        /// Channel Tvg
        /// </summary>
        ChannelTvg
    }
}
