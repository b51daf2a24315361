using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Bottom detection of one ping as the processing manager publishes it: time, depth,
    /// reflectivity and sailed log distance (32 bytes), then the quality flag.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructBottomDepth
    {
        public UInt64 Time;
        public double BottomDepth;
        public double Reflectivity;
        public double VesselLogDistance;
        public Int32 QualityFlag;
    }
}
