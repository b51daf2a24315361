/*
 * Tick kinds numbered 0 to 4; UnDefined is zero, separate from None, which is 1.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumTickstype
    {
        UnDefined,
        None,
        Ping,
        Time,
        Distance,
    }
}
