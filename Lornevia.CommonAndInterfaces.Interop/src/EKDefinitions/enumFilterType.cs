/*
 * Filter types numbered 0 to 2; an unset value reads as FilterTypeLowNoise.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumFilterType
    {
        FilterTypeLowNoise,
        FilterTypeLowSideLobes,
        FilterTypeHighResolution,
    }
}
