namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Installation info with the application data and documents folders.
    /// </summary>
    public interface IInstallationInfo3
    {
        string ConfigStoragePath { get; }
        string InstallationRootCatalog { get; }
        string ApplicationDataRootCatalog { get; }
        string ApplicationDocumentsRootCatalog { get; }
    }
}
