namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Told by the remote-application manager when a remote application appears, connects,
    /// disconnects or changes; pIUnkApp is the application concerned.
    /// </summary>
    public interface IRemoteApplicationObserver
    {
        void NotifyApplicationAlive(object pIUnkApp);
        void NotifyApplicationConnected(object pIUnkApp);
        void NotifyApplicationDisconnected(object pIUnkApp);
        void NotifyApplicationNameChanged(object pIUnkApp);
        void NotifyApplicationParameterChanged(object pIUnkApp);
        void NotifyNewApplication(object pIUnkApp);
    }
}
