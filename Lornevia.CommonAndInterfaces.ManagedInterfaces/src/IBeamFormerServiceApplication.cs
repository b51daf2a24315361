namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A beamformer host application, identified by name and URL, that hands out service proxies.
    /// </summary>
    public interface IBeamFormerServiceApplication
    {
        string Name
        {
            get;
        }
        string Url
        {
            get;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        ServiceApplicationState State
        {
            get;
        }

        /// <summary>
        /// Acquires the service proxy.
        /// The client shall immediately Release his service proxy after finishing the task
        /// </summary>
        /// <param name="callback">The callback.</param>
        T AcquireServiceProxy<T>(IServiceClientCallback callback) where T : class;

        /// <summary>
        /// Releases the service proxy.
        /// The client shall Release his service proxy as soon as possible after finishing any task
        /// The client is expected to release his proxy before declaring his finish to top service application
        /// </summary>
        /// <param name="callback">The callback.</param>
        bool ReleaseServiceProxy<T>(IServiceClientCallback callback) where T : class;

        /// <summary>
        /// Marks that this application has begun shutting down.
        /// </summary>
        void ShutdownInProgress();
    }
}
