namespace Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement
{
    /// <summary>
    /// One sensor of the core's sensor input/output control (its name through IObjectInfo, its settings through IParameterProviderDN).
    /// </summary>
    public interface ISensorModule
    {
    }
}
