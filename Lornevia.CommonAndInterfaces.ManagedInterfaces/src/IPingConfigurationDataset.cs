/*
 * Read-only view of a ping configuration. Transceivers can be fetched by name or index, transmit
 * pings by id and receive fans by name, and the full PingConfiguration is also exposed. The
 * transceiver, ping and fan lookups return nullable results, so callers must handle null.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IPingConfigurationDataset
  {
    int Id { get; }

    string ConfigurationName { get; }

    int NoOfTransceivers { get; }

    TransceiverConfig? GetTransceiverByName(string transceiverName);

    TransceiverConfig? GetTransceiverByIndex(int index);

    TxPingConfig? GetTxPingById(int id);

    FanConfig? GetRxFanByName(string theFanName);

    ITransceiverConfiguration GetTransceiverConfigByName(string theName);

    ITransceiverConfiguration GetTransceiverConfigByIndex(int theIndex);

    PingConfiguration PingConfiguration { get; }
  }
}
