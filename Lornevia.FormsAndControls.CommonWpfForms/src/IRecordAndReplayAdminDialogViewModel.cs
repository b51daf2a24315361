/*
 * Contract for a record-and-replay administration dialog view model. File and folder operations
 * take the view's selected items as an IList. Settable enable flags for the move, copy, delete, up
 * and down buttons let the view bind button state, and SelectedFile with SelectedFileIndex track
 * the current file entry.
 */
using System.Collections;
using System.Windows;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;

namespace Lornevia.FormsAndControls
{
    public interface IRecordAndReplayAdminDialogViewModel
    {
        #region Methods

        void AddFile();
        void DeleteFile(IList iList);
        void FileUp(IList iList);
        void FileDown(IList iList);

        #endregion

        #region Properties

        bool ButtonFileMoveEnabled { get; set; }
        bool ButtonFileCopyEnabled { get; set; }
        bool ButtonFileDeleteEnabled { get; set; }
        bool ButtonUpEnabled { get; set; }
        bool ButtonDownEnabled { get; set; }

        IFileListEntry SelectedFile { get; set; }
        int SelectedFileIndex { get; set; }

        #endregion

        #region Methods

        void NewFolder();
        void MoveFolderDown(IList selectedItems);
        void MoveFolderUp(IList selectedItems);
        void DeleteFolder(IList selectedItems);
        void RenameFolder(IList selectedItems);
        void MoveFile(IList selectedItems);
        void CopyFile(IList selectedItems);

        #endregion
    }
}
