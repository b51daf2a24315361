namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Raises AttributeChanged when an attribute of the object changes.
    /// </summary>
    public interface IAttributeValueChanged
    {
        event AttributeValueChangedHandler AttributeChanged;
    }
}
