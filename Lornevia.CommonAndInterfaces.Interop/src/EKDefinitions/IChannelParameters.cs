namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// The installation data of a transceiver channel (a channel object of the core's transceiver
    /// manager).
    /// </summary>
    public interface IChannelParameters
    {
        int TransducerSerialNumber { get; }
    }
}
