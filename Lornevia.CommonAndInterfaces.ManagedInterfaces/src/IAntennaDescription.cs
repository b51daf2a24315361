namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The description of a transmit antenna of a ping dataset.
    /// </summary>
    public interface IAntennaDescription
    {
        int ElementCount { get; }
    }
}
