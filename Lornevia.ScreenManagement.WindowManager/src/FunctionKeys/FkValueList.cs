using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ScreenManagement.WindowManager.FunctionKeys
{
    /// <summary>
    /// Reads the value list (the ValueList attribute) of a parameter for the function key proxies.
    /// </summary>
    internal static class FkValueList
    {
        /// <summary>
        /// The value list of the parameter object the server sent with a value, or null when it has none.
        /// </summary>
        internal static string[] Read(object parameter)
        {
            var attributes = new AttributeCollection(parameter);
            if (!attributes.Contains(ParamAttributes.ValueList))
                return null;
            return Split(attributes[ParamAttributes.ValueList].Value as string);
        }

        /// <summary>
        /// The entries of a value list string, or null for an empty one.
        /// </summary>
        internal static string[] Split(string valueList)
        {
            if (string.IsNullOrEmpty(valueList))
                return null;
            return valueList.Split(ParamAttributes.ValueListSeparator[0]);
        }
    }
}
