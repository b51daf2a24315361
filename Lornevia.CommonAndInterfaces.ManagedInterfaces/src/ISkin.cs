/*
 * Renders a skin for a given state into a rectangle, either as a bitmap or drawn directly.
 */
using System.Drawing;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ISkin
    {
	Bitmap GetBitmap(int state, Rectangle dstRect);
        void Draw(System.Windows.Forms.PaintEventArgs e, int state, Rectangle dstRect);

        Size SkinSize { get; }
    }
}
