using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// The application's message box (Instantiator.CreateMessageBox makes it from CommonWpfForms.dll):
    /// owned by the given window when there is one.
    /// </summary>
    public class MessageBoxForm : IMessageBoxForm
    {
        public MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon = MessageBoxImage.None)
        {
            if (owner != null)
            {
                return MessageBox.Show(owner, text, caption, button, icon);
            }
            return MessageBox.Show(text, caption, button, icon);
        }
    }
}
