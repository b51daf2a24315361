/*
 * Holds two COM-visible direction structs, a pair of angles and a three-component direction
 * vector. Both use sequential layout with one-byte packing, so field order is exactly the layout
 * native callers see.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("A23586EF-E744-482F-9C74-7DAA42A3ADA2")]
    [ComVisible(true)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DirectionAngles
    {
        public double AngleX;
        public double AngleY;
    }

    [Guid("B6A6E556-1AE4-4414-BA3B-BD213B2FED8E")]
    [ComVisible(true)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DirectionHcs /* double[3] */
    {
        public double DirectionX;
        public double DirectionY;
        public double DirectionZ;
    }
}
