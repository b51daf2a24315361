using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiInterfaces.ApplicationManagement
{
    /// <summary>
    /// Interface for subscribe to replay info
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IReplayInfoSubscriber
    {
        /// <summary>
        /// Called when file list is changed
        /// </summary>
        /// <param name="files">The files.</param>
        void FileListChanged(string files);

        /// <summary>
        /// Called when is looping changed.
        /// </summary>
        /// <param name="isLooping">if set to <c>true</c> [is looping].</param>
        void IsLoopingChanged(bool isLooping);

        /// <summary>
        /// Called when play mode is changed
        /// </summary>
        /// <param name="mode">The mode.</param>
        void PlayModeChanged(ReplayerPlayMode mode);

        /// <summary>
        /// Called when current replay file is changed.
        /// </summary>
        /// <param name="file">The file.</param>
        void CurrentReplayFileChanged(string file);

        /// <summary>
        /// Called when replay progress changed
        /// </summary>
        /// <param name="progressInfo">The progress info.</param>
        void ReplayProgress(ReplayProgressInfo progressInfo);
    }
}
