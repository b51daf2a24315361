namespace Lornevia.CommonAndInterfaces.Interop.ConfigurationManagement
{
    /// <summary>
    /// A core component whose settings are read and written by name.
    /// </summary>
    public interface IConfigurableItem
    {
        object GetParameter(string name);
        void SetParameter(string name, object value);
    }
}
