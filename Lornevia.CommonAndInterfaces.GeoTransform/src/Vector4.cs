/*
 * Holds four doubles fixed at construction and exposes them read-only through IVector4; the struct
 * has no arithmetic of its own, so any math on the values happens in the code that reads X, Y, Z
 * and W.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// A four-component vector of doubles, such as one row of a Matrix.
    /// </summary>
    public struct Vector4 : IVector4
    {
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;
        private readonly double _w;

        /// <summary>
        /// A default-constructed Vector4 bypasses this constructor, so all four components are
        /// zero.
        /// </summary>
        public Vector4(double x, double y, double z, double w)
        {
            _x = x;
            _y = y;
            _z = z;
            _w = w;
        }

        public double X
        {
            get { return _x; }
        }

        public double Y
        {
            get { return _y; }
        }

        public double Z
        {
            get { return _z; }
        }

        public double W
        {
            get { return _w; }
        }
    }
}
