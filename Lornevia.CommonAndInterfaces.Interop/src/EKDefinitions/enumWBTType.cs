/*
 * WBT variants numbered 0 to 4; ENDOFWBTTYPE aliases TubeWBT and adds no value of its own.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumWBTType
    {
        StandardWBT,
        LowFrequencyWBT,
        HighPowerWBT,
        MiniWBT,
        TubeWBT,
        ENDOFWBTTYPE = TubeWBT, // 0x00000004
    }
}
