namespace Lornevia.CommonAndInterfaces.Interop.TransceiverManagement
{
    /// <summary>
    /// The transceiver manager's stored installation.
    /// </summary>
    public interface IConfigurationStorage
    {
        /// <summary>
        /// The storage (an IHierarchicalParameterStg3) of the installed transceivers.
        /// </summary>
        void InstalledTransceivers(out object ppIUnkStorage);
    }
}
