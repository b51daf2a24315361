/*
 * Two contracts: one exposes the managed components and shared global parameter storage; the other
 * is the run control each component offers, from loading configuration and acquiring services
 * through start and stop to releasing services.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Serialization;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IComponentManager
    {
        object Components { get; }

        IHierarchicalParameterStg GlobalParameterStorage { get; }
    }

    public interface IComponentRunControl
    {
        // Initialize
        bool LoadConfiguration(IHierarchicalParameterStg stg);
        bool AcquireServices(IServiceProvider integrator);

        // Task execution related methods
        bool Start();
        bool Stop();

        // Shutdown Operation
        bool ReleaseServices();
    }
}
