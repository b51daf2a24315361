namespace Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement
{
    /// <summary>
    /// Keeps the active data source (the application serving the topside) and tells its
    /// observers (IDataSourceObserver) when it changes.
    /// </summary>
    public interface IDataSourceManager
    {
        void AddDataSourceObserver(object pIUnkObs);
        void RemoveDataSourceObserver(object pIUnkObs);
        object ActiveDataSource { get; set; }
    }
}
