/*
 * Fixed-layout impedance records for COM: one frequency point with impedance and phase, and a
 * collection pairing a count with a 1000-entry array.
 */
namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Pack = 1 removes padding, so each entry takes 4 + 8 + 8 = 20 bytes when marshaled.
    /// </summary>
    [StructLayout (LayoutKind.Sequential, Pack = 1), Guid ("86824318-82AB-4668-BFAF-C80725189A56"), ComVisible (true), Serializable]
    public struct ImpedancePar
    {
        public Int32 Frequency;
        public Double Impedance;
        public Double Phase;
    }

    [StructLayout (LayoutKind.Sequential, Pack = 1), Guid ("A8ACA645-8989-4818-9AC5-F3244FE5AD38"), ComVisible (true), Serializable]
    public struct ImpedanceParCollection
    {
        public Int32 ValidDataSets;
        /// <summary>
        /// Marshaled inline as exactly 1000 entries, so the collection takes 4 + 20 × 1000 = 20004
        /// bytes.
        /// </summary>
        [MarshalAs (UnmanagedType.ByValArray, SizeConst = 1000)]
        public ImpedancePar[] Collection;
    }
}
