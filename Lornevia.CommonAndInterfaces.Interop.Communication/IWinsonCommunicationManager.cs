namespace Lornevia.CommonAndInterfaces.Interop.Communication
{
    /// <summary>
    /// The core's communication manager: BITE datagrams go to each subscriber's ICommNotify6.
    /// A negative subscriber ID means the subscription failed.
    /// </summary>
    public interface IWinsonCommunicationManager
    {
        void SubscribeBITE(object pNotify, ref int subscriberID);
        void UnsubscribeBITE(object pNotify, ref int subscriberID);
    }
}
