namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// A view placed in a channel window; it is given, and gives back, the window's info (IChannelWindowInfo).
    /// </summary>
    public interface IScreenWindow
    {
        void GetWindowInfo(out object ppUnkWi);

        void SetWindowInfo(object pUnkWI);
    }
}
