namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// One application known to the remote-application manager.
    /// </summary>
    public interface IRemoteApplication
    {
        /// <summary>
        /// Not 0 while the application is logged in.
        /// </summary>
        int IsLoggedIn { get; }

        /// <summary>
        /// The name that prefixes the application's parameter paths.
        /// </summary>
        string UniqueName { get; }
    }
}
