/*
 * Maps a double onto an integer level from 0 to Levels-1, scaling either linearly or by natural
 * logarithm between a minimum and a maximum. The constructor checks the range, picks the scaling
 * function and stores the transformed bounds. Level then places each input by its position between
 * those bounds and counts how many inputs land on each level. The static dB helper is separate
 * from the level mapping.
 */
using System;

namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Class to convert from Double (presumed a dB-value) to a Level value (0 to Levels-1)
    /// </summary>
    public class Double2LevelConverter
    {
        public enum ScaleMethodType { Logarithmic, Linear };
        private delegate double function(double d);

        int levels;
        double minimum;
        double maximum;

        /// <summary>
        /// Bounds passed through the scaling function once, so Level only transforms its input.
        /// </summary>
        double fminimum;
        double fmaximum;
        double fdiff;

        ScaleMethodType scaleMethod;
        function f;
        
        // number of values converted to each level
        long[] statistics;

        public static double dB(double d)
        {
            // Amplitude ratio in decibels; for example, d = 10 gives 20 * 1 = 20.
            return 20 * Math.Log10(d);
        }

        public Double2LevelConverter(ScaleMethodType ScaleMethod, int Levels, double Min, double Max)
        {
            // At least three levels and a non-empty range are required, otherwise
            // ArgumentOutOfRangeException is thrown.
            if (Levels < 3 || Min >= Max)
            {
                throw new ArgumentOutOfRangeException();
            }
            scaleMethod = ScaleMethod;
            if (scaleMethod == ScaleMethodType.Logarithmic)
            {
                f = LogarithmicFunction;
            }
            else
            {
                f = LinearFunction;
            }

            // The natural logarithm of zero or a negative minimum would give -Infinity or NaN, so
            // logarithmic scaling needs Min > 0.
            if (scaleMethod == ScaleMethodType.Logarithmic && Min <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            levels = Levels;
            minimum = Min;
            maximum = Max;

            fminimum = f(minimum);
            fmaximum = f(maximum);
            fdiff = fmaximum - fminimum;

            statistics = new long[levels];
            for (int i=0; i<levels; i++)
            {
                statistics[i] = 0;
            }
        }

        public uint Level(double d)
        {
            // Values below the range are clamped to level 0.
            if (d < minimum)
            {
                statistics[0]++;
                return 0;
            }
            // Because the division below stays under 1 for d < maximum, it truncates to at most
            // Levels-2, so the top level is reached only here.
            if (d >= maximum)
            {
                statistics[levels - 1]++;
                return (uint)(levels - 1);
            }
            double w = f(d) - fminimum;

            // Linear, 5 levels, 0..100, d = 50: 50/100*4 = 2. Logarithmic, 3 levels, 1..100, d =
            // 10: ln10/ln100*2 = 1.
            uint level = (uint)(w / fdiff * (levels - 1));
            statistics[level]++;
            return level;
        }

        double LogarithmicFunction(double x)
        {
            return Math.Log(x);
        }
        double LinearFunction(double x)
        {
            return x;
        }
    }
}
