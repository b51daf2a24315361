namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Values kept as CDATA sections of an XML storage; the calls return their result code (0 is
    /// success).
    /// </summary>
    public interface IStructuredParameterStorageXML
    {
        int GetCDataStrValue(string valueName, out string strValue);
        int SetCDataStrValue(string valueName, string strValue);
    }
}
