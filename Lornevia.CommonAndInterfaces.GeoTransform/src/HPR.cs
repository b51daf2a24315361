namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// Heading, pitch and roll in radians, in a frame with X forward (north), Y to starboard
    /// (east) and Z down. Positive heading turns the bow to starboard, positive pitch lifts the
    /// bow and positive roll lowers the starboard side.
    /// </summary>
    public struct HPR
    {
        private readonly double _heading;
        private readonly double _pitch;
        private readonly double _roll;

        public HPR(double heading, double pitch, double roll)
        {
            _heading = heading;
            _pitch = pitch;
            _roll = roll;
        }

        public double Heading
        {
            get { return _heading; }
        }

        public double Pitch
        {
            get { return _pitch; }
        }

        public double Roll
        {
            get { return _roll; }
        }
    }
}
