/*
 * Two-state connection status; Disconnected is 0 and so is the default value.
 */
namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    public enum ConnectedStatus
    {
        Disconnected,
        Connected,
    }
}
