/*
 * Runs a calibration from single-target data. Each target can be checked against an allowed
 * deviation. PerformCalibration takes the beam widths, offsets, frequency spacing and equivalent
 * beam angle, and returns a list of results. GetCalibrationProgress can be polled while the
 * calibration runs.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWBTCalibration
    {
        bool VerifyDeviation(ISingleTargetData singleTargetData, double maxAllowedDeviation);

        List<WBTCalibrationResult> PerformCalibration(IEnumerable<ISingleTargetData> singleTargets, double beamWidthAlong,
                double beamWidthAthwart, double offsetAlong, double offsetAthwart, double calibrationFrequencySpacing, double equivalentBeamAngle);

        int GetCalibrationProgress();

        List<int> SelectFrequencyPoints(double calibrationFrequencySpacing, int numFrequencies);

        double GetBeamOpening(double opening3dB, double offset, double requestedCompensation);

        double GetBeamCompensation(double along, double athwart,
            double beamWidthAlong, double beamWidthAthwart,
            double offsetAlong, double offsetAthwart);
    }
}
