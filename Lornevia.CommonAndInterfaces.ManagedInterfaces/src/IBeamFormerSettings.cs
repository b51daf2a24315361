namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Read-only beamformer settings for the beam-data destination and file mode.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBeamFormerSettings
    {
        /// <summary>
        /// Remote IP to send beam data to
        /// </summary>
        string RemoteIp { get; }
        /// <summary>
        /// FileIoMode; 0=None, 1=Write, 2=Read
        /// </summary>
        int FileIoMode { get; }
    }
}
