/*
 * Bit flags for hull unit inhibit conditions; each value is a separate power of two, so several
 * can be combined with OR.
 */
using System;

namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    [Flags]
    public enum InhibitFlags
    {
        None = 0x0,
        HullUnitDisconnected = 0x1,
        HullUnitAbovePositionLimit = 0x2,
        HullUnitUpperSwitchOn = 0x4,
        ExternalPowerSwitchOff = 0x8,
        /// <summary>
        /// All equals 0xF. For example, HullUnitDisconnected | ExternalPowerSwitchOff gives 0x9.
        /// </summary>
        All = HullUnitDisconnected | HullUnitAbovePositionLimit | HullUnitUpperSwitchOn | ExternalPowerSwitchOff
    }
}
