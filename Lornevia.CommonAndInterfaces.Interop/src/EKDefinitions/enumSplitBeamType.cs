/*
 * Split-beam layouts numbered 0 to 6 in sequence, unlike enumBeamType's values; casting between
 * the two does not match the names.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumSplitBeamType
    {
        SplitBeamTypeNone,
        SplitBeamTypeSplit4,
        SplitBeamTypeSplit3,
        SplitBeamTypeSplit2,
        SplitBeamTypeSplit3C,
        SplitBeamTypeSplit3CN,
        SplitBeamTypeSplit3CW,
    }
}
