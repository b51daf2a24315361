namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Interface for the EventArgs for echogram view pivot changed, this allows to take ulong as well as DateTime for time resoncy.
    /// </summary>
    public interface IDepthEventArgs
    {
        /// <summary>
        /// Time is a raw ulong timestamp so that implementers can convert from their own time type.
        /// </summary>
        ulong Time { get; }
        double Depth { get; }
    }
}
