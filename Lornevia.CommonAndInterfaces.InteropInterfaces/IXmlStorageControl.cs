namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Controls when an XML storage writes itself back to its file.
    /// </summary>
    public interface IXmlStorageControl
    {
        /// <summary>
        /// Non-zero saves the file after every change.
        /// </summary>
        int AutoSaveChanges { get; set; }

        void SaveNow(out string pbstrErrorDescription);
    }
}
