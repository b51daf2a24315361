/*
 * Three echogram kinds numbered 0 to 2; Surface is the zero default.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumEchogramType
    {
        Surface,
        Bottom,
        Trawl,
    }
}
