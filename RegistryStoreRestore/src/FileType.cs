/*
 * Chooses the operation: Store reads the registry into a file, Restore writes the file back.
 */
namespace RegistryStoreRestore
{
    public enum FileType
    {
        Store = 0,
        Restore = 1
    }
}
