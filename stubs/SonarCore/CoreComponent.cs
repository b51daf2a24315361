// Stand-in for the native sonar core (a host): the run control that the core's components share. Each
// stand-in of this assembly is a plain component that ComponentManager creates from the configuration.
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// Keeps the configuration node and the integrator that ComponentManager passes in.
    /// </summary>
    public abstract class CoreComponent : IComponentRunControl
    {
        /// <summary> The component's own configuration node </summary>
        protected IHierarchicalParameterStg ConfigStg { get; private set; }

        /// <summary> The integrator; null again after ReleaseServices </summary>
        protected IServiceProvider Integrator { get; private set; }

        public virtual bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            ConfigStg = stg;
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            Integrator = integrator;
            return true;
        }

        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool ReleaseServices()
        {
            Integrator = null;
            return true;
        }
    }
}
