namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A transmit or receive sector of a ping dataset.
    /// </summary>
    public interface IDatasetSector
    {
        double SteeringAngleX { get; }
        double SteeringAngleY { get; }
    }
}
