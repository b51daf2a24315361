using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The list of calibration spheres and their TS frequency responses.
    /// </summary>
    public interface ISphereCalculations
    {
        /// <summary>
        /// Calculates the TS frequency response of the sphere and sets it in the sphere.
        /// </summary>
        void CalculateFrequencyResponse(ISphere calibrationSphere, double cWater, int startFrequency, int stopFrequency);

        ISphere CreateSphereFromFrequencyResponse(double startFrequency, double stopFrequency, double[] frequencyResponse);

        List<string> GetListOfSphereNames();

        bool AddNewSphere(ISphere sphere);

        bool RemoveSphere(string selectedSphere);

        ISphere GetSphere(string selectedSphere);

        /// <summary>
        /// Saves the list of spheres to the sphere file.
        /// </summary>
        bool SaveConfiguration();

        void SetCalibrationState(int state);
    }
}
