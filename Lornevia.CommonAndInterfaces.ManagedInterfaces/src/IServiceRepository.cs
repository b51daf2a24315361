namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Describes an alternative way of sharing OOP components.
    /// </summary>
    public interface IServiceRepository
    {
        /// <summary>
        /// Services are keyed by T, so register and resolve with the same type argument.
        /// </summary>
        void Register<T>(T service);
        T Resolve<T>();
    }
}
