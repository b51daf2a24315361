namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    //--constructed weirdly to aviod refernce loops inside the RecorderMonotor proxy
    public interface IRecorderMonitorProxyHost
    {
        /// <summary>
        /// The prefix names the permanent storage folder; it only matters when
        /// savePermanentStorageFolderOnStop is true.
        /// </summary>
        void StopPermanentRecording(bool savePermanentStorageFolderOnStop, string permanentStorageFolderPrefix);
    }
}
