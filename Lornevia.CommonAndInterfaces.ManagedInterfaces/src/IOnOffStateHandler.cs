/*
 * Tracks the current Tru message and state message, builds event arguments from a message string
 * in SetState, and exposes an OnTruStatus event.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IOnOffStateHandler
  {
    event TruStatusEventHandler OnTruStatus;
    void InitState(bool start);
    ITruMessageEventArgs CurrentTruMessage { get; set; }
    TruMessage CurrentStateMessage { get; }
    TruMessageEventArgs SetState(string message);

  }
}
