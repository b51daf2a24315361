namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Reads and sets the process environment for the components.
    /// </summary>
    public interface IInstallationControl
    {
        void ButtonPushed(string bstrButton);
        string GetEnvVal(string bstrEnvName);
        void SetEnvVal(string bstrEnvName, object vEnvVal);
    }
}
