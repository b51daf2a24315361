/*
 * Input dialog with a caption, a label, the entered string and keyboard visibility. It is shown
 * with an owner window, either modeless or not.
 */
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    public interface IInputForm {
        string InputCaption { get; set; }
        string InputLabel { get; set; }
        string InputString { get; set; }
        Visibility KeyboardVisibility { get; set; }

        bool Show(Window owner, bool modeless);
    }
}
