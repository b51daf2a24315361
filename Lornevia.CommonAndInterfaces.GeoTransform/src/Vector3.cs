using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// A three-component vector of doubles. Points are row vectors: TransformCoordinate multiplies
    /// the point (X, Y, Z, 1) from the left of the matrix.
    /// </summary>
    public struct Vector3 : IVector3
    {
        public static readonly Vector3 Zero = new Vector3(0, 0, 0);
        public static readonly Vector3 UnitX = new Vector3(1, 0, 0);
        public static readonly Vector3 UnitY = new Vector3(0, 1, 0);
        public static readonly Vector3 UnitZ = new Vector3(0, 0, 1);

        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        public Vector3(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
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

        public IVector3 UnitXVector
        {
            get { return UnitX; }
        }

        public IVector3 UnitYVector
        {
            get { return UnitY; }
        }

        /// <summary>
        /// Rotates the vector by the quaternion (q * v * conjugate(q)).
        /// </summary>
        public static IVector3 Transform(IVector3 vector, IQuaternion rotation)
        {
            // t = 2 (q.xyz x v); v' = v + w t + q.xyz x t
            double tx = 2 * (rotation.Y * vector.Z - rotation.Z * vector.Y);
            double ty = 2 * (rotation.Z * vector.X - rotation.X * vector.Z);
            double tz = 2 * (rotation.X * vector.Y - rotation.Y * vector.X);
            return new Vector3(
                vector.X + rotation.W * tx + (rotation.Y * tz - rotation.Z * ty),
                vector.Y + rotation.W * ty + (rotation.Z * tx - rotation.X * tz),
                vector.Z + rotation.W * tz + (rotation.X * ty - rotation.Y * tx));
        }

        /// <summary>
        /// Transforms the point (X, Y, Z, 1) by the matrix and divides by the resulting W.
        /// </summary>
        public static IVector3 TransformCoordinate(IVector3 coordinate, IMatrix transform)
        {
            var m = (Matrix)transform;
            double x = coordinate.X * m.M11 + coordinate.Y * m.M21 + coordinate.Z * m.M31 + m.M41;
            double y = coordinate.X * m.M12 + coordinate.Y * m.M22 + coordinate.Z * m.M32 + m.M42;
            double z = coordinate.X * m.M13 + coordinate.Y * m.M23 + coordinate.Z * m.M33 + m.M43;
            double w = coordinate.X * m.M14 + coordinate.Y * m.M24 + coordinate.Z * m.M34 + m.M44;
            return new Vector3(x / w, y / w, z / w);
        }
    }
}
