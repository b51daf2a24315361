using System;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Typed service look-up on a service provider.
    /// </summary>
    public static class ServiceProviderExtensions
    {
        /// <summary>
        /// The service of type T, or null when the provider has none.
        /// </summary>
        public static T GetService<T>(this IServiceProvider serviceProvider) where T : class
        {
            return serviceProvider.GetService(typeof(T)) as T;
        }
    }
}
