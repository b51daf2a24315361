/*
 * Groups sensor mounting positions in one sequential, one-byte-packed COM struct: an array of
 * transducer platforms with a shared offset, an MRU platform, and GPS and radar positions.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Runtime.InteropServices;

    [Guid("3FA2F6FE-4505-4012-95A8-A6A3FC284F00")]
    [ComVisible(true)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DeviceLocations
    {
        public PlatformInfo[] Transducers;
        public XYZ TransducersOffset;
        public PlatformInfo Mru;
        public XYZ Gps;
        public XYZ Radar;
    }
}
