namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Receives the datasets of a subscription opened with IDatasetPublisher.OpenDatasetSubscription.
    /// </summary>
    public interface IDatasetSubscriber
    {
        /// <summary>
        /// New data for the subscription with the given id.
        /// </summary>
        void NotifyNewData(int subscriptionId, IDataset dataset);
    }
}
