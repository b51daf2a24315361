namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Version 4 of the XML storage interface; no caller uses a member of its own.
    /// </summary>
    public interface IXmlStructuredStorage4
    {
    }
}
