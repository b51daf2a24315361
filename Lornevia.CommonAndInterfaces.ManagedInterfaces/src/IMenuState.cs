/*
 * Flags for menu on and replay menu on; the locked-right flag is read-only.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuState
    {
        Boolean MenuOn { get; set; }
        Boolean MenuLockedRight { get; }
        Boolean ReplayMenuOn { get; set; }
    }
}
