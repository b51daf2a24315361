using System.Drawing;

namespace Lornevia.CommonAndInterfaces.Utility.Properties
{
    /// <summary>
    /// The arrow cursor images of SystemCursor's skins. The artwork is not part of the sources:
    /// each is a plain, blank 32 x 32 placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Arrow_white
        {
            get { return new Bitmap(32, 32); }
        }

        internal static Bitmap Arrow_black
        {
            get { return new Bitmap(32, 32); }
        }

        internal static Bitmap Arrow_night
        {
            get { return new Bitmap(32, 32); }
        }
    }
}
