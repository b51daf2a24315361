namespace Lornevia.CommonAndInterfaces.Interop.TransceiverManagement
{
    /// <summary>
    /// The transceiver manager of the core: browses the network for transceivers, lists the
    /// installed and the available ones (ITransceiverAvailable items) and programs their software.
    /// </summary>
    public interface ITransceiverManager3 : ITransceiverManager
    {
        /// <summary>
        /// communicationMode: 0 point to point (to remoteIPAddress), 1 broadcast.
        /// </summary>
        void BrowseAvailableTransceivers(string localIPAddress, string remoteIPAddress, int communicationMode);
        void BuildListOfInstalledTransceivers();
        void EnumInstalledTransceivers(out object ppIUnkEnum);
        void EnumAvailableTransceivers(out object ppIUnkEnum);

        /// <summary>
        /// progress is the progress view model the manager reports to; softwareVersion returns the
        /// version now in the unit (empty if none was reported).
        /// </summary>
        void ProgramTransceiverFromFile(string transceiverType, string version, string ipAddress, string fileName, object progress, ref string softwareVersion);
    }
}
