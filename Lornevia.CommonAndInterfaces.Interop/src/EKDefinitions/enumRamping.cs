/*
 * Two ramping speeds: Slow is 0 and the default, and Fast is 1.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumRamping
    {
        Slow,
        Fast,
    }
}
