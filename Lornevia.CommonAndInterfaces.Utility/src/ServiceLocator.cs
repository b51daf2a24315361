using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Finds services through the run context a component is given (the integrator or another
    /// IServiceProvider). Returns null for a service the provider does not have, or when the run
    /// context is no service provider.
    /// </summary>
    public class ServiceLocator : IServiceLocator
    {
        private readonly IServiceProvider _provider;

        public ServiceLocator(object serviceProvider)
        {
            _provider = serviceProvider as IServiceProvider;
        }

        public object LocateService(Type t)
        {
            return _provider == null ? null : _provider.GetService(t);
        }

        public static object LocateService(object serviceProvider, Type t)
        {
            return new ServiceLocator(serviceProvider).LocateService(t);
        }

        public static T LocateService<T>(object serviceProvider) where T : class
        {
            return LocateService(serviceProvider, typeof(T)) as T;
        }
    }
}
