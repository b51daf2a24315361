namespace Lornevia.CommonAndInterfaces.Interop.SounderStorageManagement
{
    /// <summary>
    /// The core's sounder storage manager (raw data recording), located as a service by this type;
    /// its recording parameters are reached through IParameterProvider.
    /// </summary>
    public interface ISounderStorageManager
    {
    }
}
