namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Called with the name and the new value of a changed attribute.
    /// </summary>
    public delegate void AttributeValueChangedHandler(string attributeName, object attributeValue);
}
