/*
 * Maps types to service objects in one lazily created instance, resolving by exact type first and
 * then through a registered MEF CompositionContainer.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;

namespace Lornevia.ComponentManagement.ComponentManager
{
    /// <summary>
    /// Local class storing available service interfaces.
    /// </summary>
    class ServiceRegistry
    {
        private static ServiceRegistry _instance;
        /// <summary>
        /// Keys are Type objects from Register; values are cast back to T in Resolve.
        /// </summary>
        private readonly IDictionary<object,object> _services = new Dictionary<object, object>();

        private ServiceRegistry()
        {
        }

        /// <summary>
        /// Gets the singleton instance of the service registry.
        /// </summary>
        internal static ServiceRegistry Instance
        {
            get { return _instance ?? (_instance = new ServiceRegistry()); }
        }
        
        public void Register<T>(T service)
        {
            // Keyed by the type argument, not the runtime type; registering the same T twice makes
            // Dictionary.Add throw ArgumentException.
            _services.Add(typeof(T),service);
        }

        public T Resolve<T>()
        {
            try
            {
                if (_services.ContainsKey(typeof(T)))
                    return (T) _services[typeof(T)];
                // A container is found only if registered as Register<CompositionContainer>; it
                // then supplies a T export or default.
                if (_services.ContainsKey(typeof(CompositionContainer)))
                {
                    var container = _services[typeof(CompositionContainer)] as CompositionContainer;
                    if (container!=null)
                        return container.GetExportedValueOrDefault<T>();
                }
            }
            catch (KeyNotFoundException)
            {
                return default(T);
            }
            // Reached when neither a T entry nor a container is registered.
            return default(T);
        }
        
    }
}
