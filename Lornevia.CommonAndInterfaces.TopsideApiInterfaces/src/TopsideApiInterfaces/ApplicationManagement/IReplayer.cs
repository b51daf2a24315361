using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiInterfaces.ApplicationManagement
{
    /// <summary>
    /// Interface to Replay functionality
    /// </summary>
    [ComVisible(true)]
    [Guid("C27B9667-21CD-46B7-A8A2-DCB04A44B9C5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IReplayer
    {
        /// <summary>
        /// Initialize replay operation
        /// </summary>
        void InitializeReplayOperation(string configuration);

        /// <summary>
        /// Sets the loop.
        /// </summary>
        /// <param name="playFilesInLoop">if set to <c>true</c> [play files in loop].</param>
        void SetLoop(bool playFilesInLoop);

        /// <summary>
        /// Sets the replay offset.
        /// </summary>
        /// <param name="theOffset">The replay offset.</param>
        void SetReplayOffset(long theOffset);

        /// <summary>
        /// Sets the play mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        void SetPlayMode(ReplayerPlayMode mode);

        /// <summary>
        /// Sets the debug flag.
        /// </summary>
        /// <param name="flag">The flag.</param>
        void SetDebugFlag(int flag);

        /// <summary>
        /// Gets the file list.
        /// </summary>
        /// <value>
        /// The file list.
        /// </value>
        string FileList { get; }

        /// <summary>
        /// Gets the current replay file.
        /// </summary>
        /// <value>
        /// The current replay file.
        /// </value>
        string CurrentReplayFile { get; }

        /// <summary>
        /// Gets the size of the current replay file.
        /// </summary>
        /// <value>
        /// The size of the current replay file.
        /// </value>
        int CurrentReplayFileSize { get; }

        /// <summary>
        /// Gets the current file's position.
        /// </summary>
        /// <value>
        /// The current file's position.
        /// </value>
        int CurrentReplayFileOffset { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is looping.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is looping; otherwise, <c>false</c>.
        /// </value>
        bool IsLooping { get; }

        /// <summary>
        /// Gets the play mode.
        /// </summary>
        /// <value>
        /// The play mode.
        /// </value>
        ReplayerPlayMode PlayMode { get; }

        /// <summary>
        /// Subscribes the replay info.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        void SubscribeReplayInfo(IReplayInfoSubscriber subscriber);

        /// <summary>
        /// Unsubscribes the replay info.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        void UnsubscribeReplayInfo(IReplayInfoSubscriber subscriber);
    }
}
