using System.Collections.ObjectModel;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.GeneralForms
{
    /// <summary>
    /// One entry of the options dialog's tree: a group or a page. A group with one page keeps it in
    /// FirstMenuItemViewModel and has no SubMenuItems; a group with more pages lists them in SubMenuItems.
    /// </summary>
    public class MenuItemViewModel : ViewModelBase
    {
        private readonly MenuItem _menuItem;
        private bool _isSelected;

        /// <summary>
        /// Raised when an entry becomes selected.
        /// </summary>
        public static event OnMenuItemSelectedEventHandler OnMenuItemSelected;

        public MenuItemViewModel(MenuItem menuItem, MenuItemViewModel parentViewModel)
        {
            _menuItem = menuItem;
            ParentViewModel = parentViewModel;
            if (menuItem.SubMenuItems.Count == 1)
            {
                FirstMenuItemViewModel = new MenuItemViewModel(menuItem.SubMenuItems[0], this);
            }
            else if (menuItem.SubMenuItems.Count > 1)
            {
                SubMenuItems = new Collection<MenuItemViewModel>(menuItem.SubMenuItems.Select(subMenuItem => new MenuItemViewModel(subMenuItem, this)).ToList());
            }
        }

        public string Name { get { return _menuItem.Name; } }

        public string NameTranslated { get { return _menuItem.NameTranslated; } }

        /// <summary>
        /// The page's key in the dialog's cache and state storage.
        /// </summary>
        public string Key { get { return _menuItem.Name; } }

        public bool AutoInstantiate { get { return _menuItem.AutoInstantiate; } }

        public AssemblyAttributes UserControlAttributes { get { return _menuItem.UserControlAttributes; } }

        public AssemblyAttributes ViewModelAttributes { get { return _menuItem.ViewModelAttributes; } }

        public MenuItemViewModel ParentViewModel { get; private set; }

        public MenuItemViewModel FirstMenuItemViewModel { get; set; }

        public Collection<MenuItemViewModel> SubMenuItems { get; set; }

        /// <summary>
        /// Selecting an entry tells the dialog to show it.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                OnPropertyChanged("IsSelected");
                if (value && OnMenuItemSelected != null)
                {
                    OnMenuItemSelected(this);
                }
            }
        }
    }
}
