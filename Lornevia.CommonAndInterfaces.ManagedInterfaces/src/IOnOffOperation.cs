namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Control interface. Used by IOnOffAdapter.
  /// This is Functions invoked upon controllable functions by user in Control Room
  /// Start and stop system by actually make it run or sleep
  /// </summary>
  public interface IOnOffOperation
  {
    /// <summary>
    /// Start servers
    /// </summary>
    void Start();

    /// <summary>
    /// Restart servers
    /// </summary>
    void Restart();

    /// <summary>
    /// Kill servers and open system status for start, exit or restart
    /// </summary>
    void Stop();

    /// <summary>
    /// Shutting down the system all together and kill servers
    /// </summary>
    void Shutdown();

    /// <summary>
    /// Poll state from attached servers
    /// </summary>
    void PollState();
  }
}
