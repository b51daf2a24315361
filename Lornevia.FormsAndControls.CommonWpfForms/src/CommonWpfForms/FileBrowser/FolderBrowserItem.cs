using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    /// <summary>
    /// A folder in the folder tree of the file browser; its sub-folders are read when it is first
    /// expanded. A selected folder is announced to all listeners of OnFolderBrowserItemSelected.
    /// </summary>
    public class FolderBrowserItem : IFolderBrowserItem, INotifyPropertyChanged
    {
        private readonly ObservableCollection<FolderBrowserItem> _subFolderBrowserItems = new ObservableCollection<FolderBrowserItem>();
        private bool _subFoldersAdded;
        private bool _isExpanded;
        private bool _isSelected;
        private Visibility _imageVisibility = Visibility.Collapsed;

        public static event OnFolderSelectedEventHandler OnFolderBrowserItemSelected;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A drive ("C:\") is named without its trailing separator ("C:").
        /// </summary>
        public FolderBrowserItem(string fullName)
        {
            FullName = fullName;
            string trimmed = fullName.TrimEnd('\\', '/');
            int separator = trimmed.LastIndexOfAny(new[] { '\\', '/' });
            Name = separator >= 0 ? trimmed.Substring(separator + 1) : trimmed;
        }

        public ObservableCollection<FolderBrowserItem> SubFolderBrowserItems
        {
            get { return _subFolderBrowserItems; }
        }

        public string Name { get; set; }
        public string FullName { get; set; }
        public BitmapSource Image { get; set; }

        public Visibility ImageVisibility
        {
            get { return _imageVisibility; }
            set { _imageVisibility = value; Notify("ImageVisibility"); }
        }

        /// <summary>
        /// Expanding reads the sub-folders of the children, so they show whether they can be
        /// expanded in turn.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                if (value)
                {
                    AddSubFolders();
                    foreach (var subFolder in _subFolderBrowserItems)
                    {
                        subFolder.AddSubFolders();
                    }
                }
                Notify("IsExpanded");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                Notify("IsSelected");
                if (value && OnFolderBrowserItemSelected != null)
                {
                    OnFolderBrowserItemSelected(this);
                }
            }
        }

        /// <summary>
        /// Reads the sub-folders once; a folder that cannot be read has none.
        /// </summary>
        public void AddSubFolders()
        {
            if (_subFoldersAdded)
            {
                return;
            }
            _subFoldersAdded = true;
            try
            {
                foreach (var subFolder in Directory.GetDirectories(FullName))
                {
                    _subFolderBrowserItems.Add(new FolderBrowserItem(subFolder) { ImageVisibility = ImageVisibility });
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
