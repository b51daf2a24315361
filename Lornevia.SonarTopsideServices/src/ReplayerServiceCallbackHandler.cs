/*
 * Forwards replayer state to one client callback. SubscribeReplayerEvents queues an initial push
 * of the file list, play mode and current file onto the background work queue, then registers this
 * handler with the replayer. From then on the replayer calls the IReplayInfoSubscriber methods,
 * and each one wraps its client call in ServiceBase.RunMethod with its own message prefix.
 * Terminate only unregisters.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;
using Lornevia.WcfUtilities;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    internal class ReplayerServiceCallbackHandler : IReplayInfoSubscriber
    {
        private readonly IReplayerServiceCallback _callback;

        internal ReplayerServiceCallbackHandler(IReplayerServiceCallback cb)
        {
            _callback = cb;
        }

        /// <summary>
        /// Must be set before SubscribeReplayerEvents, since both the registration and the queued
        /// initial update read it.
        /// </summary>
        internal IReplayer Replayer { get; set; }

        internal void SubscribeReplayerEvents()
        {
            // The snapshot is only queued here, so it may reach the client before or after the
            // first change notification from the registration below.
            QueueAsyncUpdateOfSubscriber(_callback);
            Replayer.SubscribeReplayInfo(this);
        }

        internal void UnsubscribeReplayerEvents()
        {
            Replayer.UnsubscribeReplayInfo(this);
        }

        internal void Terminate()
        {
            UnsubscribeReplayerEvents();
        }

        public void FileListChanged(string files)
        {
            ServiceBase.RunMethod(() => { _callback.ReplayFilesChanged(files); }, "FileListChanged failed: ");
        }

        public void IsLoopingChanged(bool isLooping)
        {
            ServiceBase.RunMethod(() => { _callback.LoopingModeChanged(isLooping); }, "IsLoopingChanged failed: ");
        }

        public void PlayModeChanged(ReplayerPlayMode mode)
        {
            ServiceBase.RunMethod(() => { _callback.PlayModeChanged(mode); }, "PlayModeChanged failed: ");
        }

        public void CurrentReplayFileChanged(string file)
        {
            ServiceBase.RunMethod(() => { _callback.CurrentFileChanged(file); }, "CurrentReplayFileChanged failed: ");
        }

	    public void ReplayProgress(ReplayProgressInfo progressInfo)
	    {
			ServiceBase.RunMethod(() => { _callback.ReplayProgress(progressInfo); }, "ReplayProgress failed: ");
		}

        public void QueueAsyncUpdateOfSubscriber(IReplayerServiceCallback callback)
        {
            // run the following on a background work queue to ensure the client is ready to handle the incoming data
            BackgroundWorkQueue.Instance.QueueItem(DoInitialUpdateOfSubscriber);
        }
        /// <summary>
        /// The properties are read when the queued item runs, not when it is queued. Looping mode
        /// and progress are not part of this initial push.
        /// </summary>
        private void DoInitialUpdateOfSubscriber()
        {
            FileListChanged(Replayer.FileList);
            PlayModeChanged(Replayer.PlayMode);
            CurrentReplayFileChanged(Replayer.CurrentReplayFile);
        }
    }
}
