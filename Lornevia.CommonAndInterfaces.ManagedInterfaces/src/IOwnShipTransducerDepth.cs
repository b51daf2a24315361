using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// COM visible; signatures are fixed by the Guid contract.
  /// </summary>
  [ComVisible(true)]
  [Guid("AB3B05E7-BC29-4AFC-A001-9A942A33450A")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOwnShipTransducerDepth
  {
    /// <summary>
    /// Resolve transducerdepth with optionally heave applied.
    /// </summary>
    /// <param name="channelIdLong">transducer channelid, like EK60-120F, EK60-38M, for traceview, EK80-WBT120K, EK80-WBT38K for replay</param>
    /// <param name="time">Ping time</param>
    /// <param name="applyHeave">Apply heave to set heave depth variation in transducerdepth</param>
    /// <returns>Transducer depth down</returns>
    double GetTransducerDepthBelowSurface(string channelIdLong, ulong time, bool applyHeave);

    /// <summary>
    /// Sets the depth for replay files that do not carry their own transducer configuration.
    /// </summary>
    void SetTransducerDepthFromOldReplayFiles(string channelIdLong, double TransducerDepthFromOldReplayFiles);

    /// <summary>
    /// Looks up a transducer by the long channel id described above.
    /// </summary>
    ITransducer2 GetTransducer(string channelIdLong);

    /// <summary>
    /// Is configuration available, Which means if this manager instance could run online
    /// </summary>
    /// <returns>False offline, true online</returns>
    bool IsTransducerConfigurationAvailable();
  }

}
