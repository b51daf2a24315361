using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// The icon images of the current skin, looked up by resource key in the application resources.
    /// </summary>
    public static class IconImages
    {
        private static readonly Dictionary<string, DrawingImage> Images = new Dictionary<string, DrawingImage>();

        /// <summary>
        /// Returns the icon image with the given key; null when the skin has no such image.
        /// </summary>
        public static DrawingImage Get(string name)
        {
            lock (Images)
            {
                DrawingImage image;
                if (!Images.TryGetValue(name, out image))
                {
                    image = Application.Current.TryFindResource(name) as DrawingImage;
                    Images[name] = image;
                }
                return image;
            }
        }

        /// <summary>
        /// Reads every image handed out so far again from the resources of the skin now loaded.
        /// </summary>
        public static void ReloadImages()
        {
            lock (Images)
            {
                foreach (var name in new List<string>(Images.Keys))
                {
                    Images[name] = Application.Current.TryFindResource(name) as DrawingImage;
                }
            }
        }
    }
}
