/*
 * Two expansion modes: Interpolation is 0 and the default, and Copy is 1.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumExpansiontype
    {
        Interpolation,
        Copy,
    }
}
