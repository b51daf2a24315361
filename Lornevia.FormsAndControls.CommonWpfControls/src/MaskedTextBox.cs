using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Text entry field of the licence dialog (008 XAML); its callers bind its Text.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
    }
}
