namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Tells its subscribed observers (IOperationControlObserver/2) of operation mode changes, in
    /// their start and stop order.
    /// </summary>
    public interface IOperationControlPublisher
    {
        void SubscribeMode(object observer, int startOrder, int stopOrder);
        void CloseModeSubscription(object observer);
    }
}
