namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The trace view of a display mode.
    /// </summary>
    public interface ITraceView
    {
        /// <summary>
        /// The range the trace view shows; echograms are limited to it.
        /// </summary>
        double TraceViewRange { get; }
    }
}
