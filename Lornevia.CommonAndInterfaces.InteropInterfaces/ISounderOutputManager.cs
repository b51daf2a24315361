using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The sounder output manager as its collectors and outputs reach it: raw-data recording
    /// state, file-output check, debug flag and the port list.
    /// </summary>
    public interface ISounderOutputManager
    {
        void RawDataRecordingStarted();
        void RawDataRecordingStopped();
        void CheckForAnyFileOutputActive();
        int SynchronizeWithRawDataRecording { get; }
        int DebugFlag { get; }
        IPortListManager PortListManager { get; }
    }
}
