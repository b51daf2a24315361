namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Attributes of one parameter object, failures raised as COMException.
    /// </summary>
    public interface IParameter
    {
        void GetFirstAttribute(out string attribName);
        void GetNextAttribute(out string attribName);
        void GetAttribute(string attribName, out object attrib);
    }
}
