// Stand-in for the core's native SphereCalculationsMgrLib (a host): the native object that 052's
// SphereCalculationsManager allocates, deletes and calculates TS through.
using System;
using System.Runtime.InteropServices;

namespace SphereCalculationsMgrLib
{
    /// <summary>
    /// The native sphere calculations object; it holds no state of its own.
    /// </summary>
    public struct SphereCalculationsMgrLib
    {
        public const int SphereCalculationsMgrLib_DefaultConstructorKind = 0;

        private int _reserved;

        public static IntPtr SphereCalculationsMgrLib_new(int constructorKind)
        {
            IntPtr lib = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SphereCalculationsMgrLib)));
            Marshal.StructureToPtr(new SphereCalculationsMgrLib(), lib, false);
            return lib;
        }

        public static void SphereCalculationsMgrLib_delete(IntPtr lib)
        {
            Marshal.FreeHGlobal(lib);
        }

        /// <summary>
        /// TS of the sphere from startFrequency to stopFrequency, evenly spaced, about TargetStrength.FrequencyStep Hz apart.
        /// </summary>
        public static unsafe double[] CalculateTS(SphereCalculationsMgrLib* lib, double longitudinalSoundSpeed, double transversalSoundSpeed,
            double density, double diameter, double cWater, int startFrequency, int stopFrequency)
        {
            return SphereCalculations.TargetStrength.Calculate(longitudinalSoundSpeed, transversalSoundSpeed, density, diameter, cWater,
                startFrequency, stopFrequency);
        }
    }
}
