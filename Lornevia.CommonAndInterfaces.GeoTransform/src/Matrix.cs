/*
 * Holds an immutable 4x4 transform and builds the standard ones: translation, rotation about each
 * axis, rotation from a quaternion, and scale-rotate-translate. Transforms are combined with the *
 * operator, which expands both matrices through ToArray into row-major arrays and rebuilds the
 * product with the array constructor. Invert and Decompose work the other way, undoing a transform
 * or splitting it into its factors. Multiply and Invert cast their IMatrix argument to Matrix, so
 * another IMatrix implementation raises InvalidCastException.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// A 4x4 transform of doubles for row vectors: a point (x, y, z, 1) is multiplied from the
    /// left, so in A * B the transform A is applied first, and the translation is in the fourth
    /// row (M41, M42, M43). Rotations are right-handed: RotationZ(a) turns X towards Y.
    /// </summary>
    public struct Matrix : IMatrix
    {
        /// <summary>
        /// Shared identity transform, handed out by IdentityMatrix. Decompose of it gives unit
        /// scale, the identity rotation and zero translation.
        /// </summary>
        public static readonly Matrix Identity = new Matrix(
            1, 0, 0, 0,
            0, 1, 0, 0,
            0, 0, 1, 0,
            0, 0, 0, 1);

        /// <summary>
        /// Readonly, so every operation returns a new Matrix instead of changing this one; the
        /// first digit is the row and the second the column.
        /// </summary>
        private readonly double _m11;
        private readonly double _m12;
        private readonly double _m13;
        private readonly double _m14;
        private readonly double _m21;
        private readonly double _m22;
        private readonly double _m23;
        private readonly double _m24;
        private readonly double _m31;
        private readonly double _m32;
        private readonly double _m33;
        private readonly double _m34;
        private readonly double _m41;
        private readonly double _m42;
        private readonly double _m43;
        private readonly double _m44;

        public Matrix(
            double m11, double m12, double m13, double m14,
            double m21, double m22, double m23, double m24,
            double m31, double m32, double m33, double m34,
            double m41, double m42, double m43, double m44)
        {
            _m11 = m11;
            _m12 = m12;
            _m13 = m13;
            _m14 = m14;
            _m21 = m21;
            _m22 = m22;
            _m23 = m23;
            _m24 = m24;
            _m31 = m31;
            _m32 = m32;
            _m33 = m33;
            _m34 = m34;
            _m41 = m41;
            _m42 = m42;
            _m43 = m43;
            _m44 = m44;
        }

        /// <summary>
        /// The sixteen values row by row (M11, M12, ..., M44).
        /// </summary>
        public Matrix(double[] values)
        {
            // The array must hold at least sixteen elements or indexing throws; any elements past
            // the sixteenth are ignored.
            _m11 = values[0];
            _m12 = values[1];
            _m13 = values[2];
            _m14 = values[3];
            _m21 = values[4];
            _m22 = values[5];
            _m23 = values[6];
            _m24 = values[7];
            _m31 = values[8];
            _m32 = values[9];
            _m33 = values[10];
            _m34 = values[11];
            _m41 = values[12];
            _m42 = values[13];
            _m43 = values[14];
            _m44 = values[15];
        }

        public double M11 { get { return _m11; } }
        public double M12 { get { return _m12; } }
        public double M13 { get { return _m13; } }
        public double M14 { get { return _m14; } }
        public double M21 { get { return _m21; } }
        public double M22 { get { return _m22; } }
        public double M23 { get { return _m23; } }
        public double M24 { get { return _m24; } }
        public double M31 { get { return _m31; } }
        public double M32 { get { return _m32; } }
        public double M33 { get { return _m33; } }
        public double M34 { get { return _m34; } }
        public double M41 { get { return _m41; } }
        public double M42 { get { return _m42; } }
        public double M43 { get { return _m43; } }
        public double M44 { get { return _m44; } }

        public IVector4 Row4
        {
            // The fourth row, which holds the translation in M41..M43 and the homogeneous weight
            // in M44.
            get { return new Vector4(M41, M42, M43, M44); }
        }

        public IMatrix IdentityMatrix
        {
            get { return Identity; }
        }

        public IMatrix Multiply(IMatrix matrix)
        {
            // The result is this transform followed by the argument.
            return this * (Matrix)matrix;
        }

        /// <summary>
        /// Splits an affine transform into scaling, rotation and translation, the factors that
        /// AffineTransformation joins again. Returns false when a scale is zero, so there is no
        /// rotation to take.
        /// </summary>
        public bool Decompose(out IVector3 scale, out IQuaternion rotation, out IVector3 translation)
        {
            // The fourth row is the translation because points are row vectors.
            translation = new Vector3(M41, M42, M43);
            // Each of the first three rows is a transformed axis, so its length is that axis's
            // scale. For example, AffineTransformation(2, identity, (1, 2, 3)) gives rows of
            // length 2, scale (2, 2, 2) and translation (1, 2, 3).
            double sx = Math.Sqrt(M11 * M11 + M12 * M12 + M13 * M13);
            double sy = Math.Sqrt(M21 * M21 + M22 * M22 + M23 * M23);
            double sz = Math.Sqrt(M31 * M31 + M32 * M32 + M33 * M33);
            scale = new Vector3(sx, sy, sz);
            // A zero-length row cannot be divided out below. Scale and translation are still set,
            // and the rotation falls back to identity.
            if (sx == 0 || sy == 0 || sz == 0)
            {
                rotation = Quaternion.Identity;
                return false;
            }

            // Dividing each row by its scale leaves a pure rotation for RotationMatrix, which
            // expects no scale; the translation row is reset to 0, 0, 0, 1.
            var rotationMatrix = new Matrix(
                M11 / sx, M12 / sx, M13 / sx, 0,
                M21 / sy, M22 / sy, M23 / sy, 0,
                M31 / sz, M32 / sz, M33 / sz, 0,
                0, 0, 0, 1);
            // RotationMatrix reads only its argument, so Identity serves just as the receiver for
            // the call.
            rotation = Quaternion.Identity.RotationMatrix(rotationMatrix);
            return true;
        }

        public static IMatrix Translation(double x, double y, double z)
        {
            // Example: the point (1, 0, 0, 1) times Translation(5, 6, 7) picks up the fourth row
            // and becomes (6, 6, 7, 1).
            return new Matrix(
                1, 0, 0, 0,
                0, 1, 0, 0,
                0, 0, 1, 0,
                x, y, z, 1);
        }

        public static IMatrix Translation(IVector3 offset)
        {
            return Translation(offset.X, offset.Y, offset.Z);
        }

        /// <summary>
        /// Rotation by angle radians about X: Y turns towards Z.
        /// </summary>
        public static IMatrix RotationX(double angle)
        {
            double c = Math.Cos(angle);
            double s = Math.Sin(angle);
            // Example: at angle pi/2, c is 0 and s is 1, so the row vector (0, 1, 0) becomes (0,
            // 0, 1).
            return new Matrix(
                1, 0, 0, 0,
                0, c, s, 0,
                0, -s, c, 0,
                0, 0, 0, 1);
        }

        /// <summary>
        /// Rotation by angle radians about Y: Z turns towards X.
        /// </summary>
        public static IMatrix RotationY(double angle)
        {
            double c = Math.Cos(angle);
            double s = Math.Sin(angle);
            // At pi/2 the row vector (0, 0, 1) picks up the third row (1, 0, 0), turning Z onto X.
            return new Matrix(
                c, 0, -s, 0,
                0, 1, 0, 0,
                s, 0, c, 0,
                0, 0, 0, 1);
        }

        /// <summary>
        /// Rotation by angle radians about Z: X turns towards Y.
        /// </summary>
        public static IMatrix RotationZ(double angle)
        {
            double c = Math.Cos(angle);
            double s = Math.Sin(angle);
            // At pi/2 the row vector (1, 0, 0) picks up the first row (0, 1, 0), turning X onto Y.
            return new Matrix(
                c, s, 0, 0,
                -s, c, 0, 0,
                0, 0, 1, 0,
                0, 0, 0, 1);
        }

        public static IMatrix RotationAxis(IVector3 axis, double angle)
        {
            // The quaternion divides out the axis length, so the axis may have any non-zero
            // length.
            return RotationQuaternion(Quaternion.RotationAxis(axis, angle));
        }

        public static IMatrix RotationQuaternion(IQuaternion rotation)
        {
            double x = rotation.X;
            double y = rotation.Y;
            double z = rotation.Z;
            double w = rotation.W;
            // Expects a unit quaternion; otherwise the result is not a pure rotation. Example:
            // about Z by angle a the quaternion is (0, 0, sin(a/2), cos(a/2)), so M11 = 1 - 2
            // sin²(a/2) = cos a and M12 = 2 sin(a/2) cos(a/2) = sin a, matching RotationZ.
            return new Matrix(
                1 - 2 * (y * y + z * z), 2 * (x * y + z * w), 2 * (x * z - y * w), 0,
                2 * (x * y - z * w), 1 - 2 * (x * x + z * z), 2 * (y * z + x * w), 0,
                2 * (x * z + y * w), 2 * (y * z - x * w), 1 - 2 * (x * x + y * y), 0,
                0, 0, 0, 1);
        }

        /// <summary>
        /// Uniform scaling, then the rotation, then the translation.
        /// </summary>
        public static IMatrix AffineTransformation(double scaling, IQuaternion rotation, IVector3 translation)
        {
            var r = (Matrix)RotationQuaternion(rotation);
            // Multiplying the rotation's upper 3x3 by one factor gives uniform scale. For example,
            // scaling 2 with the identity rotation puts 2 on the diagonal and the translation in
            // row four.
            return new Matrix(
                scaling * r.M11, scaling * r.M12, scaling * r.M13, 0,
                scaling * r.M21, scaling * r.M22, scaling * r.M23, 0,
                scaling * r.M31, scaling * r.M32, scaling * r.M33, 0,
                translation.X, translation.Y, translation.Z, 1);
        }

        /// <summary>
        /// The inverse transform, from the adjugate and the determinant.
        /// </summary>
        public static IMatrix Invert(IMatrix matrix)
        {
            // Works on the row-major array so the cofactor formulas can index m[0]..m[15]
            // directly. Each inv entry is a signed 3x3 minor, making inv the adjugate.
            var m = ((Matrix)matrix).ToArray();
            var inv = new double[16];

            inv[0] = m[5] * m[10] * m[15] - m[5] * m[11] * m[14] - m[9] * m[6] * m[15] + m[9] * m[7] * m[14] + m[13] * m[6] * m[11] - m[13] * m[7] * m[10];
            inv[4] = -m[4] * m[10] * m[15] + m[4] * m[11] * m[14] + m[8] * m[6] * m[15] - m[8] * m[7] * m[14] - m[12] * m[6] * m[11] + m[12] * m[7] * m[10];
            inv[8] = m[4] * m[9] * m[15] - m[4] * m[11] * m[13] - m[8] * m[5] * m[15] + m[8] * m[7] * m[13] + m[12] * m[5] * m[11] - m[12] * m[7] * m[9];
            inv[12] = -m[4] * m[9] * m[14] + m[4] * m[10] * m[13] + m[8] * m[5] * m[14] - m[8] * m[6] * m[13] - m[12] * m[5] * m[10] + m[12] * m[6] * m[9];
            inv[1] = -m[1] * m[10] * m[15] + m[1] * m[11] * m[14] + m[9] * m[2] * m[15] - m[9] * m[3] * m[14] - m[13] * m[2] * m[11] + m[13] * m[3] * m[10];
            inv[5] = m[0] * m[10] * m[15] - m[0] * m[11] * m[14] - m[8] * m[2] * m[15] + m[8] * m[3] * m[14] + m[12] * m[2] * m[11] - m[12] * m[3] * m[10];
            inv[9] = -m[0] * m[9] * m[15] + m[0] * m[11] * m[13] + m[8] * m[1] * m[15] - m[8] * m[3] * m[13] - m[12] * m[1] * m[11] + m[12] * m[3] * m[9];
            inv[13] = m[0] * m[9] * m[14] - m[0] * m[10] * m[13] - m[8] * m[1] * m[14] + m[8] * m[2] * m[13] + m[12] * m[1] * m[10] - m[12] * m[2] * m[9];
            inv[2] = m[1] * m[6] * m[15] - m[1] * m[7] * m[14] - m[5] * m[2] * m[15] + m[5] * m[3] * m[14] + m[13] * m[2] * m[7] - m[13] * m[3] * m[6];
            inv[6] = -m[0] * m[6] * m[15] + m[0] * m[7] * m[14] + m[4] * m[2] * m[15] - m[4] * m[3] * m[14] - m[12] * m[2] * m[7] + m[12] * m[3] * m[6];
            inv[10] = m[0] * m[5] * m[15] - m[0] * m[7] * m[13] - m[4] * m[1] * m[15] + m[4] * m[3] * m[13] + m[12] * m[1] * m[7] - m[12] * m[3] * m[5];
            inv[14] = -m[0] * m[5] * m[14] + m[0] * m[6] * m[13] + m[4] * m[1] * m[14] - m[4] * m[2] * m[13] - m[12] * m[1] * m[6] + m[12] * m[2] * m[5];
            inv[3] = -m[1] * m[6] * m[11] + m[1] * m[7] * m[10] + m[5] * m[2] * m[11] - m[5] * m[3] * m[10] - m[9] * m[2] * m[7] + m[9] * m[3] * m[6];
            inv[7] = m[0] * m[6] * m[11] - m[0] * m[7] * m[10] - m[4] * m[2] * m[11] + m[4] * m[3] * m[10] + m[8] * m[2] * m[7] - m[8] * m[3] * m[6];
            inv[11] = -m[0] * m[5] * m[11] + m[0] * m[7] * m[9] + m[4] * m[1] * m[11] - m[4] * m[3] * m[9] - m[8] * m[1] * m[7] + m[8] * m[3] * m[5];
            inv[15] = m[0] * m[5] * m[10] - m[0] * m[6] * m[9] - m[4] * m[1] * m[10] + m[4] * m[2] * m[9] + m[8] * m[1] * m[6] - m[8] * m[2] * m[5];

            // The determinant by expansion along the first row, reusing the cofactors already in
            // inv.
            double det = m[0] * inv[0] + m[1] * inv[4] + m[2] * inv[8] + m[3] * inv[12];
            for (int i = 0; i < 16; i++)
            {
                // Dividing the adjugate by the determinant gives the inverse. A singular matrix
                // has det 0 and leaves infinite or NaN entries.
                inv[i] /= det;
            }
            return new Matrix(inv);
        }

        private double[] ToArray()
        {
            // Row-major, the same order the array constructor reads, so new Matrix(m.ToArray())
            // rebuilds m.
            return new[] { _m11, _m12, _m13, _m14, _m21, _m22, _m23, _m24, _m31, _m32, _m33, _m34, _m41, _m42, _m43, _m44 };
        }

        /// <summary>
        /// The transform left followed by the transform right.
        /// </summary>
        public static Matrix operator *(Matrix left, Matrix right)
        {
            var a = left.ToArray();
            var b = right.ToArray();
            var product = new double[16];
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    // Entry (row, column) is the dot product of that row of a with that column of
                    // b. For example, Translation(1, 0, 0) * Translation(2, 0, 0) sums the fourth
                    // rows to an offset of 3.
                    product[row * 4 + column] = a[row * 4] * b[column] + a[row * 4 + 1] * b[4 + column]
                                                + a[row * 4 + 2] * b[8 + column] + a[row * 4 + 3] * b[12 + column];
                }
            }
            return new Matrix(product);
        }
    }
}
