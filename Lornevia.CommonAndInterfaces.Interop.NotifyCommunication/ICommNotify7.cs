namespace Lornevia.CommonAndInterfaces.Interop.NotifyCommunication
{
    /// <summary>
    /// Callback of a protocol: one raw telegram with its name, time tag (two 32-bit halves) and
    /// duration.
    /// </summary>
    public interface ICommNotify7
    {
        void DataReceivedRaw(ref byte pData, int nNoOfBytes, string bstrName, uint dwTimeTagLow,
            uint dwTimeTagHigh, uint dwDuration);
    }
}
