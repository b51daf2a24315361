// Stand-in for the native sonar core (a host): the run control that the core's components share. Each
// stand-in of this assembly is a plain component that ComponentManager creates from the configuration.
using System;
using System.Collections.Generic;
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

        /// <summary> Adds a subscriber to a stand-in's list (locked on the list). </summary>
        protected static bool Subscribe<T>(List<T> clients, T client)
        {
            lock (clients)
            {
                clients.Add(client);
            }
            return true;
        }

        /// <summary> Removes a subscriber; false if it was not subscribed. </summary>
        protected static bool Unsubscribe<T>(List<T> clients, T client)
        {
            lock (clients)
            {
                return clients.Remove(client);
            }
        }

        /// <summary> The subscribers at this moment, to notify outside the lock. </summary>
        protected static T[] Clients<T>(List<T> clients)
        {
            lock (clients)
            {
                return clients.ToArray();
            }
        }
    }
}
