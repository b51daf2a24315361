namespace Lornevia.CommonAndInterfaces.Interop.DebugComponent
{
    /// <summary>
    /// A component with a debug view that the host opens and closes.
    /// </summary>
    public interface IDebugComponent
    {
        void StartDebug();
        void StopDebug();
    }
}
