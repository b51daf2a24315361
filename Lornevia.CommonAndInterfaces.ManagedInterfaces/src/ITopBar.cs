namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The top bar of the main window.
    /// </summary>
    public interface ITopBar
    {
        /// <summary>
        /// The values shown on the top bar.
        /// </summary>
        IRegisterMenuItem TopBarValues { get; }

        /// <summary>
        /// True when the top bar offers shutdown.
        /// </summary>
        bool HasShutdown { get; }

        string ProductSubText { get; set; }
    }
}
