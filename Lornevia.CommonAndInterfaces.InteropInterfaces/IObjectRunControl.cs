namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The native core's run control of a component: configure, get services, start; stop and
    /// release on the way down.
    /// </summary>
    public interface IObjectRunControl
    {
        void LoadConfiguration(object pUnkConfigManager);
        void AcquireServices(object pUnkRunContext);
        void Start();
        void Stop();
        void ReleaseServices();
    }
}
