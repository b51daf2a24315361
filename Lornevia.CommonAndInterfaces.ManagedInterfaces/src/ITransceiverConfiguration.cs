namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Configuration of one transceiver in a ping configuration (IPingConfigurationDataset).
    /// </summary>
    public interface ITransceiverConfiguration
    {
    }
}
