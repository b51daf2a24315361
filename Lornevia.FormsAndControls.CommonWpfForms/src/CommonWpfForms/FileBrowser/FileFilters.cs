/*
 * Turns a dialog-style filter string of alternating description and pattern parts into FileFilter
 * entries. Setting Filter rebuilds the collection and selects the first entry. Setting
 * SelectedItem raises OnFilterSelected for listeners.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Lornevia.FormsAndControls.CommonWpfForms.FileBrowser;

namespace Lornevia.FormsAndControls.CommonWpfForms.FileBrowser
{
    public class FileFilter
    {
        public FileFilter(string filterDescription, string filter)
        {
            FilterDescripton = filterDescription;
            Filter = filter;
        }

        public string Filter { get; set; }
        public string FilterDescripton { get; set; }

        /// <summary>
        /// Lists and combo boxes that show this object display its description, not its pattern.
        /// </summary>
        public override string ToString()
        {
            return FilterDescripton;
        }
    }

    public class FileFilters : ObservableCollection<FileFilter>
    {
        private string _filter;

        private FileFilter _selectedItem;

        public event OnFilterSelectedEventHandler OnFilterSelected;

        public string Filter 
        { 
            get { return _filter; }
            // Every assignment rebuilds the whole collection, even if the string is unchanged.
            set
            {
                _filter = value;
                SetFilters();
            } 
        }

        public string SelectedFilter { get; private set; }

        public FileFilter SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The event fires on each assignment, including re-assigning the same item.
                _selectedItem = value;
                if (OnFilterSelected != null)
                {
                    OnFilterSelected(_selectedItem);
                }
            }
        }

        private void SetFilters()
        {
            Clear();
            var filters = _filter.Split('|');
            // Must have description | filter pairs
            for (int i = 0; i < filters.Length; i += 2)
            {
                // A trailing part with no partner is dropped. For example, "A|*.a|B" splits into
                // three parts and yields only the ("A", "*.a") entry.
                if (i + 1 >= filters.Length)
                    break;
                Add(new FileFilter(filters[i], filters[i+1]));
            }
            // If no pair was parsed, SelectedFilter and SelectedItem keep their earlier values
            // even though the collection is now empty.
            if (Count > 0)
            {
                SelectedFilter = this[0].FilterDescripton;
                SelectedItem = this[0];
            }
        }
    }
}
