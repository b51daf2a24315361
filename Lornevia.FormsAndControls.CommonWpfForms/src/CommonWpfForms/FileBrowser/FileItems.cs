/*
 * Fills the collection with a folder's subfolders first and then its files. Only the file listing
 * is narrowed by the Filter pattern.
 */
using System.Collections.ObjectModel;
using System.IO;

namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    public class FileItems : ObservableCollection<FileItem>
    {
        private string _filter = string.Empty;
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        public void RefreshFilesInFolder(string folder)
        {
            // Cleared before the existence check, so a missing folder leaves an empty list.
            Clear();
            if (System.IO.Directory.Exists(folder))
            {
                foreach (var subFolder in System.IO.Directory.GetDirectories(folder))
                {
                    Add(new FileItem(subFolder));
                }
                // This Directory is the wrapper class in this namespace. Filter defaults to empty,
                // which lists all files.
                foreach (var file in Directory.GetFiles(folder, Filter))
                {
                    Add(new FileItem(file));
                }
            }
        }
    }
}
