namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Attributes of one parameter object, with a result code and an explanatory text on each
    /// call. The attribute walk reports result 1 after the last name.
    /// </summary>
    public interface IParameterDN
    {
        void GetFirstAttribute_r(out string attributeName, out int result, out string additionalInfo);
        void GetNextAttribute_r(out string attributeName, out int result, out string additionalInfo);
        void GetAttribute_r(string attributeName, out object attributeValue, out int result, out string additionalInfo);
        void SetAttribute_r(string attributeName, object attributeValue, out int result, out string additionalInfo);
    }
}
