namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Receives ownship speed updates for beam forming.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBeamFormerConfig
    {
        /// <summary>
        /// gets the ownship speed
        /// </summary>
        /// <param name="theSpeed">
        /// vector 3d speed in cm/sec
        /// </param>
        void NotifyOwnshipSpeedChanged(VectorI theSpeed);
    }
}
