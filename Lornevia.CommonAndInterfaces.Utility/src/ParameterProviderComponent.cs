using System;
using System.Collections;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Base of a component that publishes parameters: keeps the configuration storage and the
    /// integrator it is given and hands each run control step to the matching On... method.
    /// </summary>
    public class ParameterProviderComponent : ParameterProvider, IComponentRunControl, IComponentInfo
    {
        /// <summary> Used by IComponentInfo for the Name property </summary>
        protected string ComponentName { get; set; }

        /// <summary> Used by IComponentInfo for the Description property </summary>
        protected string ComponentDescription { get; set; }

        /// <summary> Used by IComponentInfo for the Id property </summary>
        protected int ComponentId { get; set; }

        /// <summary> The integrator given to AcquireServices; null again after ReleaseServices </summary>
        protected IServiceProvider Integrator { get; set; }

        /// <summary> The configuration storage given to LoadConfiguration </summary>
        protected IHierarchicalParameterStg ConfigStg { get; set; }

        /// <summary>
        /// Returns default(T), null for interfaces, while no integrator is held.
        /// </summary>
        public T LocateService<T>()
        {
            return Integrator != null ? (T)Integrator.GetService(typeof(T)) : default(T);
        }

        /// <summary>
        /// The sub components, or null when the component has none.
        /// </summary>
        protected virtual IEnumerable GetChildren()
        {
            return null;
        }

        protected virtual bool OnLoadConfiguration()
        {
            return true;
        }

        protected virtual bool OnAcquireServices()
        {
            return true;
        }

        protected virtual bool OnStart()
        {
            return true;
        }

        protected virtual bool OnStop()
        {
            return true;
        }

        protected virtual bool OnReleaseServices()
        {
            return true;
        }

        /// <summary>
        /// Derived components that hold native resources release them here.
        /// </summary>
        public virtual void Dispose()
        {
        }

        // IComponentRunControl

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            ConfigStg = stg;
            return OnLoadConfiguration();
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            Integrator = integrator;
            return OnAcquireServices();
        }

        public bool Start()
        {
            return OnStart();
        }

        public bool Stop()
        {
            return OnStop();
        }

        /// <summary>
        /// The integrator is dropped after OnReleaseServices, so that method can still use it.
        /// </summary>
        public bool ReleaseServices()
        {
            bool result = OnReleaseServices();
            Integrator = null;
            return result;
        }

        // IComponentInfo

        string IComponentInfo.Name
        {
            get { return ComponentName; }
            set { ComponentName = value; }
        }

        int IComponentInfo.Id
        {
            get { return ComponentId; }
            set { ComponentId = value; }
        }

        string IComponentInfo.Description
        {
            get { return ComponentDescription; }
            set { ComponentDescription = value; }
        }

        IEnumerable IComponentInfo.Children
        {
            get { return GetChildren(); }
        }

        /// <summary>
        /// The first sub component with that name, or null.
        /// </summary>
        object IComponentInfo.GetChildByName(string child)
        {
            IEnumerable children = GetChildren();
            if (children == null)
            {
                return null;
            }
            foreach (object o in children)
            {
                IComponentInfo info = o as IComponentInfo;
                if (info != null && info.Name == child)
                {
                    return o;
                }
            }
            return null;
        }
    }
}
