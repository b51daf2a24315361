/*
 * Clock states numbered from 0, so a zero-initialized value reads as ClockNotVerified.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumClockStatus
    {
        ClockNotVerified,
        ClockStatusOk,
        ClockStatusFailed,
        ClockStatusInitializedOk,
        ClockStatusInitializedFailed,
    }
}
