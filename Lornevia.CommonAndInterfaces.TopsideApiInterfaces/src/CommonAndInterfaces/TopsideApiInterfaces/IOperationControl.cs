/*
 * Exposes the operation, replay, ping and sync settings as properties. Listeners for their changes
 * register through SubscribeOperationControlInfo and are removed with
 * UnsubscribeOperationControlInfo.
 */
namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>The operation control: operation mode, replay, pinging and synchronisation settings.</summary>
    public interface IOperationControl
    {
        TopsideOperationMode OperationMode { get; set; }

        TopsidePlayState PlayState { get; set; }

        TopsidePingMode PingMode { get; set; }

        /// <summary>Ping interval in milliseconds.</summary>
        int PingInterval { get; set; }

        string ReplayFileList { get; set; }

        /// <summary>
        /// No callback in IOperationControlInfoSubscriber reports a change of this folder, unlike
        /// the other settings.
        /// </summary>
        string ReplayFilesRootFolder { get; set; }

        bool ReplayLoopFiles { get; set; }

        TopsideSyncMode SyncMode { get; set; }

        string SyncPort { get; set; }

        int SyncDelay { get; set; }

        void SubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber);

        void UnsubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber);
    }
}
