/*
 * Loads function key configuration from a parameter storage and a service provider, then releases
 * those services through ReleaseServices.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    public interface IFunctionKeyHandler {
        bool LoadConfiguration(IHierarchicalParameterStg rootStg, IServiceProvider integrator);
        void ReleaseServices();
    }
}
