using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Design requirement from the Proxy in Startup component
  /// This is required because OnOff server fileshare AzimuthData_s struct 
  /// between Beamformer, Annotation, NetworkServer and OnOff applications. 
  /// OnOff is the server and others is clients.
  /// It must be possible for the clients to detect that the server no more is active (crashed)
  /// </summary>
  public interface IOnOffServiceProxy
  {
    /// <summary>
    /// Provide an OnOffAdapter object configured on inputed channel 
    /// that subscribes on start and stop command from controlGUI
    /// </summary>
    /// <param name="transceiverUnitName">Name of Transceiver</param>
    /// <returns>OnOff object to expose interface to the rest of the servers</returns>
    IOnOffAdapter GeOnOffAdapter(string transceiverUnitName);

    /// <summary>
    /// Set the proxy ready state to trigger heartbit to restart servers
    /// </summary>
    void SetSystemReadyState(SystemReadyState systemReadyState);
  }
}
