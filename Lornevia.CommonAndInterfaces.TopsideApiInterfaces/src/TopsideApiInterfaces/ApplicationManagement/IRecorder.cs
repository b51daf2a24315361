using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiInterfaces.ApplicationManagement
{
    /// <summary>
    /// Interface to UD Recorder functionality 
    /// </summary>
    [ComVisible(true)]
    [Guid("2695F887-9F1E-419D-B37F-83195387D7E7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRecorder
    {
        /// <summary>
        /// Starts the recording.
        /// </summary>
        void StartRecording();

        /// <summary>
        /// Stops the recording.
        /// </summary>
        void StopRecording();

        /// <summary>
        /// Gets a value indicating whether this instance is recording.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is recording; otherwise, <c>false</c>.
        /// </value>
        bool IsRecording { get; }

        /// <summary>
        /// Gets the current progress info.
        /// </summary>
        /// <value>
        /// The current progress info.
        /// </value>
        RecorderProgressInfo CurrentProgressInfo { get; }
        
        /// <summary>
        /// Gets or sets the recorder settings.
        /// </summary>
        /// <value>
        /// The recorder settings.
        /// </value>
        RecorderSettings RecorderSettings { get; set; }

        /// <summary>
        /// Closes the current recording file and continues into a new one.
        /// </summary>
        void SplitFile();
        /// <summary>
        /// Subscribers get recording state, settings and progress callbacks through
        /// IRecorderInfoSubscriber.
        /// </summary>
        void SubscribeRecorderInfo(IRecorderInfoSubscriber subscriber);
        /// <summary>
        /// Pass the same instance that was subscribed, or it cannot be matched for removal.
        /// </summary>
        void UnsubscribeRecorderInfo(IRecorderInfoSubscriber subscriber);
    }

    /// <summary>
    /// Subscriber for recorder info
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRecorderInfoSubscriber
    {
        /// <summary>
        /// Called when is recording changed.
        /// </summary>
        /// <param name="isRecording">if set to <c>true</c> [is recording].</param>
        void IsRecordingChanged(bool isRecording);

        /// <summary>
        /// Recorders the settings changed.
        /// </summary>
        /// <param name="settings">The settings.</param>
        void RecorderSettingsChanged(RecorderSettings settings);

        /// <summary>
        /// Records the progress.
        /// </summary>
        /// <param name="progressInfo">The progress info.</param>
        void RecordProgress(RecorderProgressInfo progressInfo);
    }
}
