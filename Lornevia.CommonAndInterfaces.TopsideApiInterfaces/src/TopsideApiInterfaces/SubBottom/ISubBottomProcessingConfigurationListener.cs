using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using System.Runtime.InteropServices;

namespace Lornevia.TopsideApiInterfaces.SubBottom
{
    /// <summary>
    /// Callback interface for getting processing configuration updates regarding a particular channel.
    /// </summary>
    [ComVisible(true)]
    [Guid("32813418-A7E7-476E-B894-6657AAFFB5A0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISubBottomProcessingConfigurationListener
    {
        /// <summary>
        /// Configurations the changed.
        /// </summary>
        /// <param name="channelID">The channel ID.</param>
        /// <param name="channelProcessingChainInfo">The channel processing chain info.</param>
        /// <param name="changeSource">The change source.</param>
        void ConfigurationChanged(string channelID, ChannelProcessingChainInfo channelProcessingChainInfo, string changeSource);
    }
}
