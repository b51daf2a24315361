using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Control interface Start//Stop.
  /// From outside this interface 
  /// </summary>
  public interface IOnOff
  {
    /// <summary>
    /// Notifying OnOff clients when system is stopped
    /// </summary>
    event OnStoppedEventHandler OnStopped;

    /// <summary>
    /// StopSystem with shutdown set ends the whole system; without it the system only stops.
    /// </summary>
    void StartSystem();
    void StopSystem(bool shutdown);
    void StopSystemFromExitButton();
    void OpenStartStopForm();
    /// <summary>
    /// Opens the start/stop form for the transceiver unit with this id.
    /// </summary>
    void OpenStartStopForm(int truId);

    IOnOffAdapter GetStartUpData(string name);
    /// <summary>
    /// Ready state is passed on so that the heartbeat can restart the servers.
    /// </summary>
    void SetSystemReadyState(SystemReadyState systemReadyState);
    
  }
}
