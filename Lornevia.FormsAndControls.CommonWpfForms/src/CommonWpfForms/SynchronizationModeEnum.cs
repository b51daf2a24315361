/*
 * Synchronization modes with explicit values; an unset field defaults to Undefined, which is zero.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public enum SynchronizationModeEnum
    {
        Undefined = 0,
        Standalone = 1,
        Master = 2,
        Slave = 3,
    };
}
