/*
 * Returns a service instance for a requested type, typed as object.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IServiceLocator
    {
        object LocateService(Type t);
    }
}
