/*
 * Packed COM struct of latitude, longitude and depth as doubles, in that field order.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("16BF6EDC-6B5D-4AF2-82C9-ECC04A369692")]
    public struct PositionData
    {
        public double Latitude;
        public double Longitude;
        public double Depth;
    }
}
