/*
 * Channel modes numbered 0 to 2, with ChannelModeUnknown set apart at 255.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumChannelMode
    {
        ChannelModeActive,
        ChannelModePassive,
        ChannelModeTest,
        ChannelModeUnknown = 255, // 0x000000FF
    }
}
