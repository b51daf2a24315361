using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// This interface is used by subscribers of the ping progress.
    /// The functions are called when a new ping is started, received and
    /// finished.
    /// </summary>
    [ComVisible(true), Guid("0AC47183-FC98-49B5-B119-7F23EF0E5188"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPingProgressSubscriber
    {
        /// <summary>
        /// NotifyPingStarted is called when
        /// - All transceiver measurement setups for the ping have been validated
        /// - All pulses are prepared
        /// - The dataset for the ping has been created
        /// - All "enabled" detectors have been notified about the ping
        /// 
        /// After this functtion is called, the dataset may have reduced time.
        /// Use SubscriptionId.AvailableDataTime to check.
        /// 
        /// A dataset groupl contains collection of all sampledatasets and
        /// ping info dataset.
        /// </summary>
        /// <param name="hintPingConfigChangesSinceLastPing">concatinated ping config changes since the last ping</param>
        void NotifyPingStarted(int subscriptionId, 
            [MarshalAs(UnmanagedType.IUnknown)] object pingInfoDataset,
            [MarshalAs(UnmanagedType.IUnknown)] object datasetGroup,
            string hintPingConfigChangesSinceLastPing);
        
        /// <summary>
        /// NotifyPingData is called whenever there is new data available. The calling frequency
        /// depents on total data range, profile length and pulse length.
        /// </summary>
        void NotifyPingData(int subscriptionId,
            [MarshalAs(UnmanagedType.IUnknown)] object dataset);
        
        /// <summary>
        /// All measurement are done. Dataset is completed.
        /// </summary>
        void NotifyPingFinished(int subscriptionId,
            [MarshalAs(UnmanagedType.IUnknown)] object dataset);

    }

}
