namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// The channel window a view lies in: its channel and the overlays (views) registered on it.
    /// </summary>
    public interface IChannelWindowInfo
    {
        string ChannelId { get; set; }

        void GetOverlays(int lOverlayType, out object ppunkOverlay);

        void RegisterOverlay(object punkOverlay, int lOverlayType);
    }
}
