/*
 * Four parameter kinds numbered 0 to 3, matching the StartFreq, StopFreq, Power and ChannelNumber
 * suffixes in WBTTypeParameters.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
    public enum enumWBTTypeParameter
    {
        WBTTypeParameter_StartFreq,
        WBTTypeParameter_StopFreq,
        WBTTypeParameter_Power,
        WBTTypeParameter_ChannelNumber,
    }
}
