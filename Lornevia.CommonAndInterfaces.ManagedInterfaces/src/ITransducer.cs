namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// An installed transducer whose installation can be changed.
    /// </summary>
    public interface ITransducer
    {
        /// <summary>
        /// Sets the installation offset and rotation of the transducer.
        /// </summary>
        void SetInstallationParameters(Vector1 offset, Vector1 alpha);
    }
}
