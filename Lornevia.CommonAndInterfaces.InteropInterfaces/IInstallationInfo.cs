namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Where the application is installed and where its configuration came from.
    /// </summary>
    public interface IInstallationInfo
    {
        string ConfigStoragePath { get; }
        string InstallationRootCatalog { get; }
    }
}
