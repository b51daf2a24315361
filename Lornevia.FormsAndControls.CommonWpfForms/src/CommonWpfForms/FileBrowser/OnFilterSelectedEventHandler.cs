/*
 * Delegate signature for handlers that receive the selected FileFilter.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    public delegate void OnFilterSelectedEventHandler(FileFilter fileFilter);
}
