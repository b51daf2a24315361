namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Version 2 of the XML storage interface; no caller uses a member of its own.
    /// </summary>
    public interface IXmlStructuredStorage2
    {
    }
}
