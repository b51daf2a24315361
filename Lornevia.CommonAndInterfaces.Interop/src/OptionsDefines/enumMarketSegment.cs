/*
 * Market segments numbered 0 to 3; LastMarketSegment equals Scientific (2), so Naval (3) lies past
 * it.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
    public enum enumMarketSegment
    {
        Hydrography,
        Fishery,
        Scientific,
        Naval,
        LastMarketSegment = Scientific, // 0x00000002
    }
}
