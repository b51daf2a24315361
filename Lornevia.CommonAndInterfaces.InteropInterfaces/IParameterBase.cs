namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Attributes of a parameter object, read and written with a result code and an explanatory
    /// text.
    /// </summary>
    public interface IParameterBase
    {
        void GetAttribute_r(string attributeName, out object attributeValue, out int result, out string additionalInfo);
        void SetAttribute_r(string attributeName, object attributeValue, out int result, out string additionalInfo);
    }
}
