/*
 * Fishery product ids: PI50 is 0, ES70 is 1, and ES80 is fixed at 6.
 */
namespace Lornevia.CommonAndInterfaces.Interop.OptionsDefines
{
    public enum enumFisheryProducts
    {
        SysID_PI50,
        SysID_ES70,
        SysID_ES80 = 6,
    }
}
