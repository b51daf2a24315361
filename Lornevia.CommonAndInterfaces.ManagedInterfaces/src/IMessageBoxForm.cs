using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    /// <summary>
    /// Message box dialog: shows a text with a caption and buttons and returns the button pressed.
    /// </summary>
    public interface IMessageBoxForm {
        MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon = MessageBoxImage.None);
    }
}
