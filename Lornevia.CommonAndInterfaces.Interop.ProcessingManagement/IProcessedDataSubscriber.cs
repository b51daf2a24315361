namespace Lornevia.CommonAndInterfaces.Interop.ProcessingManagement
{
    /// <summary>
    /// Receiver of processed data: nBufLength bytes of the subscription with cookie lCookie.
    /// </summary>
    public interface IProcessedDataSubscriber
    {
        void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf);
    }
}
