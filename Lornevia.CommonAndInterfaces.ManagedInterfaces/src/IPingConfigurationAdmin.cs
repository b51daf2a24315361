namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  //this interface provides methods for the PingConfigurationProvider (used by replay)
  public interface IPingConfigurationAdmin
  {
    /// <summary>
    /// Called by replay when a ping configuration has been deserialized.
    /// </summary>
    void NotifyPingConfigDeserialized(PingConfiguration config);
  }
}
