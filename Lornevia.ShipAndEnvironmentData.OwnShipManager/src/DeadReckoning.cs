using System;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Extrapolates the position from the last known one (Latitude and Longitude with their
    /// timestamps) along the course at the speed over ground (from the along and athwart
    /// components). With a Navigation set, each calculation first takes the navigation's position
    /// (when valid), speeds and course; when the position is lost the last valid one is kept and
    /// extrapolated further. While started, the position is recalculated every second.
    /// </summary>
    public class DeadReckoning : IDeadReckoning
    {
        /// <summary> Mean earth radius [m] </summary>
        private const double EarthRadius = 6371000.0;

        /// <summary> FILETIME ticks per second </summary>
        private const double TicksPerSecond = 1.0e7;

        private readonly IPeriodicTaskRunner _runner;
        private Action<double, double, ulong> _callback;
        private int _debug;

        public DeadReckoning() : this(new PeriodicTaskRunner())
        {
        }

        public DeadReckoning(IPeriodicTaskRunner runner)
        {
            _runner = runner;
            Latitude = new DoubleParameterValue("Latitude");
            Longitude = new DoubleParameterValue("Longitude");
        }

        public DoubleParameterValue Latitude { get; set; }

        public DoubleParameterValue Longitude { get; set; }

        public double SpeedAlong { get; set; }

        public double SpeedAthwart { get; set; }

        public double SpeedVertical { get; set; }

        public double Course { get; set; }

        public INavigation Navigation { get; set; }

        public int Debug
        {
            set { _debug = value; }
        }

        public bool Start(Action<double, double, ulong> callback)
        {
            _callback = callback;
            return _runner.Start(Update);
        }

        public bool Stop()
        {
            _callback = null;
            return _runner.Stop();
        }

        /// <summary>
        /// False, with the last known position, while no position with a time is known.
        /// </summary>
        public bool CalculatePosition(ulong positionRequestTime, out double lat, out double lon)
        {
            TakeNavigationValues();

            lat = Latitude.Value;
            lon = Longitude.Value;
            var fixTime = Latitude.Timestamp;
            if (fixTime == 0)
                return false;

            // Seconds since the fix, negative for a time before it.
            var seconds = positionRequestTime >= fixTime
                ? (positionRequestTime - fixTime) / TicksPerSecond
                : -((fixTime - positionRequestTime) / TicksPerSecond);

            var speed = Math.Sqrt(SpeedAlong * SpeedAlong + SpeedAthwart * SpeedAthwart);
            var distance = speed * seconds;
            var course = Course * Math.PI / 180.0;
            var latRad = lat * Math.PI / 180.0;

            lat += distance * Math.Cos(course) / EarthRadius * 180.0 / Math.PI;
            lon += distance * Math.Sin(course) / (EarthRadius * Math.Cos(latRad)) * 180.0 / Math.PI;

            if (_debug > 0)
            {
                MsgLog.LogDebugMessage(string.Format("DeadReckoning: {0} s from fix, {1} m along {2} deg", seconds, distance, Course));
            }
            return true;
        }

        private void TakeNavigationValues()
        {
            var navigation = Navigation;
            if (navigation == null)
                return;

            var position = navigation.CurrentPositionWithTimeStamp;
            if (position.Value.IsValidSurfacePosition)
            {
                Latitude.TimedUpdate(position.Value.SurfacePosition.Latitude, position.TimeStamp);
                Longitude.TimedUpdate(position.Value.SurfacePosition.Longitude, position.TimeStamp);
            }
            SpeedAlong = navigation.SpeedAlong;
            SpeedAthwart = navigation.SpeedAthwart;
            SpeedVertical = navigation.SpeedVertical;
            Course = navigation.CurrentCourse;
        }

        private void Update(ulong time)
        {
            double lat, lon;
            var callback = _callback;
            if (callback != null && CalculatePosition(time, out lat, out lon))
            {
                callback(lat, lon, time);
            }
        }
    }
}
