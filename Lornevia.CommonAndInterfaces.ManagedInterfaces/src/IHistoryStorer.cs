using System.Linq;
using System.Windows.Media.Imaging;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    /// <summary>
    /// A storer interface for history, which is going to store history images
    /// </summary>
    public interface IHistoryStorer {
        /// <summary>
        /// Add a provider to the storer
        /// </summary>
        /// <param name="provider">provider to be added</param>
        /// <returns>True if the provider was added, false else</returns>
        bool AddClient(IHistoryProvider provider);
        /// <summary>
        /// Remove a provider from the storer
        /// </summary>
        /// <param name="provider">provider to be removed</param>
        /// <returns>True if the provider was removed, false else</returns>
        bool RemoveClient(IHistoryProvider provider);
        /// <summary>
        /// Call to set a new image. This is normally called from the server at the end of a ping
        /// </summary>
        /// <param name="image">new image</param>
        /// <returns>True if the new image was accepted, false else</returns>
        bool NewImage(BitmapFrame image);
    }
}
