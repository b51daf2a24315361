using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.ParameterUtilities
{
    /// <summary>
    /// Walks the core's object tree through IObjectInfo.
    /// </summary>
    public static class ObjectInfoExtensions
    {
        /// <summary>
        /// The direct sub-objects of an IObjectInfo that are of type T; none for any other object.
        /// </summary>
        public static IEnumerable<T> SubObjectsOfType<T>(this object container)
        {
            var objectInfo = container as IObjectInfo;
            if (objectInfo == null)
                return Enumerable.Empty<T>();

            object enumerator;
            objectInfo.EnumSubObjects(out enumerator);
            return new ComEnumUnknown(enumerator).OfType<T>().ToList();
        }

        /// <summary>
        /// The IObjectInfo name of an object, or null when it has none.
        /// </summary>
        public static string GetName(this object obj)
        {
            var objectInfo = obj as IObjectInfo;
            return objectInfo != null ? objectInfo.Name : null;
        }
    }
}
