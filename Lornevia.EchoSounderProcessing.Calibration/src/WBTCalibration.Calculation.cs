using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderProcessing.Calibration
{
	public partial class WBTCalibration
	{
		/// <summary>
		/// Calibration against the given sphere with the given pulse form; progress goes to the observer
		/// and to the native library, which Dispose releases.
		/// </summary>
		public unsafe WBTCalibration(ISphere calibrationSphere, int pulseForm, ICalculationProgressObserver observer, double transducerDepth)
		{
			_wbtCalibrationLib = Module1.@new(96u);
			_calibrationSphere = calibrationSphere;
			_pulseForm = pulseForm;
			_observer = observer;
			_transducerDepth = transducerDepth;
		}

		/// <summary>
		/// Compares the target's compensated TS with the sphere's TS at each frequency of its response
		/// (at the centre frequency when it has none).
		/// </summary>
		public virtual bool VerifyDeviation(ISingleTargetData singleTargetData, double maxAllowedDeviation)
		{
			if (!singleTargetData.FrequencyResponseAvailable)
			{
				double centreFrequency = (singleTargetData.FrequencyMin + singleTargetData.FrequencyMax) / 2.0;
				return Math.Abs(singleTargetData.TsComp - GetSphereTs(centreFrequency)) <= maxAllowedDeviation;
			}

			float[] response = singleTargetData.CompensatedFrequencyResponse;
			for (int i = 0; i < response.Length; i++)
			{
				double deviation = response[i] - GetSphereTs(GetFrequency(singleTargetData, i));
				if (Math.Abs(deviation) > maxAllowedDeviation)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// For each selected frequency point: the targets' beam compensated TS against the sphere's TS
		/// gives the gain adjustment (half the mean TS error) and the RMS error around that mean.
		/// Suspended targets, targets without frequency response and, per point, targets outside the
		/// maximum beam compensation are left out.
		/// </summary>
		public virtual List<WBTCalibrationResult> PerformCalibration(IEnumerable<ISingleTargetData> singleTargets, double beamWidthAlong,
				double beamWidthAthwart, double offsetAlong, double offsetAthwart, double calibrationFrequencySpacing, double equivalentBeamAngle)
		{
			List<WBTCalibrationResult> results = new List<WBTCalibrationResult>();
			List<ISingleTargetData> targets = new List<ISingleTargetData>();
			foreach (ISingleTargetData target in singleTargets)
			{
				if (!target.IsSuspended && target.FrequencyResponseAvailable)
				{
					targets.Add(target);
				}
			}
			if (targets.Count == 0)
			{
				return results;
			}

			ISingleTargetData first = targets[0];
			int numFrequencies = first.UncompensatedFrequencyResponse.Length;
			double frequencyStep = GetFrequency(first, 1) - GetFrequency(first, 0);
			double pointSpacing = (numFrequencies > 1) ? calibrationFrequencySpacing / frequencyStep : 1.0;
			List<int> frequencyPoints = SelectFrequencyPoints(pointSpacing, numFrequencies);

			for (int p = 0; p < frequencyPoints.Count; p++)
			{
				int index = frequencyPoints[p];
				double frequency = GetFrequency(first, index);
				double sphereTs = GetSphereTs(frequency);

				List<double> errors = new List<double>();
				foreach (ISingleTargetData target in targets)
				{
					if (target.WithinMaxBeamCompensation != null && target.WithinMaxBeamCompensation[index] == 0)
					{
						continue;
					}
					double compensation = GetBeamCompensation(target.Along, target.Athwart, beamWidthAlong, beamWidthAthwart, offsetAlong, offsetAthwart);
					errors.Add(target.UncompensatedFrequencyResponse[index] + compensation - sphereTs);
				}

				if (errors.Count > 0)
				{
					double mean = 0.0;
					foreach (double error in errors)
					{
						mean += error;
					}
					mean /= errors.Count;

					double sumOfSquares = 0.0;
					foreach (double error in errors)
					{
						sumOfSquares += (error - mean) * (error - mean);
					}

					WBTCalibrationResult result = new WBTCalibrationResult();
					result.Frequency = frequency;
					result.FrequencyIndex = index;
					// TS holds the gain twice (transmit and receive), so the gain takes half the TS error.
					result.GainAdjust = mean / 2.0;
					result.TsRmsError = Math.Sqrt(sumOfSquares / errors.Count);
					result.AlongBeamwidth = beamWidthAlong;
					result.AthwartBeamwidth = beamWidthAthwart;
					result.AlongOffset = offsetAlong;
					result.AthwartOffset = offsetAthwart;
					results.Add(result);
				}

				int progress = (p + 1) * 100 / frequencyPoints.Count;
				SetCalibrationProgress(progress);
				if (_observer != null)
				{
					_observer.NotifyCalculationProgressObserver(progress);
				}
			}
			return results;
		}

		private unsafe void SetCalibrationProgress(int progress)
		{
			if (_wbtCalibrationLib != null)
			{
				Module1.SetCalibrationProgress(_wbtCalibrationLib, progress);
			}
		}

		/// <summary>
		/// Indices 0, s, 2s, ... (rounded) below numFrequencies, s being the spacing in frequency points.
		/// </summary>
		public virtual List<int> SelectFrequencyPoints(double calibrationFrequencySpacing, int numFrequencies)
		{
			List<int> frequencyPoints = new List<int>();
			double spacing = Math.Max(1.0, calibrationFrequencySpacing);
			for (int k = 0; ; k++)
			{
				int index = (int)Math.Round(k * spacing);
				if (index >= numFrequencies)
				{
					break;
				}
				frequencyPoints.Add(index);
			}
			return frequencyPoints;
		}

		// frequency of point index of the target's response, evenly spaced from FrequencyMin to FrequencyMax
		private static double GetFrequency(ISingleTargetData target, int index)
		{
			int numFrequencies = target.FrequencyResponseAvailable ? target.UncompensatedFrequencyResponse.Length : 1;
			if (numFrequencies < 2)
			{
				return target.FrequencyMin;
			}
			return target.FrequencyMin + index * ((double)target.FrequencyMax - target.FrequencyMin) / (numFrequencies - 1);
		}

		// sphere TS at the frequency, linearly interpolated in the sphere's frequency response
		private double GetSphereTs(double frequency)
		{
			double[] response = _calibrationSphere.FrequencyResponse;
			if (response.Length == 1)
			{
				return response[0];
			}
			double start = _calibrationSphere.FrequencyResponseStartFrequency;
			double step = (_calibrationSphere.FrequencyResponseEndFrequency - start) / (response.Length - 1);
			double position = Math.Min(Math.Max((frequency - start) / step, 0.0), response.Length - 1);
			int lower = Math.Min((int)position, response.Length - 2);
			double fraction = position - lower;
			return response[lower] + fraction * (response[lower + 1] - response[lower]);
		}
	}
}
