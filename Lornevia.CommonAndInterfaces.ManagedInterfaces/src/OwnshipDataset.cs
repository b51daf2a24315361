/*
 * Packed COM struct holding the ship origin X and Y and the device locations. The fields are laid
 * out in declaration order.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("AE9A4E80-93E8-448F-B8F1-10CC30AFD781")]
    public struct OwnshipDataset
    {
        public double ShipOrigoX;
        public double ShipOrigoY;

        public DeviceLocations DeviceLocations;
    }
}
