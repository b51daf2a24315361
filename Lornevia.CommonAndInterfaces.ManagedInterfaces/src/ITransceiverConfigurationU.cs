namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// COM form of a transceiver configuration (IPingConfigurationDatasetU, IBeamFormerServiceProxy).
    /// </summary>
    public interface ITransceiverConfigurationU
    {
    }
}
