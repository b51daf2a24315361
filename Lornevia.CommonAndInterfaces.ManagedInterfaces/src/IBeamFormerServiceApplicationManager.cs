namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Tracks the beamformer host applications and broadcasts new, stopped and restarted hosts.
    /// </summary>
    public interface IBeamFormerServiceApplicationManager
    {
        /// <summary>
        /// Gets the service application.
        /// </summary>
        /// <param name="url">Url of the service application.</param>
        /// <returns></returns>
        IBeamFormerServiceApplication GetServiceApplication(string url);
        /// <summary>
        /// Gets the beam former service applications.
        /// </summary>
        /// <value>The beam former service applications.</value>
        List<IBeamFormerServiceApplication> BeamFormerServiceApplications
        {
            get;
        }
        /// <summary>
        /// Applications the shutdown in progress.
        /// Any application who starts a shutdown process or declaring shut down must call this fucntion before announcing ShutDown.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <returns></returns>
        bool ApplicationShutdownInProgress(IBeamFormerServiceApplication application);
        /// <summary>
        /// service management ui subscribes to listening to the host broadcasting, 
        /// receives a new set of beam former, and report it to the ui, and reset the UI
        /// </summary>
        event BeamFormerServiceApplicationEventHandler NotifyNewApplication;

        /// when stopped, no reset, just report this host's death
        event BeamFormerServiceApplicationEventHandler NotifyApplicationStopped;
        /// <summary>
        /// when restarted, reset the UI
        /// </summary>
        event BeamFormerServiceApplicationEventHandler NotifyApplicationRestarted;
        /// <summary>
        /// Marks that the named application has begun starting.
        /// </summary>
        void ApplicationStartupInProgress(string appName);
    }
}
