using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
    /// <summary>
    /// The drag thumb of an edited line, showing the given cursor.
    /// </summary>
    public class MyThumb : Thumb
    {
        public MyThumb(Cursor cursor)
        {
            Cursor = cursor;
        }
    }
}
