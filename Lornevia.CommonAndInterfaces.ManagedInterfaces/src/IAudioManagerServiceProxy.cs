/*
 * Connects to and disconnects from an audio manager service through COM. Connect takes a callback
 * that the service uses to report disconnection and errors, and it returns a success flag plus a
 * text result through its out parameter.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Runtime.InteropServices;

    #region Interface IAudioManagerServiceProxy

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IAudioManagerServiceProxy
    {
        bool Connect(string theUrl, IAudioManagerServiceProxyCallback callback, out string resultInfo);
        bool Disconnect();
    }

    #endregion

    #region Interface IAudioManagerServiceProxyCallback

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IAudioManagerServiceProxyCallback
    {
        void NotifyServiceDisconnected(string theInfo);
        void NotifyServiceError(string theErrorInfo);
    }

    #endregion
}
