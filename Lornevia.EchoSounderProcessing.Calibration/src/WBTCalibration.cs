/*
 * Wraps a native calibration library held through an unmanaged pointer, passing progress and
 * beam-geometry queries to it and releasing it on disposal. Each query checks the pointer first
 * and returns a fixed fallback (50 for progress, 0 for beam values) when it is null. Dispose frees
 * the native object and nulls the pointer, so later queries take the fallback instead of using
 * freed memory.
 */
using System;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderProcessing.Calibration
{
	/// <summary>
	/// WBT Calibration
	/// </summary>
	public partial class WBTCalibration : IWBTCalibration, IDisposable
	{
		/// <summary>
		/// Null until set and again after DeleteCalibrationLib; every method here checks it before
		/// use.
		/// </summary>
		private unsafe WBTCalibrationLib* _wbtCalibrationLib;

		private ISphere _calibrationSphere;

		private int _pulseForm;

		private ICalculationProgressObserver _observer;

		private double _transducerDepth;

		private unsafe void DeleteCalibrationLib()
		{
			// Copying to a local makes the null check and the calls below use the same pointer
			// value.
			WBTCalibrationLib* lib = _wbtCalibrationLib;
			if (lib != null)
			{
				Module1.ach(lib);
				Module1.delete(lib, 96u);
				// Clearing the field makes a repeated Dispose skip the release.
				_wbtCalibrationLib = null;
			}
		}

		public virtual unsafe int GetCalibrationProgress()
		{
			WBTCalibrationLib* lib = _wbtCalibrationLib;
			if (lib != null)
			{
				return Module1.ace(lib);
			}
			// With no library present, progress reads as 50.
			return 50;
		}

		public virtual unsafe double GetBeamOpening(double opening3dB, double offset, double requestedCompensation)
		{
			WBTCalibrationLib* lib;
			// Stays 0 when no library is present.
			double result = 0;
			lib = _wbtCalibrationLib;
			if (lib != null)
			{
				result = Module1.acc(lib, opening3dB, offset, requestedCompensation);
			}
			return result;
		}

		public virtual unsafe double GetBeamCompensation(double along, double athwart, double beamWidthAlong, double beamWidthAthwart, double offsetAlong, double offsetAthwart)
		{
			WBTCalibrationLib* lib;
			double result = 0;
			lib = _wbtCalibrationLib;
			if (lib != null)
			{
				result = Module1.acb(lib, along, athwart, beamWidthAlong, beamWidthAthwart, offsetAlong, offsetAthwart);
			}
			return result;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Native release happens only on an explicit Dispose; a false argument does nothing
			// here.
			if (disposing)
			{
				DeleteCalibrationLib();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
