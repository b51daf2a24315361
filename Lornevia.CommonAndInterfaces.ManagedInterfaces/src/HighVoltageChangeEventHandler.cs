/*
 * Declares the callback signature for high-voltage change notifications, which receive their
 * details through an args interface.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void HighVoltageChangeEventHandler(IHighVoltageChangeEventArgs highVoltageChangedArgs);

}
