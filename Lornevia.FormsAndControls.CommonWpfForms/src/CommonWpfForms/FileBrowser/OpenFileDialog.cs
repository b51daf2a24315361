/*
 * Builds the browser window in code: a folder tree of FolderBrowserItem roots, a list of FileItem
 * entries for the current folder, and a bar with a filter box, OK and Cancel. The caller's
 * properties are read only when the window loads, in Populate, so they must be set before it is
 * shown. Selecting a tree node or opening a folder entry leads to ShowFolder, which records
 * _currentFolder and refreshes the file list. OK or a double-click leads to OpenSelected, which
 * fills FileName and FileNames and stores the folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    /// <summary>
    /// The application's own file browser, restricted to the root folders it is given: the folder
    /// tree on the left, the files of the selected folder (by the chosen filter) on the right. The
    /// last folder is kept in the parameter storage it is given.
    /// </summary>
    public class OpenFileDialog : Window
    {
        /// <summary>
        /// Key under which Populate reads the last folder and OpenSelected writes it.
        /// </summary>
        private const string LastFolderKey = "FileBrowserFolder";

        private readonly IParamStg _parameterStorage;
        private readonly FolderItems _folderItems = new FolderItems();
        private readonly FileItems _fileItems = new FileItems();
        private readonly FileFilters _fileFilters = new FileFilters();
        private readonly ListBox _fileList = new ListBox();
        /// <summary>
        /// Null until a folder is shown; a filter change refreshes the list only once this is set.
        /// </summary>
        private string _currentFolder;

        public OpenFileDialog(IParamStg parameterStorage)
        {
            _parameterStorage = parameterStorage;
            Width = 800;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The template takes a node's children from SubFolderBrowserItems, so the tree grows
            // as FolderBrowserItem fills that collection.
            var folderTemplate = new HierarchicalDataTemplate(typeof(FolderBrowserItem)) { ItemsSource = new Binding("SubFolderBrowserItems") };
            var folderName = new FrameworkElementFactory(typeof(TextBlock));
            folderName.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            folderTemplate.VisualTree = folderName;
            var folderStyle = new Style(typeof(TreeViewItem));
            // Two-way bindings tie the tree to FolderBrowserItem. Expanding a node sets
            // IsExpanded, which reads the sub-folders on demand, and an IsSelected set in code
            // shows up as the tree's selection.
            folderStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay }));
            folderStyle.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            var folderTree = new TreeView { ItemsSource = _folderItems, ItemTemplate = folderTemplate, ItemContainerStyle = folderStyle };
            // NewValue is null when the selection is cleared; the cast then gives null and nothing
            // is shown.
            folderTree.SelectedItemChanged += (sender, args) =>
            {
                var folder = args.NewValue as FolderBrowserItem;
                if (folder != null)
                {
                    ShowFolder(folder.FullName);
                }
            };

            _fileList.ItemsSource = _fileItems;
            // A double-click acts like OK: it opens a selected folder or accepts the selected
            // files.
            _fileList.MouseDoubleClick += (sender, args) => OpenSelected();

            var filterBox = new ComboBox { ItemsSource = _fileFilters, Width = 250 };
            // A selection that is not a FileFilter arrives as null through the cast.
            filterBox.SelectionChanged += (sender, args) => _fileFilters.SelectedItem = filterBox.SelectedItem as FileFilter;
            // A null filter becomes an empty filter string. Without a current folder there is
            // nothing to refresh, so before the first folder is shown the list stays empty.
            _fileFilters.OnFilterSelected += fileFilter =>
            {
                _fileItems.Filter = fileFilter != null ? fileFilter.Filter : string.Empty;
                if (_currentFolder != null)
                {
                    _fileItems.RefreshFilesInFolder(_currentFolder);
                }
            };

            var okButton = new Button { Content = "OK", Width = 80, IsDefault = true };
            okButton.Click += (sender, args) => OpenSelected();
            // IsCancel makes Escape and this button close the window without setting FileName;
            // IsDefault makes Enter run OpenSelected through the OK button.
            var cancelButton = new Button { Content = "Cancel", Width = 80, IsCancel = true };

            var bottomLine = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            bottomLine.Children.Add(filterBox);
            bottomLine.Children.Add(okButton);
            bottomLine.Children.Add(cancelButton);

            // The tree keeps the default column 0 and row 0. The file list takes column 1, which
            // gets two thirds of the width (1* against 2*). The bottom bar sits in the auto-height
            // row 1 across both columns.
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetColumn(_fileList, 1);
            Grid.SetRow(bottomLine, 1);
            Grid.SetColumnSpan(bottomLine, 2);
            grid.Children.Add(folderTree);
            grid.Children.Add(_fileList);
            grid.Children.Add(bottomLine);
            Content = grid;

            // Deferring Populate to Loaded lets the caller set RootFolders, Filter and the other
            // properties after construction.
            Loaded += (sender, args) => Populate(filterBox);
        }

        /// <summary>
        /// "Description|pattern|Description|pattern", as for the Windows dialog.
        /// </summary>
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }

        /// <summary>
        /// The folders the browser shows, separated by ';'.
        /// </summary>
        public string RootFolders { get; set; }
        public bool Multiselect { get; set; }

        /// <summary>
        /// When set, the folder kept in storage is not changed by this browse.
        /// </summary>
        public bool RestoreDirectory { get; set; }

        public string FileName { get; private set; }
        public string[] FileNames { get; private set; }

        private void Populate(ComboBox filterBox)
        {
            // Extended lets Shift and Ctrl pick several files; Single allows one.
            _fileList.SelectionMode = Multiselect ? SelectionMode.Extended : SelectionMode.Single;
            // A null RootFolders is treated as empty, and empty parts from ";;" or a trailing ';'
            // are skipped, so "C:\Data;;D:\" gives two roots. Each root reads its sub-folders at
            // once so it can be expanded.
            foreach (var root in (RootFolders ?? string.Empty).Split(';').Where(root => !string.IsNullOrEmpty(root)))
            {
                var rootItem = new FolderBrowserItem(root);
                rootItem.AddSubFolders();
                _folderItems.Add(rootItem);
            }
            // A null Filter becomes empty, and the box then shows whatever filter _fileFilters has
            // selected.
            _fileFilters.Filter = Filter ?? string.Empty;
            filterBox.SelectedItem = _fileFilters.SelectedItem;

            // InitialDirectory is passed to GetStrValue as the default for the stored folder.
            // Without storage it is used as it is, and if the result is empty no folder is shown
            // at start.
            string startFolder = InitialDirectory;
            if (_parameterStorage != null)
            {
                startFolder = _parameterStorage.GetStrValue(LastFolderKey, startFolder);
            }
            if (!string.IsNullOrEmpty(startFolder))
            {
                _folderItems.SelectFolder(startFolder);
                ShowFolder(startFolder);
            }
        }

        private void ShowFolder(string folder)
        {
            _currentFolder = folder;
            _fileItems.RefreshFilesInFolder(folder);
        }

        /// <summary>
        /// A selected folder is opened; selected files close the dialog with OK.
        /// </summary>
        private void OpenSelected()
        {
            // If any selected entry is a folder, the first one is opened and any selected files
            // are ignored. With nothing selected the dialog stays open.
            var selected = _fileList.SelectedItems.OfType<FileItem>().ToList();
            var folder = selected.FirstOrDefault(item => item.IsFolder);
            if (folder != null)
            {
                _folderItems.SelectFolder(folder.FullName);
                ShowFolder(folder.FullName);
                return;
            }
            List<string> files = selected.Select(item => item.FullName).ToList();
            if (files.Count == 0)
            {
                return;
            }
            // FileName is the first of FileNames. The folder stored is _currentFolder, the folder
            // shown in the list, not the folder taken from the file paths.
            FileNames = files.ToArray();
            FileName = FileNames[0];
            if (_parameterStorage != null && !RestoreDirectory)
            {
                _parameterStorage.SetStrValue(LastFolderKey, _currentFolder);
            }
            // Setting DialogResult closes the window; WPF allows this only when the window was
            // opened with ShowDialog.
            DialogResult = true;
        }
    }
}
