using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Counterpart of IPingConfigurationDataset that is exposed to COM. Its shared lookups return
  /// results through out parameters instead of nullable return values, and transceiver
  /// configuration comes back as ITransceiverConfigurationU. It adds ping range queries by fan and
  /// by transceiver name, plus ping counts both in total and per transceiver name.
  /// </summary>
  [ComVisible(true)]
  [Guid("DDB7B76E-798F-4D6C-8300-49325DBFB12F")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPingConfigurationDatasetU
  {
    #region copied from managed

    int Id { get; }

    string ConfigurationName { get; }

    int NoOfTransceivers { get; }

    void GetRxFanByName(string theFanName, out FanConfig fc);

    void GetTransceiverByIndex(int index, out TransceiverConfig tc);

    void GetTxPingById(int id, out TxPingConfig tpc);

    void GetTransceiverConfigByName(string theName, out ITransceiverConfigurationU tc);

    #endregion

    #region not currently copied back to managed

    void GetRangeForFanName(string theFanName, out double thePingRange);

    double GetMaxTxPingRangeByName(string theTransceiverName);

    int TotalNoOfPings { get; }

    int GetNoOfPingsByName(string theTransceiverName);

    #endregion
  }
}
