using System.Windows;
using System.Windows.Media;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// Reads the drawings (logos, icons) of the application's resources by key.
    /// </summary>
    public static class WpfResources
    {
        /// <summary>
        /// Null when there is no application or no drawing of that key.
        /// </summary>
        public static DrawingImage GetDrawingImage(string key)
        {
            return Application.Current != null ? Application.Current.TryFindResource(key) as DrawingImage : null;
        }
    }
}
