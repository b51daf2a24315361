using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Base interface for proxy and direct client.
    /// 
    /// This interface is used from Generic Presentation and remote clients 
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3857D22E-6A1B-48C9-8F9F-C7E53BD0C088")]
    public interface IDatasetPublisher
    {
        /// <summary>
        /// The returned subscriptionId is the handle for later Change and Close calls.
        /// </summary>
        void OpenDatasetSubscription(string dataSpecification, IDatasetSubscriber datasetSubscriber, [Out] out int subscriptionId);

        /// <summary>
        /// The id must not be used again after closing.
        /// </summary>
        void CloseDatasetSubscription(int subscriptionId);

        /// <summary>
        /// Changes what an open subscription delivers without closing it.
        /// </summary>
        void ChangeDatasetSubscription(int subscriptionId, string dataSpecification);
    }
}
