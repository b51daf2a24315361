// Stand-in for the core's native WBTCalibrationLib (a host): the 96-byte native object that 059's
// WBTCalibration allocates and reaches through the native functions of its module (Module1): beam
// compensation by the two-way beam pattern used in echosounder calibration, the beam opening for a
// requested compensation, and the calibration's progress.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native WBT calibration object: the calibration's progress in percent.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 96)]
public struct WBTCalibrationLib
{
    internal int Progress;
}

namespace Lornevia.EchoSounderProcessing.Calibration
{
    /// <summary>
    /// The native functions on a WBTCalibrationLib. Angles, beam widths and offsets are in degrees,
    /// compensations in dB.
    /// </summary>
    public static unsafe class Module1
    {
        // two-way loss at the edge of the 3 dB beam width, 20 log10(2)
        private const double TwoWay3dB = 6.0206;

        /// <summary> Allocates a constructed object (progress 0) </summary>
        public static WBTCalibrationLib* @new(uint size)
        {
            var lib = (WBTCalibrationLib*)Marshal.AllocHGlobal((int)size);
            *lib = new WBTCalibrationLib();
            return lib;
        }

        /// <summary> Destructor: the object holds nothing to release </summary>
        public static void ach(WBTCalibrationLib* lib) { }

        public static void delete(WBTCalibrationLib* lib, uint size)
        {
            Marshal.FreeHGlobal((IntPtr)lib);
        }

        /// <summary> Calibration progress in percent </summary>
        public static int ace(WBTCalibrationLib* lib)
        {
            return lib->Progress;
        }

        public static void SetCalibrationProgress(WBTCalibrationLib* lib, int progress)
        {
            lib->Progress = progress;
        }

        /// <summary>
        /// The angle, on one axis, at which the beam compensation reaches requestedCompensation.
        /// </summary>
        public static double acc(WBTCalibrationLib* lib, double opening3dB, double offset, double requestedCompensation)
        {
            return offset + opening3dB / 2.0 * Math.Sqrt(requestedCompensation / TwoWay3dB);
        }

        /// <summary>
        /// Two-way beam pattern loss at the target's angles: 6.0206 (x^2 + y^2 - 0.18 x^2 y^2), x and
        /// y being twice the angles from the beam axis over the 3 dB beam widths.
        /// </summary>
        public static double acb(WBTCalibrationLib* lib, double along, double athwart, double beamWidthAlong, double beamWidthAthwart, double offsetAlong, double offsetAthwart)
        {
            double x = 2.0 * (along - offsetAlong) / beamWidthAlong;
            double y = 2.0 * (athwart - offsetAthwart) / beamWidthAthwart;
            return TwoWay3dB * (x * x + y * y - 0.18 * x * x * y * y);
        }
    }
}
