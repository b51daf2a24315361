/*
 * Stores a rotation as four doubles and converts between it and axis-angle, vector pairs and
 * rotation matrices; Matrix.RotationQuaternion does the reverse of RotationMatrix here. Unlike
 * Matrix the struct is mutable: Conjugate, Invert and Normalize change the components in place, so
 * calling them on a copy leaves the original unchanged. The static builders return unit
 * quaternions, which the matrix conversion expects.
 */
using System;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// A rotation quaternion of doubles (X, Y, Z vector part, W scalar part). As with Matrix, the
    /// product a * b is the rotation a followed by the rotation b.
    /// </summary>
    public struct Quaternion : IQuaternion
    {
        /// <summary>
        /// No rotation: zero vector part and a W of 1, so IsIdentity is true and Angle is 0.
        /// </summary>
        public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// Limit below which a vector part or a W counts as zero, in Angle, Axis and
        /// RotationBetween.
        /// </summary>
        private const double ZeroTolerance = 1e-12;

        /// <summary>
        /// Not readonly: the setters, the indexer and the in-place operations write these fields.
        /// </summary>
        private double _x;
        private double _y;
        private double _z;
        private double _w;

        public Quaternion(double x, double y, double z, double w)
        {
            _x = x;
            _y = y;
            _z = z;
            _w = w;
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public double Z
        {
            get { return _z; }
            set { _z = value; }
        }

        public double W
        {
            get { return _w; }
            set { _w = value; }
        }

        public bool IsIdentity
        {
            // Exact comparison, so RotationAxis with angle 0 is identity but a value carrying
            // rounding error is not.
            get { return _x == 0 && _y == 0 && _z == 0 && _w == 1; }
        }

        public bool IsNormalized
        {
            get { return Math.Abs(LengthSquared() - 1) < 1e-6; }
        }

        public double Angle
        {
            get
            {
                // A vanishing vector part means no rotation, whatever W is.
                if (_x * _x + _y * _y + _z * _z < ZeroTolerance)
                {
                    return 0;
                }
                // W is cos(angle/2), clamped into -1..1 so rounding cannot make Acos return NaN.
                // For example, a W of 0 gives pi, and results lie in 0..2pi.
                return 2 * Math.Acos(Math.Max(-1, Math.Min(1, _w)));
            }
        }

        public IVector3 Axis
        {
            get
            {
                double length = Math.Sqrt(_x * _x + _y * _y + _z * _z);
                if (length < ZeroTolerance)
                {
                    // With no vector part the axis is undefined; X is returned so callers still
                    // get a unit vector.
                    return Vector3.UnitX;
                }
                return new Vector3(_x / length, _y / length, _z / length);
            }
        }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return _x;
                    case 1: return _y;
                    case 2: return _z;
                    case 3: return _w;
                }
                throw new ArgumentOutOfRangeException("index");
            }
            set
            {
                switch (index)
                {
                    case 0: _x = value; break;
                    case 1: _y = value; break;
                    case 2: _z = value; break;
                    case 3: _w = value; break;
                    default: throw new ArgumentOutOfRangeException("index");
                }
            }
        }

        public void Conjugate()
        {
            // For a unit quaternion the conjugate is also the inverse, the same rotation reversed.
            _x = -_x;
            _y = -_y;
            _z = -_z;
        }

        public void Invert()
        {
            // Conjugate divided by the squared length, so non-unit quaternions invert too. An
            // all-zero quaternion divides zero by zero and gives NaN.
            double lengthSquared = LengthSquared();
            _x = -_x / lengthSquared;
            _y = -_y / lengthSquared;
            _z = -_z / lengthSquared;
            _w = _w / lengthSquared;
        }

        public double Length()
        {
            return Math.Sqrt(LengthSquared());
        }

        public double LengthSquared()
        {
            return _x * _x + _y * _y + _z * _z + _w * _w;
        }

        public void Normalize()
        {
            // A zero length leaves NaN components.
            double length = Length();
            _x /= length;
            _y /= length;
            _z /= length;
            _w /= length;
        }

        public double[] ToArray()
        {
            return new[] { _x, _y, _z, _w };
        }

        public override string ToString()
        {
            return ToString(null, CultureInfo.CurrentCulture);
        }

        public string ToString(string format)
        {
            return ToString(format, CultureInfo.CurrentCulture);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return ToString(null, formatProvider);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Formats each component with the given format and provider, giving X:0 Y:0 Z:0 W:1
            // for Identity.
            return string.Format(formatProvider, "X:{0} Y:{1} Z:{2} W:{3}", _x.ToString(format, formatProvider),
                _y.ToString(format, formatProvider), _z.ToString(format, formatProvider), _w.ToString(format, formatProvider));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mixes the four component hashes in X, Y, Z, W order.
                int hash = _x.GetHashCode();
                hash = (hash * 397) ^ _y.GetHashCode();
                hash = (hash * 397) ^ _z.GetHashCode();
                return (hash * 397) ^ _w.GetHashCode();
            }
        }

        public bool Equals(IQuaternion other)
        {
            // Exact component comparison against any IQuaternion implementation; null or a
            // non-quaternion object gives false.
            return other != null && other.X == _x && other.Y == _y && other.Z == _z && other.W == _w;
        }

        public override bool Equals(object value)
        {
            return Equals(value as IQuaternion);
        }

        /// <summary>
        /// The rotation about the axis (normalized here) by angle radians, right-handed.
        /// </summary>
        public static IQuaternion RotationAxis(IVector3 axis, double angle)
        {
            // The axis must be non-zero, since its length divides the sine. For example, axis (0,
            // 0, 2) and angle pi give s = 0.5 and the quaternion (0, 0, 1, 0).
            double length = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double s = Math.Sin(angle / 2) / length;
            return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, Math.Cos(angle / 2));
        }

        /// <summary>
        /// The shortest rotation that turns the direction of v1 onto the direction of v2, about
        /// their cross product. Opposite vectors turn half a circle about an axis normal to v1.
        /// </summary>
        public static IQuaternion RotationBetween(IVector3 v1, IVector3 v2)
        {
            // Here q = (v1 x v2, |v1||v2| + v1·v2): the vector part is |v1||v2| sin t times the
            // axis and W is |v1||v2|(1 + cos t), which normalizes to the half-angle form. For
            // example, (1, 0, 0) to (0, 1, 0) gives (0, 0, 1, 1), 90 degrees about Z.
            double dot = v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
            double lengths = Math.Sqrt((v1.X * v1.X + v1.Y * v1.Y + v1.Z * v1.Z) * (v2.X * v2.X + v2.Y * v2.Y + v2.Z * v2.Z));
            var q = new Quaternion(v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X,
                lengths + dot);
            // The limit scales with the vector lengths, so the test does not depend on their size.
            // For example, (1, 0, 0) and (-1, 0, 0) give W 0 and take the first branch, half a
            // circle about Y.
            if (q.W < ZeroTolerance * lengths)
            {
                // Opposite directions: any axis normal to v1 will do.
                q = Math.Abs(v1.X) > Math.Abs(v1.Z)
                    ? new Quaternion(-v1.Y, v1.X, 0, 0)
                    : new Quaternion(0, -v1.Z, v1.Y, 0);
            }
            // A zero-length input leaves every component zero here, so Normalize divides by zero
            // and returns NaN components.
            q.Normalize();
            return q;
        }

        /// <summary>
        /// The rotation of a (scale-free) rotation matrix.
        /// </summary>
        public IQuaternion RotationMatrix(IMatrix matrix)
        {
            // Reads only the argument, never this quaternion; the matrix must be a Matrix or the
            // cast throws.
            var m = (Matrix)matrix;
            double trace = m.M11 + m.M22 + m.M33;
            // For a unit rotation trace = 4W² - 1, so s = 2|W| and half = 1/(4W). For example, the
            // identity has trace 3 and s 2, and yields (0, 0, 0, 1).
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1);
                double half = 0.5 / s;
                return new Quaternion((m.M23 - m.M32) * half, (m.M31 - m.M13) * half, (m.M12 - m.M21) * half, s * 0.5);
            }
            // Otherwise the largest diagonal entry picks which component comes from the square
            // root, keeping s away from zero so half stays finite.
            if (m.M11 >= m.M22 && m.M11 >= m.M33)
            {
                double s = Math.Sqrt(1 + m.M11 - m.M22 - m.M33);
                double half = 0.5 / s;
                return new Quaternion(0.5 * s, (m.M12 + m.M21) * half, (m.M13 + m.M31) * half, (m.M23 - m.M32) * half);
            }
            if (m.M22 > m.M33)
            {
                double s = Math.Sqrt(1 + m.M22 - m.M11 - m.M33);
                double half = 0.5 / s;
                return new Quaternion((m.M21 + m.M12) * half, 0.5 * s, (m.M32 + m.M23) * half, (m.M31 - m.M13) * half);
            }
            else
            {
                double s = Math.Sqrt(1 + m.M33 - m.M11 - m.M22);
                double half = 0.5 / s;
                return new Quaternion((m.M31 + m.M13) * half, (m.M32 + m.M23) * half, 0.5 * s, (m.M12 - m.M21) * half);
            }
        }

        /// <summary>
        /// Ignores this quaternion's own value and rotates v by q.
        /// </summary>
        public IVector3 RotateVector(IVector3 v, IQuaternion q)
        {
            return Vector3.Transform(v, q);
        }

        IQuaternion IQuaternion.RotationBetween(IVector3 v1, IVector3 v2)
        {
            return RotationBetween(v1, v2);
        }

        IQuaternion IQuaternion.RotationAxis(IVector3 axis, double angle)
        {
            return RotationAxis(axis, angle);
        }

        /// <summary>
        /// The rotation left followed by the rotation right (the Hamilton product right * left).
        /// </summary>
        public static Quaternion operator *(Quaternion left, Quaternion right)
        {
            return new Quaternion(
                right._w * left._x + left._w * right._x + (right._y * left._z - right._z * left._y),
                right._w * left._y + left._w * right._y + (right._z * left._x - right._x * left._z),
                right._w * left._z + left._w * right._z + (right._x * left._y - right._y * left._x),
                right._w * left._w - (right._x * left._x + right._y * left._y + right._z * left._z));
        }
    }
}
