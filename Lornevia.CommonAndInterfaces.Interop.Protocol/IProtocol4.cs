namespace Lornevia.CommonAndInterfaces.Interop.Protocol
{
    /// <summary>
    /// A telegram protocol of the core that also ends a subscription.
    /// </summary>
    public interface IProtocol4
    {
        void UnSubscribe(object pNotify);
    }
}
