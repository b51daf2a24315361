namespace Lornevia.CommonAndInterfaces.Interop.TransceiverManagement
{
    /// <summary>
    /// The core's transceiver manager, located as a service by this type (its replay parameters
    /// are reached through IParameterProviderDN).
    /// </summary>
    public interface ITransceiverManager2 : ITransceiverManager
    {
    }
}
