using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common
{
    /// <summary>
    /// Class that holds information about one point in the position history object.
    /// </summary>
    [DataContract]
    public class HistoryPoint
    {
        /// <summary>
        /// Backing fields store what they are given. Latitude, longitude and depth get no range
        /// check.
        /// </summary>
        private double _latitudeRad;
        private double _longitudeRad;
        private double _depth;
        /// <summary>
        /// A raw unsigned count. Its unit and epoch are not set by this class.
        /// </summary>
        private ulong _time;


        /// <summary>
        /// Zero args constructor impossible to remove due to DataMember usage.
        /// </summary>
        public HistoryPoint()
        {
        }

        /// <summary>
        /// Constructor with parameters.
        /// </summary>
        /// <param name="latitudeRad">Transducer latitude in radians.</param>
        /// <param name="longitudeRad">Transducer longitude in radians.</param>
        /// <param name="depth">Transducer depth in meters.</param>
        /// <param name="time">Time this position was recorded.</param>
        public HistoryPoint(double latitudeRad, double longitudeRad, double depth, ulong time)
        {
            // The constructor and setters expect radians, so degrees must be converted first. For
            // example, 90 degrees is about 1.5708 rad.
            _latitudeRad = latitudeRad;
            _longitudeRad = longitudeRad;
            _depth = depth;
            _time = time;
        }

        /// <summary>
        /// property holding latitude in radians
        /// </summary>
        [DataMember]
        public double LatitudeRad
        {
            get { return _latitudeRad; }
            set { _latitudeRad = value; }
        }
        /// <summary>
        /// property holding longitude in radians
        /// </summary>
        [DataMember]
        public double LongitudeRad
        {
            get { return _longitudeRad; }
            set { _longitudeRad = value; }
        }
        /// <summary>
        /// property holding depth in meters
        /// </summary>
        [DataMember]
        public double Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }
        /// <summary>
        /// property holding time in long format
        /// </summary>
        [DataMember]
        public ulong Time
        {
            // The setter is public because the serializer fills this member after the
            // zero-argument constructor.
            get { return _time; }
            set { _time = value; }
        }
    }
}
