/*
 * Handler signatures for parameter acquisition, change, changed, changing and state-change events.
 * All of them take a sender and args except ParameterChangedHandler, which takes only an int
 * value.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void ParameterAcquisitionEventHandler(object sender, ParameterAcquisitionEventArgs args);
    public delegate void ParameterChangeEventHandler(object sender, ParameterChangeEventArgs args);
    public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs args);
    public delegate void ParameterChangedHandler(int parameterValue);
    public delegate void ParameterChangingEventHandler(object sender, ParameterChangingEventArgs args);
    public delegate void ParameterStateChangeEventHandler(object sender, System.EventArgs args);
}
