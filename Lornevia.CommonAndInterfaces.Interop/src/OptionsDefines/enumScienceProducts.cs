/*
 * Science product ids: EK80 is 2 and EK15 is 3, and no member is zero.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
    public enum enumScienceProducts
    {
        SysID_EK80 = 2,
        SysID_EK15 = 3,
    }
}
