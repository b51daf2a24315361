namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A receive channel of a ping dataset.
    /// </summary>
    public interface IReceiveChannel
    {
        double TotalTvgGainUsed { get; }
        double SampleInterval { get; }
        double Frequency { get; }
        double RelativeSteeringAngleX { get; }
        double RelativeSteeringAngleY { get; }
    }
}
