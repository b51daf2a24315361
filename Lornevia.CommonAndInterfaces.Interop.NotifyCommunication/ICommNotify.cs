namespace Lornevia.CommonAndInterfaces.Interop.NotifyCommunication
{
    /// <summary>
    /// Callback of a communication port: nLength bytes received, starting at pData.
    /// </summary>
    public interface ICommNotify
    {
        void DataReceived(ref byte pData, int nLength);
    }
}
