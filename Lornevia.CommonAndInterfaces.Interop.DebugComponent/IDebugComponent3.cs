namespace Lornevia.CommonAndInterfaces.Interop.DebugComponent
{
    /// <summary>
    /// A component that reports its traffic to a callback (an IParameterProvider that gets "RX" and
    /// "TX" data); null detaches it.
    /// </summary>
    public interface IDebugComponent3
    {
        void SetCallback(object callback);
    }
}
