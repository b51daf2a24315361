using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Utility.Configuration
{
    /// <summary>
    /// Typed reading of a component's configuration storage.
    /// </summary>
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Reads the string or int value of the given name, or gives defValue when the storage has
        /// no such value.
        /// </summary>
        public static T GetValue<T>(this IHierarchicalParameterStg stg, string name, T defValue)
        {
            object value = defValue;
            if (typeof(T) == typeof(string))
            {
                value = stg.GetValue(name, (string)value);
            }
            else if (typeof(T) == typeof(int))
            {
                value = stg.GetValue(name, (int)value);
            }
            return (T)value;
        }
    }
}
