/*
 * Names the process exit codes, from Ok as zero up to OtherError as four.
 */
namespace RegistryStoreRestore
{
    public enum ExitCode
    {
        Ok = 0,
        ArgumentMissing = 1,
        KeyNotFound = 2,
        FileNotFound = 3,
        OtherError = 4
    }
}
