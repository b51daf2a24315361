namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Installation info with the data, documents and configuration settings folders.
    /// </summary>
    public interface IInstallationInfo4
    {
        string ConfigStoragePath { get; }
        string InstallationRootCatalog { get; }
        string ApplicationDataRootCatalog { get; }
        string ApplicationDocumentsRootCatalog { get; }
        string ConfigSettingsRootCatalog { get; }
    }
}
