namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A three-component vector of doubles, as used by the geographic transforms.
    /// </summary>
    public interface IVector3
    {
        double X { get; }
        double Y { get; }
        double Z { get; }

        /// <summary>
        /// The unit vector along X, (1, 0, 0).
        /// </summary>
        IVector3 UnitXVector { get; }

        /// <summary>
        /// The unit vector along Y, (0, 1, 0).
        /// </summary>
        IVector3 UnitYVector { get; }
    }
}
