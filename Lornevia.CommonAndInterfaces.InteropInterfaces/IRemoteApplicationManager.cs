namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The core's list of remote applications (the local one, named "Local", and the remote ones
    /// such as beamformers).
    /// </summary>
    public interface IRemoteApplicationManager
    {
        void AddObserver(IRemoteApplicationObserver pObserver, RemoteApplicationEvents_tag events);

        /// <summary>
        /// An IEnumUnknown over the applications; each is an IRemoteApplication and an IObjectInfo.
        /// </summary>
        void EnumApplicatons(out object ppIUnkEnum);
    }
}
