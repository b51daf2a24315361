/*
 * Reads and writes named parameters through IParameterProviderDN, turning a negative result code
 * into the default value or false.
 */
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.ParameterUtilities
{
    /// <summary>
    /// IParameterProviderHelper over an object that implements IParameterProviderDN; an object
    /// without it reads every default and accepts no write.
    /// </summary>
    public class ParameterProviderHelper : IParameterProviderHelper
    {
        private readonly IParameterProviderDN _provider;

        public ParameterProviderHelper(object provider)
        {
            // A failed cast leaves _provider null, so every read returns the default and every
            // write returns false.
            _provider = provider as IParameterProviderDN;
        }

        public T GetParameter<T>(string name, T defaultValue)
        {
            if (_provider == null)
                return defaultValue;

            object value;
            int result;
            _provider.GetParameter_r(name, out value, out result);
            // A negative result or a value of another type yields defaultValue, with no
            // conversion: for example, a double read as int returns the default.
            if (result < 0 || !(value is T))
                return defaultValue;

            return (T)value;
        }

        public bool SetParameter(string name, object value)
        {
            if (_provider == null)
                return false;

            int result;
            _provider.SetParameter_r(name, value, out result);
            return result >= 0;
        }
    }
}
