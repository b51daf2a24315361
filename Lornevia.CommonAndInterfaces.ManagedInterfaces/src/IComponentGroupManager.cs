/*
 * Finds services in a component group by interface GUID, passed by ref, or by Type, and lists all
 * components.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Collections.Generic;

    public interface IComponentGroupManager
    {
        object GetServiceByGuid(ref Guid riid);
        object GetServiceByType(Type serviceType);
        List<object> Components { get; }
    }
}
