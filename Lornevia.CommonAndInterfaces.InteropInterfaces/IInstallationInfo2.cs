namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Installation info with the application data folder.
    /// </summary>
    public interface IInstallationInfo2
    {
        string ConfigStoragePath { get; }
        string InstallationRootCatalog { get; }
        string ApplicationDataRootCatalog { get; }
    }
}
