namespace Lornevia.CommonAndInterfaces.Interop.Protocol
{
    /// <summary>
    /// A telegram protocol of the core (such as NMEA): frames outgoing data and hands decoded
    /// telegrams to its subscribers.
    /// </summary>
    public interface IProtocol
    {
        void Subscribe(object pNotify);
        void SendFormated(ref byte pData, int nLength, object pCommProcess);
    }
}
