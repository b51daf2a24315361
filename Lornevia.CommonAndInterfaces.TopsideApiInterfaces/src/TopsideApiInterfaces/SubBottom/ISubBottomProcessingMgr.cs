/*
 * COM-visible manager keyed by channel ID. It returns a channel's processing chain and its
 * ChannelProcessingChainInfo, accepts new info together with a source string, and lets
 * ISubBottomProcessingConfigurationListener instances register and unregister.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using System.Runtime.InteropServices;

namespace Lornevia.TopsideApiInterfaces.SubBottom
{
    [ComVisible(true)]
    [Guid("10D51E20-36FD-4F95-BCC4-14CA00C92BD8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISubBottomProcessingMgr
    {
        void RegisterConfigurationListener(ISubBottomProcessingConfigurationListener listener);

        void UnregisterConfigurationListener(ISubBottomProcessingConfigurationListener listener);

        ChannelProcessingChainInfo GetChannelProcessingChainInfo(string channelID);

        IChannelProcessingChain GetChannelProcessingChain(string channelID);

        /// <summary>
        /// The source argument corresponds by name to the changeSource parameter of
        /// ISubBottomProcessingConfigurationListener.ConfigurationChanged.
        /// </summary>
        void SetChannelProcessingChainInfo(string channelID, ChannelProcessingChainInfo channelProcessingChainInfo, string source);
    }
}
