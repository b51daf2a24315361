/*
 * Creates an object of a named type from an assembly file, or from the calling assembly when no
 * file is given. Any failure is logged and gives default(T).
 */
using System;
using System.Reflection;

namespace Lornevia.ComponentManagement.ComponentManager
{
    internal class ComponentFactory
    {
        internal static T CreateInstance<T>(string assemblyFileName, string classNamespace)
        {
            try
            {
                // A load error, a missing file or a failed cast all land in the catch and give
                // default(T).
                var ass = assemblyFileName != null ? Assembly.LoadFrom(assemblyFileName) : Assembly.GetCallingAssembly();
                if (null != ass)
                    return (T)ass.CreateInstance(classNamespace);
            }
            catch (Exception exception)
            {
                MessageLogger.LogMessage("CreateInstance failed: " + (assemblyFileName ?? "null") + "; " + (classNamespace ?? "null") + exception.ToString(), MessageType.Debug);
            }

            return default(T);
        }
    }
}
