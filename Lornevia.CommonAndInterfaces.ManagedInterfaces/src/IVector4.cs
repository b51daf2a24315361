namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A four-component vector of doubles, such as one row of an IMatrix.
    /// </summary>
    public interface IVector4
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
        double W { get; }
    }
}
