namespace Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement
{
    /// <summary>
    /// Told when the active data source (the serving application) changes.
    /// </summary>
    public interface IDataSourceObserver
    {
        void NotifyActiveSourceChanged(string bstrServerApplication);
    }
}
