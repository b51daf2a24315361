using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// COM-visible enum; values 0 to 3 are implicit, so inserting members shifts them.
    /// </summary>
    [ComVisible(true), Guid("B5E5B2F4-4486-4529-B1CD-EF3DEDAF6FC8")]
    public enum OperationMode
    {
        Inactive = 0,
        Normal,
        Replay,
        Simulation,

        // The same modes under the names 024's OperationControlObserver uses.
        ENoOperations = Inactive,
        ENormal = Normal,
        EReplay = Replay,
        ESimulation = Simulation,

        // The same modes under the names 038's own ship manager uses.
        Offline = Inactive,
        Local = Normal,
        Playback = Simulation,

        // The same modes under the names 031's date and time manager uses.
        MODE_INACTIVE = Inactive,
        MODE_NORMAL = Normal,
        MODE_REPLAY = Replay,
        MODE_SIMULATION = Simulation,
    }
}
