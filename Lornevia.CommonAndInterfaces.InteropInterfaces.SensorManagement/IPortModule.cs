namespace Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement
{
    /// <summary>
    /// One hardware port of the core's port manager (its name through IObjectInfo).
    /// </summary>
    public interface IPortModule
    {
    }
}
