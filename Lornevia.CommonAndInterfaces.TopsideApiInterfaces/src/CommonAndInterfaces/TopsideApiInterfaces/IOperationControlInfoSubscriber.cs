/*
 * Has one callback for each IOperationControl property except ReplayFilesRootFolder, and each
 * callback takes the new value. A subscriber registers through
 * IOperationControl.SubscribeOperationControlInfo.
 */
namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>Told by the operation control of every change of its settings.</summary>
    public interface IOperationControlInfoSubscriber
    {
        void OperationModeChanged(TopsideOperationMode mode);

        void PlayStateChanged(TopsidePlayState playState);

        void PingModeChanged(TopsidePingMode pingMode);

        /// <summary>
        /// The interval is in milliseconds, as on IOperationControl.PingInterval.
        /// </summary>
        void PingIntervalChanged(int interval);

        void ReplayFileListChanged(string replayFileList);

        void ReplayLoopFilesChanged(bool looping);

        void SyncModeChanged(TopsideSyncMode syncMode);

        void SyncPortChanged(string syncPort);

        void SyncDelayChanged(int syncDelay);
    }
}
