// Stand-in for the core's native sphere calculations (a host). The native library computes the TS of an
// elastic sphere; this stand-in gives the plain geometric TS of a large rigid sphere, 10 log10(a^2 / 4),
// the same at every frequency. The numbers are the stand-in's, not the sphere model's.
using System;

namespace SphereCalculations
{
    /// <summary>
    /// Target strength of a sphere over a frequency range.
    /// </summary>
    public static class TargetStrength
    {
        public const int FrequencyStep = 100;

        /// <summary>
        /// TS values evenly spaced from startFrequency to stopFrequency, both included, about FrequencyStep Hz apart.
        /// </summary>
        public static double[] Calculate(double longitudinalSoundSpeed, double transversalSoundSpeed, double density,
            double diameter, double cWater, int startFrequency, int stopFrequency)
        {
            double radius = diameter / 2.0;
            double ts = 10.0 * Math.Log10(radius * radius / 4.0);
            double[] response = new double[(stopFrequency - startFrequency) / FrequencyStep + 1];
            for (int i = 0; i < response.Length; i++)
            {
                response[i] = ts;
            }
            return response;
        }
    }
}
