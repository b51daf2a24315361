namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Callback reporting the progress of a transmission (IBeamFormerServiceProxy.Transmit).
    /// </summary>
    public interface ITransmitProgress
    {
    }
}
