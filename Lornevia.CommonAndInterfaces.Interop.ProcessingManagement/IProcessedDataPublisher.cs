namespace Lornevia.CommonAndInterfaces.Interop.ProcessingManagement
{
    /// <summary>
    /// Publisher of processed (and transceiver) data: a subscription string names the data, the
    /// subscriber gets each buffer through NotifyDataChanged under the returned cookie.
    /// </summary>
    public interface IProcessedDataPublisher
    {
        void OpenSubscription(string bstrSubscription, IProcessedDataSubscriber pSubscriber, out int plCookie);
        void ChangeDataSubscription(int lCookie, string bstrSubscription);
        void CloseDataSubscription(int lCookie);
    }
}
