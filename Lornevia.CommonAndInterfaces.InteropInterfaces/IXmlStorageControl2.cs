namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Lets a caller block every change to an XML storage.
    /// </summary>
    public interface IXmlStorageControl2
    {
        /// <summary>
        /// Non-zero blocks updates.
        /// </summary>
        int PreventUpdateOfStorage { get; set; }
    }
}
