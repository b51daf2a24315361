namespace Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement
{
    /// <summary>
    /// The core's sensor input/output control: its sub-objects (IObjectInfo) hold the "Sensors" container and the hardware port manager.
    /// </summary>
    public interface ISensorIOControl
    {
    }
}
