namespace Lornevia.EchoSounderProcessing.SphereCalculationsMgr
{
    public partial class SphereCalculationsManager
    {
        /// <summary>
        /// TS of the sphere from startFrequency to stopFrequency, evenly spaced, calculated by the
        /// native library. Null when the native object could not be allocated.
        /// </summary>
        private unsafe double[] CalculateTS(double longitudinalSoundSpeed, double transversalSoundSpeed, double density,
            double diameter, double cWater, int startFrequency, int stopFrequency)
        {
            if (sphereCalculationsMgrLib == null)
            {
                return null;
            }

            return SphereCalculationsMgrLib.SphereCalculationsMgrLib.CalculateTS(sphereCalculationsMgrLib, longitudinalSoundSpeed,
                transversalSoundSpeed, density, diameter, cWater, startFrequency, stopFrequency);
        }
    }
}
