/*
 * Holds the root items of a folder tree. Through a static event it remembers whichever item was
 * last selected. SelectFolder splits a path on backslashes and walks the tree, expanding and
 * loading items whose names match path parts and selecting the item whose full name equals the
 * path. SetUseIcons shows or hides item images across the whole tree.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    public class FolderItems : ObservableCollection<FolderBrowserItem>
    {
        private IFolderBrowserItem _selectedFolderBrowserItem;

        public FolderItems()
        {
            // The event is static, so each instance hears selections raised by any
            // FolderBrowserItem.
            FolderBrowserItem.OnFolderBrowserItemSelected += FolderBrowserItem_OnFolderBrowserItemSelected;
        }

        private void FolderBrowserItem_OnFolderBrowserItemSelected(IFolderBrowserItem selectedFolderBrowserItem)
        {
            _selectedFolderBrowserItem = selectedFolderBrowserItem;
        }

        public void SelectFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder))
                return;
            // Clears the previous selection so the newly found item is the only one selected.
            if (_selectedFolderBrowserItem != null)
                _selectedFolderBrowserItem.IsSelected = false;

            // For example, "C:\Data\Logs" gives ["C:", "Data", "Logs"]. Each part is matched
            // against item Name values.
            var folderParts = folder.Split('\\');
            SelectFolderInTree(folder, folderParts.ToList(), Items);
        }

        public void SetUseIcons(bool useIcons)
        {
            SetImageVisibility(useIcons, Items);
        }

        private static void SetImageVisibility(bool useIcons, IEnumerable<FolderBrowserItem> folderBrowserItems)
        {
            foreach (var folderBrowserItem in folderBrowserItems)
            {
                folderBrowserItem.ImageVisibility = useIcons ? Visibility.Visible : Visibility.Collapsed;
                // Recursion covers every nested level of subfolder items.
                SetImageVisibility(useIcons, folderBrowserItem.SubFolderBrowserItems);
            }
        }

        /// <summary>
        /// Returns true only when a deeper recursive call reported success.
        /// </summary>
        private bool SelectFolderInTree(string fullPath, List<string> folderParts, IEnumerable<FolderBrowserItem> items)
        {
            bool done = false;
            foreach (var item in items)
            {
                // Each item is compared with every remaining part, not only the first one.
                foreach (var folderPart in folderParts)
                {
                    if (item.Name == folderPart)
                    {
                        item.IsExpanded = true;
                        // Subfolders are loaded here so the recursion below has children to
                        // search.
                        item.AddSubFolders();
                        if (item.FullName == fullPath)
                        {
                            item.IsSelected = true;
                            item.IsExpanded = true;
                            break;
                        }
                        // With ["C:", "Data", "Logs"] and a match on "C:", the search recurses
                        // into its children with ["Data", "Logs"].
                        if (folderParts.Count > 1)
                        {
                            var nextFolderParts = new List<string>(folderParts);
                            nextFolderParts.RemoveAt(0);
                            done = SelectFolderInTree(fullPath, nextFolderParts, item.SubFolderBrowserItems);
                        }
                    }
                }
                // Once a deeper level reports done, the remaining sibling items are not scanned.
                if (done)
                    break;
            }
            return done;
        }
    }
}
