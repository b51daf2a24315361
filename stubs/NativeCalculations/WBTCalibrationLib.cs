// Stand-in for the core's native WBTCalibrationLib (a host): the 96-byte native object that 059's
// WBTCalibration reaches through its Module1 functions. No code allocates it, so only its type is needed.
using System.Runtime.InteropServices;

/// <summary>
/// The native WBT calibration object, opaque.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 96)]
public struct WBTCalibrationLib
{
}
