/*
 * Hydrography ids: EAWBT is 0, EA440 is 4, EA460 is 5, GP1000 is 11 and TOPAS is 12.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
    public enum enumHydrographyProducts
    {
        SysID_EAWBT,
        SysID_EA440 = 4,
        SysID_EA460,
        SysID_GP1000 = 11, // 0x0000000B
        SysID_TOPAS,
    }
}
