/*
 * Value types for geographic positions: a latitude and longitude pair, and a 3D variant that adds
 * depth. Both are mutable structs, so changing a copy, such as a value taken from a list, leaves
 * the original untouched.
 */
using System.Diagnostics;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public struct GeoPos
    {
        private double _latitude;
        private double _longitude;


        public GeoPos(double latitude, double longitude)
        {
            _latitude = latitude;
            _longitude = longitude;
        }

        public double Latitude { set { _latitude = value; } get { return _latitude; } }
        public double Longitude { set { _longitude = value; } get { return _longitude; } }


    }

    /// <summary>
    /// The debugger display multiplies latitude and longitude by 180/3.1415926, so it expects
    /// radians and shows degrees. For example, a stored 1.0 shows as about 57.3.
    /// </summary>
    [DebuggerDisplay("Latitude = {Latitude * 180/3.1415926}, Longitude = {Longitude * 180/3.1415926}, Depth = {Depth}")]
    public struct GeoPos3D
    {
        private double _latitude;
        private double _longitude;
        private double _depth;


        public GeoPos3D(double latitude, double longitude, double depth)
        {
            _latitude = latitude;
            _longitude = longitude;
            _depth = depth;
        }

        public double Latitude { set { _latitude = value; } get { return _latitude; } }
        public double Longitude { set { _longitude = value; } get { return _longitude; } }
        public double Depth { set { _depth = value; } get { return _depth; } }

    }
}
