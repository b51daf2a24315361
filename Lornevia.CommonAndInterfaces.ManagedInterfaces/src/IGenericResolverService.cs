/*
 * Creates objects of type T either by name, or by type together with a shared-part flag and a view
 * name.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IGenericResolverService<T>
    {
        T CreateObjectByName(string name);
        T CreateObjectByType(Type type, bool sheredPart, string viewName);
    }
}
