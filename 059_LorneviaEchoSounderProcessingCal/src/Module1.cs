namespace Lornevia.EchoSounderProcessing.Calibration
{
	/// <summary>
	/// The native WBT calibration functions that WBTCalibration calls. Their symbols are not known here and
	/// are only declared: they do nothing and return 0.
	/// </summary>
	internal static unsafe class Module1
	{
		public static void ach(WBTCalibrationLib* lib) { }
		public static void delete(WBTCalibrationLib* lib, uint size) { }
		public static int ace(WBTCalibrationLib* lib) { return 0; }
		public static double acc(WBTCalibrationLib* lib, double opening3dB, double offset, double requestedCompensation) { return 0; }
		public static double acb(WBTCalibrationLib* lib, double along, double athwart, double beamWidthAlong, double beamWidthAthwart, double offsetAlong, double offsetAthwart) { return 0; }
	}
}
