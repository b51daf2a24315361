namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Transmit ping configuration of a receive fan (IRxFanConfiguration.TxConfig).
    /// </summary>
    public interface ITxPingConfiguration
    {
    }
}
