using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Number entry field of the dialogs (015, 027, 008 XAML); its callers use it as a text box.
    /// </summary>
    public class NumericUpDown : TextBox
    {
    }
}
