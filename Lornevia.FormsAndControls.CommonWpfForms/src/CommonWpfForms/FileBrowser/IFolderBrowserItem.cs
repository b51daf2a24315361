/*
 * Contract for a folder browser tree node: expansion and selection state, a short name and a full
 * name, an icon with its visibility, and an AddSubFolders method.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    #region

    using System.Windows;
    using System.Windows.Media.Imaging;

    #endregion

    public interface IFolderBrowserItem
    {
        #region Properties

        bool IsExpanded { get; set; }

        bool IsSelected { get; set; }

        string Name { get; set; }

        string FullName { get; set; }
        BitmapSource Image { get; set; }
        Visibility ImageVisibility { get; set; }

        #endregion

        #region Public Methods

        void AddSubFolders();

        #endregion
    }
}
