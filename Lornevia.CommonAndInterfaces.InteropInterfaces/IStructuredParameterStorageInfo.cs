namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Tells where a storage object stands in its hierarchy.
    /// </summary>
    public interface IStructuredParameterStorageInfo
    {
        /// <summary>
        /// The key path of the storage object.
        /// </summary>
        string StoragePath { get; }
    }
}
