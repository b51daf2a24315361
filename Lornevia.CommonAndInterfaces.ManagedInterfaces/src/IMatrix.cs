namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A 4x4 transform of doubles for row vectors: a point is multiplied from the left, so in
    /// A*B the transform A is applied first, and Row4 holds the translation.
    /// </summary>
    public interface IMatrix
    {
        double M13 { get; }
        double M23 { get; }
        double M31 { get; }
        double M32 { get; }
        double M33 { get; }

        /// <summary>
        /// The fourth row (M41, M42, M43, M44); for an affine transform its X, Y and Z are the
        /// translation.
        /// </summary>
        IVector4 Row4 { get; }

        /// <summary>
        /// A new identity matrix.
        /// </summary>
        IMatrix IdentityMatrix { get; }

        /// <summary>
        /// Returns this * matrix: a point goes through this transform first, then through matrix.
        /// </summary>
        IMatrix Multiply(IMatrix matrix);
    }
}
