namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Told that the current operation ends.
    /// </summary>
    public delegate void TerminateOperationHandler();
}
