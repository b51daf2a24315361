namespace Lornevia.CommonAndInterfaces.Interop.NotifyCommunication
{
    /// <summary>
    /// Callback of the core's communication manager: connection requests and received datagrams.
    /// </summary>
    public interface ICommNotify6
    {
        void ConnectionRequest(uint nAdapter, uint dwIP);
        void DataReceivedFrom(int nLength, byte[] pData, uint dwIP, ushort usPort);
    }
}
