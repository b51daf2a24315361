using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Told the operation mode that has just started.
    /// </summary>
    public delegate void OperationModeChangedHandler(OperationMode newMode);
}
