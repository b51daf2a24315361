namespace Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement
{
    /// <summary>
    /// Told when the active source application or its access level changes.
    /// </summary>
    public interface IDataSourceObserver2
    {
        void NotifyActiveSourceApplicationChanged(object serverApplication);
        void NotifyActiveSourceAccessLevelChanged(object serverApplication);
    }
}
