using System;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Spreads the distance run at the current speed between two samples over log pulses of at
    /// most PulseDistance nautical miles each (at least two per span).
    /// </summary>
    internal class LogPulseCalculator : ILogPulseCalculator
    {
        /// <summary> Metres in a nautical mile </summary>
        private const double MetresPerNauticalMile = 1852.0;

        /// <summary> Longest distance of one pulse [nm] </summary>
        internal const double PulseDistance = 0.01;

        /// <summary> Largest step between two distance samples that is believed [nm] </summary>
        internal const double MaxDistanceStep = 1.0;

        public double Distance { get; set; }

        public double Speed { get; set; }

        public ulong Time { get; set; }

        public Func<ulong, double, double, double> PulseLogSetter { get; set; }

        /// <summary>
        /// A distance that goes back or jumps more than MaxDistanceStep from the current one is
        /// taken as coming from a faulty position.
        /// </summary>
        public bool IsNewDistanceValid(double newDistance)
        {
            var step = newDistance - Distance;
            return step >= 0 && step <= MaxDistanceStep;
        }

        public void Reset(ulong currentTime, double currentDistance, double currentSpeed)
        {
            Time = currentTime;
            Distance = currentDistance;
            Speed = currentSpeed;
        }

        public void GenerateLogPulses(ulong currentTime, double timeSpanSinseLastSample, double initialDistance)
        {
            if (timeSpanSinseLastSample <= 0 || currentTime <= Time)
                return;

            var travelled = Speed * timeSpanSinseLastSample / MetresPerNauticalMile;
            var pulses = Math.Max(2, (int)Math.Ceiling(Math.Abs(travelled) / PulseDistance));
            var pulseDistance = travelled / pulses;
            var span = currentTime - Time;

            for (var i = 1; i <= pulses; i++)
            {
                var pulseTime = Time + (ulong)(span * (double)i / pulses);
                PulseLogSetter?.Invoke(pulseTime, pulseDistance, initialDistance + pulseDistance * i);
            }

            Time = currentTime;
            Distance = initialDistance + travelled;
        }
    }
}
