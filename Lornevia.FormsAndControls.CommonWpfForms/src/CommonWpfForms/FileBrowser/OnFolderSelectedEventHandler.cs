/*
 * Delegate signature for handlers that receive the selected folder browser item.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    public delegate void OnFolderSelectedEventHandler(IFolderBrowserItem selectedFolderBrowserItem);
}
