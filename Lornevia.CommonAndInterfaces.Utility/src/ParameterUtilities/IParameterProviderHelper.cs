namespace Lornevia.CommonAndInterfaces.Utility.ParameterUtilities
{
    /// <summary>
    /// Typed reads and writes of a component's named parameters.
    /// </summary>
    public interface IParameterProviderHelper
    {
        /// <summary>
        /// The parameter's value, or defaultValue when it cannot be read or has another type.
        /// </summary>
        T GetParameter<T>(string name, T defaultValue);

        /// <summary>
        /// Writes the parameter; true when the provider accepted it.
        /// </summary>
        bool SetParameter(string name, object value);
    }
}
