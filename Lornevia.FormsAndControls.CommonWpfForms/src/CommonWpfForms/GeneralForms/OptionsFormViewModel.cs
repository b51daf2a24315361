/*
 * Builds a two-level options menu (groups holding user-control pages) from a "Groups" XML node and
 * shows one page at a time. When a menu item is selected, its view and view model are created once
 * and cached per menu key, then reused. The shown page's change events drive the Apply flag. The
 * selected path and each page's state are persisted in IParamStg under a key named after Title.
 * OnLoadMenuConfig must run before AcquireServices, which builds the menu, and LoadState must run
 * before pages are created for their stored state to be loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms.GeneralForms
{
  /// <summary>
  /// Manages a hierarchy.
  /// </summary>
    [ExportViewModel("OptionsDialogManagerViewModel")]
    public class OptionsFormViewModel : FormViewModel, IPartImportsSatisfiedNotification, IOptionsDialogManager
    {
        /// <summary>
        /// Top-level group items, built in AcquireServices; AddItemToGroup and RemoveItemFromGroup
        /// change their submenu lists in place.
        /// </summary>
        private ObservableCollection<MenuItemViewModel> _topLevelMenuItems;
        /// <summary>
        /// Cache of created pages keyed by MenuItemViewModel.Key; each entry also records its
        /// parent group name, which IsViewModelAlreadyUsed compares. Emptied in ReleaseServices.
        /// </summary>
        private readonly Dictionary<string, ViewViewModel> _usedViewViewModels = new Dictionary<string, ViewViewModel>();
        private UserControl _theControl;
        /// <summary>
        /// Default caption, also the fallback for the groupsName attribute; the storage subkey for
        /// selection and page state is named after the current value.
        /// </summary>
        private string _title = "OptionsForm";
        private Visibility _keyboardVisibility = Visibility.Collapsed;
        private readonly IFormService _formService;
        private ILanguageManager _languageManager;
        /// <summary>
        /// The parameters given to AcquireServices, handed on to every page view model created
        /// later.
        /// </summary>
        private object[] _objectPointers;
        private MenuItemViewModel _selectedMenuItemViewModel;
        private IFormControlViewModel _selectedViewModel;
        /// <summary>
        /// The "Groups" element captured in OnLoadMenuConfig; while it is null, AcquireServices
        /// builds no menu.
        /// </summary>
        private XmlNode _groups;
        /// <summary>
        /// Set by LoadState; pages created before it is set load no stored state.
        /// </summary>
        private IParamStg _paramStg;
        /// <summary>
        /// The setter raises a notification each time, which AddItemToGroup and RemoveItemFromGroup
        /// use by assigning null and then the same collection to force a rebind.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> TopLevelMenuItems { get { return _topLevelMenuItems;} set { _topLevelMenuItems = value; Notify("TopLevelMenuItems"); } }

        /// <summary>
        /// Subscribes to a static event, so the event keeps this instance reachable until
        /// ReleaseServices unsubscribes.
        /// </summary>
        public OptionsFormViewModel(IFormService formService)
        {
            FormWidth = 800;
            FormHeight = 500;
            _formService = formService;
            MenuItemViewModel.OnMenuItemSelected += OnMenuItemSelected;
        }

        /// <summary>
        /// Deactivates the current page, resolves a group to its single child, shows a cached or
        /// newly built page, then activates it, hooks its change event and calls OnEnter.
        /// </summary>
        private void OnMenuItemSelected(MenuItemViewModel selectedMenuItemViewModel)
        {
            // Deactivation runs before the null check, so a null selection still deactivates the
            // current page but keeps it as _selectedViewModel with its OnChanges handler attached.
            if (_selectedViewModel != null)
            {
                _selectedViewModel.OnActivationChanged(false);
            }

            if (selectedMenuItemViewModel == null)
            {
                return;
            }

            if (_selectedViewModel != null)
            {
                // Unhooked here and re-hooked at the end, so only the page being shown reports
                // changes directly.
                _selectedViewModel.OnChanges -= viewModel_OnChanges;
            }

            _selectedMenuItemViewModel = selectedMenuItemViewModel;
            // An item without control attributes only holds submenus; when it has a
            // FirstMenuItemViewModel, that single child is shown instead.
            if (selectedMenuItemViewModel.UserControlAttributes == null) // Submenu
            {
                if (selectedMenuItemViewModel.FirstMenuItemViewModel != null)
                {
                    _selectedMenuItemViewModel = selectedMenuItemViewModel.FirstMenuItemViewModel;
                }
                else
                {
                    // This selectedMenuItemViewModel is used to hold submenues, so don't show it.
                    return;
                }
            }

            MenuItemViewModel menuItemViewModel = _selectedMenuItemViewModel;

            // A cache hit requires both the same key and the same parent group; otherwise a new
            // view is made.
            if (!IsViewModelAlreadyUsed(menuItemViewModel))
            {
                TheControl = MakeNewViewWithModel(menuItemViewModel);
            }
            else
            {
                // The key is present here because IsViewModelAlreadyUsed just found it.
                var viewViewModel = _usedViewViewModels[_selectedMenuItemViewModel.Key];
                if (viewViewModel != null)
                {
                    TheControl = viewViewModel.View;
                    // The DataContext is set again so the reused view binds to its cached view
                    // model.
                    TheControl.DataContext = viewViewModel.ViewModel;

                    // HelpId is replaced only when the page supplies one; otherwise the previous
                    // value stays.
                    if (viewViewModel.ViewModel != null && !string.IsNullOrEmpty(viewViewModel.ViewModel.HelpId))
                    {
                        HelpId = viewViewModel.ViewModel.HelpId;
                    }
                }
            }

            if (TheControl != null)
            {
                // A DataContext that is not an IFormControlViewModel yields null here, so the
                // activation steps below are skipped.
                _selectedViewModel = TheControl.DataContext as IFormControlViewModel;
            }

            if (_selectedViewModel != null)
            {
                _selectedViewModel.OnActivationChanged(true);
                // The keyboard is shown only for pages that ask for it.
                KeyboardVisibility = _selectedViewModel.UseKeyboard ? Visibility.Visible : Visibility.Collapsed;
                _selectedViewModel.OnChanges += viewModel_OnChanges;
                _selectedViewModel.OnEnter();
            }
        }

        /// <summary>
        /// Creates the view through the factory and, when the item has view-model attributes, a
        /// view model configured in the order: config, stored state, services. The first view per
        /// key is cached with its group.
        /// </summary>
        private UserControl MakeNewViewWithModel(MenuItemViewModel menuItemViewModel)
        {
            UserControl control = OptionsFormFactory.MakeView(menuItemViewModel);

            if (control != null)
            {
                if (menuItemViewModel.ViewModelAttributes != null)
                {
                    // The form service's Group is set before MakeViewModel so the new view model
                    // is built for this item's group; ParentViewModel is dereferenced and must be
                    // non-null.
                    _formService.Group = menuItemViewModel.ParentViewModel.Name;
                    IFormControlViewModel viewModel = OptionsFormFactory.MakeViewModel(menuItemViewModel, _formService, control);

                    viewModel.OptionsDialogManager = this;
                    viewModel.Name = menuItemViewModel.Name;
                    control.DataContext = viewModel;

                    // Config is loaded before state and services, so stored state is applied on
                    // top of the XML defaults.
                    viewModel.LoadMenuConfig(menuItemViewModel.ViewModelAttributes.Node);
                    if (_paramStg != null)
                    {
                        // Page state is read from the Title subkey of the storage that LoadState
                        // set.
                        LoadMenuItemViewModelState(viewModel, _paramStg.OpenKey(Title) as IParamStg);
                    }
                    viewModel.AcquireServices(ServiceProvider, _objectPointers);
                    
                    if (!string.IsNullOrEmpty(viewModel.HelpId))
                    {
                        HelpId = viewModel.HelpId;
                    }
                }

                // Only the first view made for a key is cached; later views for the same key are
                // returned but not stored.
                if (!_usedViewViewModels.ContainsKey(menuItemViewModel.Key))
                {
                    // ViewModel is null when the item has no view-model attributes and the view's
                    // DataContext is not an IFormControlViewModel.
                    var viewViewModel = new ViewViewModel
                    {
                        View = control,
                        ViewModel = control.DataContext as IFormControlViewModel,
                        Group = menuItemViewModel.ParentViewModel.Name
                    };
                    _usedViewViewModels.Add(menuItemViewModel.Key, viewViewModel);
                }
            }

            return control;
        }

        /// <summary>
        /// Only pages implementing IPersistStateDN load state, from a subkey named after the view
        /// model's Name, which is the menu item name. The result code is ignored.
        /// </summary>
        private void LoadMenuItemViewModelState(IFormControlViewModel formControlViewModel, IParamStg paramStg)
        {
            var persistState = formControlViewModel as IPersistStateDN;
            if (persistState != null && _paramStg != null && paramStg != null)
            {
                int result;
                persistState.LoadState_r(paramStg.OpenKey(formControlViewModel.Name), 0, null, out result);
            }
        }

        /// <summary>
        /// Example: a key cached under group "A" returns false for an item with the same key under
        /// group "B".
        /// </summary>
        private bool IsViewModelAlreadyUsed(MenuItemViewModel menuItemViewModel)
        {
            if (_usedViewViewModels.ContainsKey(menuItemViewModel.Key))
            {
                var viewViewModel = _usedViewViewModels[menuItemViewModel.Key];
                if (viewViewModel.Group == menuItemViewModel.ParentViewModel.Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks _paramStg, then the Title key, then the parent group's name, then the matching
        /// "UserControl" entry. A missing level or any exception yields null.
        /// </summary>
        private object GetStorage(MenuItemViewModel selectedMenuItemViewModel)
        {
            try
            {
                if (selectedMenuItemViewModel != null)
                {
                    MenuItemViewModel groupItemViewModel = selectedMenuItemViewModel.ParentViewModel;
                    if (groupItemViewModel != null)
                    {
                        if (_paramStg != null)
                        {
                            var storage = _paramStg.OpenKey(Title) as IParamStg;
                            if (storage != null)
                            {
                                var groupContainer = storage.OpenKey(groupItemViewModel.Name) as IHierarchicalParameterStg3;

                                if (groupContainer != null)
                                {
                                    var menuItemStorage = GetControlStorage(selectedMenuItemViewModel, groupContainer);
                                    if (menuItemStorage != null)
                                    {
                                        return menuItemStorage;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the first "UserControl" child whose controlName value equals the item's Name, or
        /// null when none matches or there are no children.
        /// </summary>
        private static IHierarchicalParameterStg2 GetControlStorage(MenuItemViewModel selectedMenuItemViewModel, IHierarchicalParameterStg2 storage)
        {
            IHierarchicalParameterStg2 lookupStorage = null;
            IEnumerable<IHierarchicalParameterStg2> subStorages = storage.GetSubStoragesByName("UserControl");
            if (subStorages != null)
            {
                foreach (IHierarchicalParameterStg2 subStorage in subStorages)
                {
                    if (selectedMenuItemViewModel.Name == subStorage.GetValue("controlName", string.Empty))
                    {
                        lookupStorage = subStorage;
                        break;
                    }
                }
            }
            return lookupStorage;
        }

        /// <summary>
        /// Builds "Group.Item", for example "General" and "Units" give "General.Units". The parent
        /// check reads the field rather than the argument, and every caller passes the field. An
        /// item without a parent gives an empty string.
        /// </summary>
        private string GetSelectedPath(MenuItemViewModel selectedMenuItemViewModel)
        {
            if (selectedMenuItemViewModel != null)
            {
                if (_selectedMenuItemViewModel.ParentViewModel != null)
                {
                    return selectedMenuItemViewModel.ParentViewModel.Name + "." + selectedMenuItemViewModel.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A true value enables Apply at once; a false value only clears it if no other cached page
        /// still has changes.
        /// </summary>
        private void viewModel_OnChanges(bool hasChanges)
        {
            if (hasChanges)
            {
                ApplyIsEnabled = true;
            }
            else
            {
                ApplyIsEnabled = GetChangeStatusFromPages();
            }
        }

        /// <summary>
        /// ORs HasChanges over every cached page, skipping entries without a view model; an empty
        /// cache gives false.
        /// </summary>
        private bool GetChangeStatusFromPages()
        {
            bool hasChanges = false;
            foreach (var viewViewModel in _usedViewViewModels)
            {
                hasChanges = hasChanges || (viewViewModel.Value.ViewModel != null && viewViewModel.Value.ViewModel.HasChanges);
            }

            return hasChanges;
        }

        /// <summary>
        /// Each new control recomputes Apply from all cached pages.
        /// </summary>
        public UserControl TheControl { get { return _theControl; } set { _theControl = value; Notify("TheControl"); ApplyIsEnabled = GetChangeStatusFromPages(); } }

        public string Title { get { return _title; } set { _title = value; Notify("Title"); } }

        public Visibility KeyboardVisibility { get { return _keyboardVisibility; } set { _keyboardVisibility = value; Notify("KeyboardVisibility"); } }

        /// <summary>
        /// Captures the Groups element before the base call; AcquireServices depends on it.
        /// </summary>
        public override void OnLoadMenuConfig(XmlNode menuNode)
        {
            _groups = menuNode.SelectSingleNode("Groups");
            base.OnLoadMenuConfig(menuNode);
        }

        /// <summary>
        /// Fetches the language manager first so the title and every menu name can be translated.
        /// It then builds the menu, applies the default selection and auto-instantiation, and calls
        /// the base last.
        /// </summary>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            if (serviceProvider != null)
            {
                _languageManager = serviceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
            }
            _objectPointers = parameters;
            if (_groups != null)
            {
                // Falls back to the current Title when the attribute is missing; the result is
                // used both as the caption and as the storage key.
                string titleText = _groups.GetXmlAttribute("groupsName", Title);
                Title = _languageManager != null ? _languageManager.GetString(titleText) : titleText;

                // Groups without a groupName are dropped; each remaining group is wrapped with a
                // null parent.
                _topLevelMenuItems = new ObservableCollection<MenuItemViewModel>(GetGroups(_groups.SelectNodes("Group")).Select(menuItem => new MenuItemViewModel(menuItem, null)).ToList());
                string defaultSelectedPath = _groups.GetXmlAttribute("defaultSelected");
                if (!string.IsNullOrEmpty(defaultSelectedPath))
                {
                    SelectMenuItem(_topLevelMenuItems, defaultSelectedPath, true);
                }
                AutoInstantiate();
            }
            base.AcquireServices(serviceProvider, parameters);
        }

        /// <summary>
        /// Selects each item marked autoInstantiate, at both levels. Each SelectMenuItem call first
        /// clears every IsSelected flag, so the last flagged item found stays selected and replaces
        /// the defaultSelected item. When nothing is flagged, the default stays.
        /// </summary>
        private void AutoInstantiate()
        {
            foreach (MenuItemViewModel menuItemViewModel in _topLevelMenuItems)
            {
                string path = menuItemViewModel.Name;
                if (menuItemViewModel.AutoInstantiate)
                {
                    SelectMenuItem(_topLevelMenuItems, path, true);
                }
                if (menuItemViewModel.SubMenuItems != null) // Group has submenues
                {
                    foreach (MenuItemViewModel subMenuItemViewModel in menuItemViewModel.SubMenuItems)
                    {
                        if (subMenuItemViewModel.AutoInstantiate)
                        {
                            SelectMenuItem(_topLevelMenuItems, path + "." + subMenuItemViewModel.Name, true);
                        }
                    }
                }
                else  // Group has a single item
                {
                    // For a group with only a single child, the path is formed with that child's
                    // name.
                    if (menuItemViewModel.FirstMenuItemViewModel != null && // This can happen if the group is empty, e.g. Edit has no submenues.
                        menuItemViewModel.FirstMenuItemViewModel.AutoInstantiate)
                    {
                        SelectMenuItem(_topLevelMenuItems, path + "." + menuItemViewModel.FirstMenuItemViewModel.Name, true);
                    }
                }
            }
        }

        /// <summary>
        /// Apply is disabled first, then every cached page commits its changes before the base
        /// commit.
        /// </summary>
        protected override bool AcceptChanges()
        {
            ApplyIsEnabled = false;
            foreach (var viewViewModel in _usedViewViewModels)
            {
                if (viewViewModel.Value.ViewModel != null)
                {
                    viewViewModel.Value.ViewModel.AcceptChanges();
                }
            }
            return base.AcceptChanges();
        }

        /// <summary>
        /// Releases every cached page and breaks the view and view-model links before clearing the
        /// cache. It then unhooks the current page and the static menu event so this instance is no
        /// longer referenced by them.
        /// </summary>
        protected override void ReleaseServices()
        {
            foreach (var viewViewModel in _usedViewViewModels)
            {
                if (viewViewModel.Value.ViewModel != null)
                {
                    viewViewModel.Value.ViewModel.ReleaseServices();
                }
                viewViewModel.Value.ViewModel = null;
                viewViewModel.Value.View.DataContext = null;
                viewViewModel.Value.View = null;
            }
            _usedViewViewModels.Clear();
            
            if (_selectedViewModel != null)
            {
                _selectedViewModel.OnChanges -= viewModel_OnChanges;
            }
            _selectedViewModel = null;
            _theControl = null;
            MenuItemViewModel.OnMenuItemSelected -= OnMenuItemSelected;

            base.ReleaseServices();
        }

        /// <summary>
        /// Keeps the storage for pages created later and restores the last selected path from the
        /// Title subkey; when that path is empty, it selects the first item. The menu must already
        /// be built, because both selection routines read _topLevelMenuItems.
        /// </summary>
        public override void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            _paramStg = pUnkStateContext as IParamStg;
            if (_paramStg != null)
            {
                var closeWindowStg = _paramStg.OpenKey(Title) as IHierarchicalParameterStg;
                if (closeWindowStg != null)
                {
                    // The current selection's path serves as the default when no value is stored.
                    string lastSelectPath = closeWindowStg.GetValue("SelectedPath", GetSelectedPath(_selectedMenuItemViewModel));

                    if (!string.IsNullOrEmpty(lastSelectPath))
                    {
                        SelectMenuItem(_topLevelMenuItems, lastSelectPath, true);
                    }
                    else
                    {
                        SelectMenuItem(_topLevelMenuItems, FindPathToFirstMenuItem(), true);
                    }
                    
                    // The base receives the raw storage of the Title subkey, not the outer
                    // context.
                    base.LoadState(closeWindowStg.RawSTG, bPartialLoad, pIUnkClientsEnum);
                }
            }
        }

        /// <summary>
        /// Returns a path such as "General.Units" for a first group with a submenu list,
        /// "General.X" for a first group with a single child, or just the group name otherwise. It
        /// indexes element 0 and needs at least one group, and one submenu entry when the list
        /// exists.
        /// </summary>
        private string FindPathToFirstMenuItem()
        {
            // Traverses the tree to find the first selectable menuitem.
            string firstMenuName = _topLevelMenuItems[0].Name;
            if (_topLevelMenuItems[0].SubMenuItems != null)
            {
                return firstMenuName + "." + _topLevelMenuItems[0].SubMenuItems[0].Name;
            }
            if (_topLevelMenuItems[0].FirstMenuItemViewModel != null)
            {
                return firstMenuName + "." + _topLevelMenuItems[0].FirstMenuItemViewModel.Name;
            }
            return firstMenuName;
        }

        /// <summary>
        /// Writes the selected path and every cached page's state under the Title subkey. The base
        /// is called even when that subkey could not be opened.
        /// </summary>
        public override void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            var paramStg = pUnkStateContext as IParamStg;
            if (paramStg != null)
            {
                var closeWindowStg = paramStg.OpenKey(Title) as IParamStg;
                if (closeWindowStg != null)
                {
                    // The same key that LoadState reads back.
                    closeWindowStg.SetStrValue("SelectedPath", GetSelectedPath(_selectedMenuItemViewModel));
                    SaveMenuItemViewModelListState(TopLevelMenuItems, closeWindowStg);
                }
                base.SaveState(closeWindowStg, bPartialSave, pIUnkClientsEnum);
            }
        }

        /// <summary>
        /// Recurses into submenu lists; all pages write into the same root storage, separated by
        /// their own keys.
        /// </summary>
        private void SaveMenuItemViewModelListState(IEnumerable<MenuItemViewModel> menuItemViewModels, IParamStg rootStorage)
        {
            foreach (MenuItemViewModel menuItemViewModel in menuItemViewModels)
            {
                SaveMenuItemViewModelState(menuItemViewModel, rootStorage);
                if (menuItemViewModel.SubMenuItems != null)
                {
                    SaveMenuItemViewModelListState(menuItemViewModel.SubMenuItems, rootStorage);
                }
            }
        }

        /// <summary>
        /// Only pages that were opened, and whose view model implements IPersistState, are saved,
        /// each under a subkey named after its menu key.
        /// </summary>
        private void SaveMenuItemViewModelState(MenuItemViewModel menuItemViewModel, IParamStg rootStorage)
        {
            if (_usedViewViewModels.ContainsKey(menuItemViewModel.Key))
            {
                var viewViewModel = _usedViewViewModels[menuItemViewModel.Key];
                if (viewViewModel != null && viewViewModel.ViewModel != null)
                {
                    var persist = viewViewModel.ViewModel as IPersistState;
                    if (persist != null)
                    {
                        persist.SaveState(rootStorage.OpenKey(menuItemViewModel.Key), false, null);
                    }
                }
            }
        }
        /// <summary>
        /// Looks for a menu item named like the node's controlName attribute. When the group has no
        /// submenu list, or an empty one, only its single FirstMenuItemViewModel is compared.
        /// </summary>
        private MenuItemViewModel FindExistingControl(XmlNode controlNode, IEnumerable<MenuItemViewModel> menuItemViewModels, MenuItemViewModel firstMenuItemViewModel = null)
        {
            if (controlNode == null)
            {
                return null;
            }

            string name = controlNode.GetXmlAttribute("controlName");
            if (menuItemViewModels == null || !menuItemViewModels.Any())
            {
                if (firstMenuItemViewModel != null && firstMenuItemViewModel.Name == name)
                {
                    return firstMenuItemViewModel;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return menuItemViewModels.FirstOrDefault(menuItemViewModel => menuItemViewModel.Name == name);
            }
        }

        /// <summary>
        /// Collects top-level groups, skipping nodes that MakeGroupItem rejects.
        /// </summary>
        private IEnumerable<MenuItem> GetGroups(XmlNodeList groups)
        {
            var listOfTopLevelGroups = new List<MenuItem>();

            foreach (XmlNode group in groups)
            {
                MenuItem groupItem = MakeGroupItem(group);

                if (groupItem != null)
                {
                    listOfTopLevelGroups.Add(groupItem);
                }
            }

            return listOfTopLevelGroups;
        }

        /// <summary>
        /// A group needs a groupName; Name keeps the untranslated text used in paths, and
        /// NameTranslated is for display.
        /// </summary>
        private MenuItem MakeGroupItem(XmlNode group)
        {
            string groupName = group.GetXmlAttribute("groupName");
            if (string.IsNullOrEmpty(groupName))
            {
                return null;
            }

            string translatedGroupName = _languageManager != null ? _languageManager.GetString(groupName) : groupName;

            var groupItem = new MenuItem { Name = groupName, NameTranslated = translatedGroupName };

            GetGroupItems(groupItem.SubMenuItems, group);

            return groupItem;
        }

        /// <summary>
        /// Adds every valid "UserControl" child of the group; invalid ones are skipped by
        /// AddGroupItem.
        /// </summary>
        private void GetGroupItems(IList<MenuItem> subMenuItems, XmlNode group)
        {
            var userControls = group.SelectNodes("UserControl");
            if (userControls != null)
            {
                foreach (XmlNode userControl in userControls)
                {
                    AddGroupItem(subMenuItems, userControl);
                }
            }
        }

        private void AddGroupItem(IList<MenuItem> subMenuItems, XmlNode userControl)
        {
            MenuItem groupItem = GetGroupItem(userControl);
            if (groupItem != null)
            {
                subMenuItems.Add(groupItem);
            }
        }

        /// <summary>
        /// Adds a control to the named group unless one with the same name is already there. A
        /// group with only a single child is first turned into a list that holds that child. For
        /// example, single child X plus Y at the top gives [Y, X].
        /// </summary>
        public void AddItemToGroup(string groupName, XmlNode userControl, AddPosition addPosition)
        {
            if (string.IsNullOrEmpty(groupName) || userControl == null)
            {
                return;
            }
            var topLevelMenuItems = TopLevelMenuItems;
            foreach (var tli in _topLevelMenuItems)
            {
                if (tli.Name == groupName)
                {
                    // Check if the control already is in the Group
                    var menuItemViewModel = FindExistingControl(userControl, tli.SubMenuItems, tli.FirstMenuItemViewModel);
                    if (menuItemViewModel == null)
                    {
                        var subItem = new MenuItemViewModel(GetGroupItem(userControl), tli);

                        // Converting to a list keeps the former single child visible next to the
                        // new item.
                        if (tli.SubMenuItems == null || tli.SubMenuItems.Count == 0)
                        {
                            if (tli.SubMenuItems == null)
                            {
                                tli.SubMenuItems = new Collection<MenuItemViewModel>();
                            }

                            if (tli.FirstMenuItemViewModel != null)
                            {
                                tli.SubMenuItems.Add(tli.FirstMenuItemViewModel);
                            }
                        }

                        // The switch has no default, so a position other than these two cases adds
                        // nothing.
                        switch (addPosition)
                        {
                            case AddPosition.AtTheTop:
                                {
                                    tli.SubMenuItems.Insert(0, subItem); // add at the top
                                    break;
                                }
                            case AddPosition.AtTheBottom:
                                {
                                    tli.SubMenuItems.Add(subItem); // add last
                                    break;
                                }
                        }
                        // Stops after the first matching group that received the item; a group
                        // where the control already exists lets the search continue.
                        break;
                    }
                }
            }
            // Assigning null and then the same collection raises two notifications, which makes
            // bindings reload the changed submenus.
            TopLevelMenuItems = null;
            TopLevelMenuItems = topLevelMenuItems;
        }

        /// <summary>
        /// Removes an item by name from the group, deleting its stored settings node and releasing
        /// its cached page. If one item remains, the group reverts to a single
        /// FirstMenuItemViewModel with an empty list; for example, removing A from [A, B] leaves B
        /// as the single child. It returns true only when the item was in the list, and
        /// SubMenuItems must be non-null.
        /// </summary>
        private bool RemoveSubItem(string itemName, MenuItemViewModel menuItemViewModel)
        {
            if (menuItemViewModel.FirstMenuItemViewModel != null && menuItemViewModel.FirstMenuItemViewModel.Name == itemName)
            {
                menuItemViewModel.FirstMenuItemViewModel = null;
            }

            var toRemove = menuItemViewModel.SubMenuItems.FirstOrDefault(subMenuItem => subMenuItem.Name == itemName);
            if (toRemove != null)
            {
                if (_usedViewViewModels.ContainsKey(toRemove.Key))
                {
                    // remove storage
                    var storage = (IHierarchicalParameterStg)GetStorage(toRemove);
                    if (storage != null)
                    {
                        // Detaching the node from its parent deletes the page's stored settings
                        // from the storage tree.
                        if (storage.CurrentNode != null)
                        {
                            if (storage.CurrentNode.ParentNode != null)
                            {
                                storage.CurrentNode.ParentNode.RemoveChild(storage.CurrentNode);
                            }
                        }
                    }
                    if (_usedViewViewModels[toRemove.Key].ViewModel != null)
                    {
                        _usedViewViewModels[toRemove.Key].ViewModel.ReleaseServices();
                    }
                    _usedViewViewModels.Remove(toRemove.Key);
                }
                menuItemViewModel.SubMenuItems.Remove(toRemove);

                if (menuItemViewModel.SubMenuItems.Count == 1)
                {
                    // default layout support
                    menuItemViewModel.FirstMenuItemViewModel = menuItemViewModel.SubMenuItems[0];
                    menuItemViewModel.SubMenuItems.Clear();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the item from the first group with this name whose list contained it, then
        /// reassigns the collection to refresh bindings.
        /// </summary>
        public void RemoveItemFromGroup(string groupName, string itemName)
        {
            var topLevelMenuItems = TopLevelMenuItems;
            foreach (var tli in _topLevelMenuItems)
            {
                if (tli.Name == groupName)
                {
                    if (tli.SubMenuItems != null)
                    {
                        bool removed = RemoveSubItem(itemName, tli);

                        if (removed)
                        {
                            break;
                        }
                    }
                }
            }
            TopLevelMenuItems = null;
            TopLevelMenuItems = topLevelMenuItems;
        }

        /// <summary>
        /// Builds a menu item only when controlName, path and namespace are all present.
        /// autoInstantiate is true only for the value "1". The view model inherits the control's
        /// path when its own path attribute is missing.
        /// </summary>
        private MenuItem GetGroupItem(XmlNode userControl)
        {
            MenuItem groupItem = null;
            string controlName = userControl.GetXmlAttribute("controlName");
            bool autoInstantiate = userControl.GetXmlAttribute("autoInstantiate", "0") == "1";

            // Path defaults to empty here, so a control without a path attribute is rejected
            // below.
            AssemblyAttributes controlAttributes = GetAssemblyAttributes(userControl, string.Empty);
            AssemblyAttributes viewModelAttributes = GetAssemblyAttributes(userControl.SelectSingleNode("ViewModel"), controlAttributes.Path);

            if (!string.IsNullOrEmpty(controlName) && !string.IsNullOrEmpty(controlAttributes.Path) && !string.IsNullOrEmpty(controlAttributes.Namespace))
            {
                string controlNameTranslated = _languageManager != null ? _languageManager.GetString(controlName) : controlName;

                groupItem = new MenuItem
                {
                    Name = controlName,
                    NameTranslated = controlNameTranslated,
                    AutoInstantiate = autoInstantiate,
                    UserControlAttributes = controlAttributes,
                    ViewModelAttributes = viewModelAttributes
                };
            }
            return groupItem;
        }

        /// <summary>
        /// Returns null when the node is missing, which leaves ViewModelAttributes null for
        /// controls without a ViewModel child.
        /// </summary>
        private static AssemblyAttributes GetAssemblyAttributes(XmlNode userControl, string defaultPath)
        {
            if (userControl == null)
            {
                return null;
            }

            return new AssemblyAttributes
            {
                Path = userControl.GetXmlAttribute("path", defaultPath),
                Namespace = userControl.GetXmlAttribute("namespace"),
                Node = userControl
            };
        }

        /// <summary>
        /// Clears every flag in the whole tree, then selects by the first two dot-separated
        /// segments, recursing into submenus for the second. For example, "General.Units" recurses
        /// into General's list and selects Units. It returns the selected item or null, and
        /// _topLevelMenuItems must be non-null.
        /// </summary>
        internal MenuItemViewModel SelectMenuItem(IEnumerable<MenuItemViewModel> menuItems, string selectPath, bool select)
        {
            if (string.IsNullOrEmpty(selectPath))
            {
                return null;
            }

            ClearAllIsSelected(_topLevelMenuItems);
            if (menuItems != null)
            {
                var path = selectPath.Split('.');
                // Split always returns at least one element, so the first segment is always taken
                // from the path.
                string firstpath = path.Length != 0 ? path[0] : string.Empty; // May be submenu
                string secondpath = path.Length > 1 ? path[1] : string.Empty;
                foreach (MenuItemViewModel menuItem in menuItems)
                {
                    if (menuItem.Name == firstpath)
                    {
                        // When the second segment is not found in the list, the loop continues and
                        // may end with null instead of selecting the group.
                        if (!string.IsNullOrEmpty(secondpath) && menuItem.SubMenuItems != null)
                        {
                            MenuItemViewModel foundMenuItem = SelectMenuItem(menuItem.SubMenuItems, secondpath, select);
                            if (foundMenuItem != null)
                            {
                                return foundMenuItem;
                            }
                        }
                        else
                        {
                            // Both branches select the group item itself, not its single child;
                            // OnMenuItemSelected later resolves a group to that child.
                            if (menuItem.FirstMenuItemViewModel != null &&((menuItem.FirstMenuItemViewModel.Name == firstpath || menuItem.FirstMenuItemViewModel.Name == secondpath) || menuItem.Name == firstpath))
                            {
                                menuItem.IsSelected = select;
                                return menuItem;
                            }
                            if (menuItem.Name == firstpath)
                            {
                                menuItem.IsSelected = select;
                                return menuItem;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Resets IsSelected on group items and recursively on their submenu lists.
        /// </summary>
        private void ClearAllIsSelected(IEnumerable<MenuItemViewModel> menuItemViewModels)
        {
            foreach (MenuItemViewModel menuItemViewModel in menuItemViewModels)
            {
                menuItemViewModel.IsSelected = false;
                if (menuItemViewModel.FirstMenuItemViewModel != null)
                {
                    menuItemViewModel.IsSelected = false;
                }

                if (menuItemViewModel.SubMenuItems != null)
                {
                    ClearAllIsSelected(menuItemViewModel.SubMenuItems);
                }
            }
        }

        public void OnImportsSatisfied()
        {
        }

        #region IOptionsDialogManager Members

        /// <summary>
        /// True when the named group holds the item, either as its single child or in its submenu
        /// list.
        /// </summary>
        public bool HasGroupItem(string groupName, string itemName)
        {
            foreach (var tli in TopLevelMenuItems)
            {
                if (tli.Name == groupName)
                {
                    if (tli.FirstMenuItemViewModel != null && tli.FirstMenuItemViewModel.Name == itemName)
                    {
                        return true;
                    }
                    if (tli.SubMenuItems != null)
                    {
                        if (tli.SubMenuItems.Any(itemViewModel => itemViewModel.Name == itemName))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only finds a group's single FirstMenuItemViewModel, not items in a submenu list. It
        /// builds the page without showing it when it is not cached yet. The second check returns
        /// null when nothing was cached, for example when the factory made no view.
        /// </summary>
        public IFormControlViewModel GetGroupItemViewModel(string groupName, string itemName)
        {
            IFormControlViewModel viewModel = null;

            foreach (var tli in TopLevelMenuItems)
            {
                if (tli.Name == groupName)
                {
                    if (tli.FirstMenuItemViewModel != null && tli.FirstMenuItemViewModel.Name == itemName)
                    {
                        MenuItemViewModel menuItemViewModel = tli.FirstMenuItemViewModel;
                        if (!IsViewModelAlreadyUsed(menuItemViewModel))
                        {
                            MakeNewViewWithModel(menuItemViewModel);
                        }
                        if (IsViewModelAlreadyUsed(menuItemViewModel))
                        {
                            viewModel = _usedViewViewModels[menuItemViewModel.Key].ViewModel;
                        }
                        break;
                    }
                }
            }

            return viewModel;
        }

        /// <summary>
        /// Builds a "group.item" path and selects it, clearing all other selections.
        /// </summary>
        public void SelectMenuItem(string groupName, string itemName)
        {
            SelectMenuItem(_topLevelMenuItems, groupName + "." + itemName, true);
        }

        #endregion
    }
}
