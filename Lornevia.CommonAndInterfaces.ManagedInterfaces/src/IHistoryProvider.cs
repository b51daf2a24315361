using System.Windows.Media.Imaging;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    /// <summary>
    /// Provider interface for an image provider
    /// NextImage() will be called each ping, if the provider is in History mode
    /// </summary>
    public interface IHistoryProvider {
        /// <summary>
        /// This will be called each ping, if the provider is in History mode
        /// </summary>
        BitmapFrame NextImage();
    }
}
