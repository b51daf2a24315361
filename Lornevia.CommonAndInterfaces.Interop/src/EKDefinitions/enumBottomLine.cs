/*
 * Bottom line display choices numbered 0 to 2; BottomLineOff is the zero default.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumBottomLine
    {
        BottomLineOff,
        BottomLineOn,
        BottomLineWhiteLine,
    }
}
