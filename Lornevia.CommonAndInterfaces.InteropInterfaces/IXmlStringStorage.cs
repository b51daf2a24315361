namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// An XML storage that can be read from and written to a string; no caller uses a member of
    /// its own.
    /// </summary>
    public interface IXmlStringStorage
    {
    }
}
