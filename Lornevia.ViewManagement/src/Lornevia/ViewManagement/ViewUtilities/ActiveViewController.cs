/*
 * Tracks, for each registered display element, the parameter items its providers expose, and keeps
 * them in step with the shared menu parameters. Registration merges items per view and per
 * parameter name and, once LoadState has opened a storage key, seeds their values from it.
 * Selecting a view rewires the menu to that view's items, and menu changes come back through
 * FireParameterChangedEventHandler, which updates the global provider, every view or only the
 * active view depending on how the menu classes the parameter. Start must run before menu changes
 * are heard, and state is saved and reloaded per view under parent-name and element-name keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ViewManagement.ViewUtilities
{
    /// <summary>
    /// Parameter name to item, for one view.
    /// </summary>
    public class ActiveViewItemDictionary : Dictionary<string, ActiveViewItem>
    {
    }

	public class ViewsDictionary : Dictionary<IDisplayElement, ActiveViewItemDictionary>
    {
    }

    [Export(typeof (IComponentInfo))]
    [Export(typeof(IActiveViewController))]
    public class ActiveViewController : IActiveViewController, IPartImportsSatisfiedNotification, IPartRunControl
    {
				
        /// <summary>
        /// Every registered view with its items; read by view selection, broadcasting and
        /// save/load.
        /// </summary>
        private ViewsDictionary _viewsDictionary = new ViewsDictionary();
		
        /// <summary>
        /// Null until the first accepted selection, which the active-view branch below checks
        /// before looking anything up.
        /// </summary>
        private IDisplayElement _activeView;
        private ViewType _activeViewType;
        /// <summary>
        /// Items of the active view whose PropertyChanged this class is subscribed to; replaced on
        /// every view switch so only one view's items push values to the menu.
        /// </summary>
        private IList<ActiveViewItem> _currentylActiveViewItems = new List<ActiveViewItem>();
        /// <summary>
        /// Set by LoadState; while it is null SetStateForViewItems returns at once, so views
        /// registered before LoadState keep their own values.
        /// </summary>
        private IParamStg _paramStorage;

        [Import(typeof (IServiceProvider))]
        public IServiceProvider Integrator { get; set; }

        [Import(typeof(IMenuParameters))]
        public IMenuParameters MenuParameters { get; set; }

        [Import(typeof (IGlobalViewItemProvider))]
        public IGlobalViewItemProvider GlobalViewItemProvider { get; set; }

        #region Methods

        /// <summary>
        /// Only items implementing IActiveViewItemProvider contribute. Each call that finds at
        /// least one provider adds ActiveViewChanged to the element's event again.
        /// </summary>
        public void RegisterView(IDisplayElement o, string name, object[] items)
        {
            var haveActiveViewItemProvider = false;
            foreach (var item in items)
            {
                var viewItemProvider = item as IActiveViewItemProvider;
                if (viewItemProvider != null)
                {
                    AttachViewItems(o, viewItemProvider.ViewItems);
                    haveActiveViewItemProvider = true;
                }
            }

            if (haveActiveViewItemProvider)
            {
                o.SelectedViewChanged += ActiveViewChanged;
            }
        }

        /// <summary>
        /// A name not yet present is stored as given; a name already present keeps its existing
        /// item, which only gains the incoming handler. For example, two providers both exposing
        /// "ViewRange" end up as one item with two handlers.
        /// </summary>
        internal void AttachViewItems(IDisplayElement o, IDictionary<string, ActiveViewItem> viewItems)
        {
            ActiveViewItemDictionary activeViewItems;
            if (!_viewsDictionary.TryGetValue(o, out activeViewItems))
            {
                activeViewItems = new ActiveViewItemDictionary();
                _viewsDictionary.Add(o, activeViewItems);
            }

            foreach (var item in viewItems)
            {
                ActiveViewItem activeViewItem;
                if (!activeViewItems.TryGetValue(item.Key, out activeViewItem))
                {
                    activeViewItems.Add(item.Key, item.Value);
                }
                else
                {
                    activeViewItem.EventHandler += item.Value.EventHandler;
                }
            }

            // Seeds the incoming items, not the merged table: for a name already present, the
            // incoming item gets the stored value and its handler is called, while the kept item's
            // CurrentValue is left as it was.
            SetStateForViewItems(o, viewItems);
        }

        internal void SetStateForViewItems(IDisplayElement o, IDictionary<string, ActiveViewItem> viewItems)
        {
            if (_paramStorage == null)
            {
                return;
            }

            // Stored values live under parent element name, then element name, then parameter
            // name; these two EnterKey calls are balanced by the two LeaveKey calls at the end.
            _paramStorage.EnterKey(((IDisplayElement)o.ParentElement).ElementName);
            _paramStorage.EnterKey(o.ElementName);

            foreach (var viewItemKey in viewItems.Keys)
            {
                var viewItem = viewItems[viewItemKey];
                // Items without a default are skipped because the default's runtime type chooses
                // the typed getter.
                if (viewItem != null && viewItem.DefaultValue != null)
                {
                    SetParameterValueFromState(_paramStorage, viewItem);
                }
            }

            _paramStorage.LeaveKey();
            _paramStorage.LeaveKey();
        }

        /// <summary>
        /// Picks the getter matching the default's type and passes the default along with the key;
        /// for example, a default of 2.5 selects GetDoubleValue(key, 2.5).
        /// </summary>
        private void SetParameterValueFromState(IParamStg paramStorage, ActiveViewItem activeViewItem)
        {
            var key = activeViewItem.ParameterName;

            var stringValue = activeViewItem.DefaultValue as String;
            if (stringValue != null)
            {
                activeViewItem.CurrentValue = paramStorage.GetStrValue(key, stringValue);
            }
            else if (activeViewItem.DefaultValue is Double)
            {
                activeViewItem.CurrentValue = paramStorage.GetDoubleValue(key, (double) activeViewItem.DefaultValue);
            }
            else if (activeViewItem.DefaultValue is Int64)
            {
                // The long default is narrowed to int first, so in an unchecked context values
                // beyond the int range wrap, e.g. 4294967301 becomes 5.
                activeViewItem.CurrentValue = paramStorage.GetLongValue(key, (int) (long) activeViewItem.DefaultValue);
            }
            else if (activeViewItem.DefaultValue is Int32)
            {
                activeViewItem.CurrentValue = paramStorage.GetLongValue(key, (int) activeViewItem.DefaultValue);
            }
            else if (activeViewItem.DefaultValue is Boolean)
            {
                activeViewItem.CurrentValue = paramStorage.GetBoolValue(key, (bool) activeViewItem.DefaultValue);
            }
            else if (typeof (VarEnum) == activeViewItem.DefaultValue.GetType())
            {
                // A VarEnum default is matched by exact type and passed as the variant kind to
                // read.
                activeViewItem.CurrentValue = paramStorage.GetVariantValue(key, (VarEnum) activeViewItem.DefaultValue);
            }

            // The handler runs even when no branch matched, such as for a float default, and then
            // receives the unchanged CurrentValue.
            if (activeViewItem.EventHandler != null)
            {
                activeViewItem.EventHandler(activeViewItem.CurrentValue);
            }
        }

        void MenuParameters_ParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            FireParameterChangedEventHandler(args.Name, args.Value);
        }

        /// <summary>
        /// Backing changes take the same path as direct menu changes.
        /// </summary>
        void MenuParameters_BackingParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            FireParameterChangedEventHandler(args.Name, args.Value);
        }

        /// <summary>
        /// Classes are checked in order: global first, then apply-to-all, otherwise only the active
        /// view is touched.
        /// </summary>
        internal void FireParameterChangedEventHandler(string parameterName, object value)
        {
            if (MenuParameters.IsParameterGlobal(parameterName))
            {
                UpdateParameterForAllViewsInAllWorksheets(parameterName, value);
            }
            else if (MenuParameters.DoApplyToAll(parameterName))
            {
                // Every view that holds the name is updated, not only the active one.
                foreach (var activeViewItemDictionary in _viewsDictionary)
                {
                    var activeViewItems = activeViewItemDictionary.Value;
                    ActiveViewItem item;
                    if (activeViewItems.TryGetValue(parameterName, out item))
                    {
                        // Here the handler's return value becomes CurrentValue. Without a handler
                        // the value itself is kept, as in the active-view branch.
                        var currentValue = value;
                        // If several handlers are combined in the delegate, the value kept is the
                        // one returned by the last handler invoked.
                        if (item.EventHandler != null) currentValue = item.EventHandler(value);
                        item.CurrentValue = currentValue;
                    }
                }

                // The backing parameter is updated once after all views, even when no view held
                // the name.
                MenuParameters.UpdateBackingParameter(parameterName, value);
            }
            else
            {
                // Before any view is active there is no view to update.
                ActiveViewItemDictionary activeViewItems = null;
                if (_activeView != null) _viewsDictionary.TryGetValue(_activeView, out activeViewItems);
                ActiveViewItem item;
                // If the active view lacks the name, the change is dropped and the backing
                // parameter is left untouched.
                if (activeViewItems != null && activeViewItems.TryGetValue(parameterName, out item))
                {
                    if (item.EventHandler != null) item.EventHandler(value);

                    // Unlike the apply-to-all branch, any value the handler returns is discarded
                    // and the incoming value is stored.
                    item.CurrentValue = value;
                    MenuParameters.UpdateBackingParameter(parameterName, value);
                }
            }
        }

        private void UpdateParameterForAllViewsInAllWorksheets(string parameterName, object value)
        {
            // When the global provider knows the name, only its subscribers are updated and the
            // per-view tables are left alone; neither path updates the backing parameter.
            if (GlobalViewItemProvider.UpdateValue(parameterName, value))
            {
                return;
            }
            foreach (var activeViewItemDictionary in _viewsDictionary)
            {
                var activeViewItems = activeViewItemDictionary.Value;
                ActiveViewItem item;
                if (activeViewItems.TryGetValue(parameterName, out item))
                {
                    if (item.EventHandler != null) item.EventHandler(value);
                    item.CurrentValue = value;
                }
            }
        }

        #endregion

        #region Event Handlers

        private void ActiveViewChanged(object sender, ViewType viewType)
        {
            // Reselecting the current view does nothing, and a view whose parent is hidden is
            // ignored, leaving later active-view changes aimed at the previous view.
            if (!sender.Equals(_activeView))
            {
                var selectedView = sender as IDisplayElement;

                if (selectedView != null && selectedView.ParentElementIsVisible)
                {
                    _activeViewType = viewType;
                    _activeView = sender as IDisplayElement;
                    // A view with no registered items still becomes active, but the menu is left
                    // as it was.
                    ShowOrHideMenuForView(sender as IDisplayElement);
                }
            }
        }

        private void ShowOrHideMenuForView(IDisplayElement o)
        {
            ActiveViewItemDictionary activeViewItems;
            if (_viewsDictionary.TryGetValue(o, out activeViewItems))
            {
                UpdateActiveView(activeViewItems);
            }
        }

        private void UpdateActiveView(ActiveViewItemDictionary activeViewItems)
        {
            // All buttons go off first, so after the loop only this view's parameter buttons are
            // on.
            MenuParameters.TurnOffAllButtonsVisualState();
            // Unsubscribing before Clear stops the previous view's items from pushing their
            // changes into the menu; ToList supplies List.ForEach.
            _currentylActiveViewItems.ToList().ForEach((a) => { a.PropertyChanged -= ActiveViewItem_PropertyChanged; });
            _currentylActiveViewItems.Clear();

            foreach (var key in activeViewItems.Keys)
            {
                var activeViewItem = activeViewItems[key];
                _currentylActiveViewItems.Add(activeViewItem);
                activeViewItem.PropertyChanged += ActiveViewItem_PropertyChanged;
                MenuParameters.TurnOnButtonVisualState(key);

                // Items with a null value are shown as on but leave the menu's value and backing
                // parameter as they are.
                if (activeViewItem.CurrentValue != null)
                {
                    MenuParameters.SetValue(key, activeViewItem.CurrentValue);
                    MenuParameters.UpdateBackingParameter(key, activeViewItem.CurrentValue);
                }
            }
        }

        /// <summary>
        /// Any property change on an active-view item, whatever its name, re-sends that item's
        /// current value to the menu.
        /// </summary>
        void ActiveViewItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as ActiveViewItem;
            if (item != null)
            {
                MenuParameters.SetValue(item.ParameterName, item.CurrentValue);
            }
        }
        #endregion

        public void OnImportsSatisfied()
        {
        }

        public string PartName
        {
            get { return "ActiveViewController"; }
        }

        //IPartRunControl
        public bool Start()
        {
            // Menu changes raised before Start are not handled by this class.
            MenuParameters.ParameterChanged += MenuParameters_ParameterChanged;
            MenuParameters.BackingParameterChanged += MenuParameters_BackingParameterChanged;

            // The menu is started only if it implements IComponentRunControl.
            var menuToStart = MenuParameters as IComponentRunControl;
            if (menuToStart != null)
                menuToStart.Start();

            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool LoadConfiguration(IHierarchicalParameterStg paramStg)
        {
            // Menu configuration is read from the "ViewConfigSettings" child, and navigation
            // returns to the previous level afterwards.
            paramStg.NavigateDown("ViewConfigSettings");
            (MenuParameters as IComponentRunControl).LoadConfiguration(paramStg);
            paramStg.NavigateUp();
            return true;
        }

        public bool LoadState(IParamStg paramStg, bool isFactoryDefault)
        {
            // Kept for later registrations; the same key is then entered for the load below and
            // left again before returning.
            _paramStorage = (IParamStg) paramStg.OpenKey(PartName);
            paramStg.EnterKey(PartName);

            MenuParameters.LoadState(paramStg);
            // Only already registered items with a non-null value are reloaded, and they come back
            // as strings whatever their earlier type; a saved 2.5 returns as "2.5".
            UpdateAllViewParameters(paramStg, LoadParameter);

            paramStg.LeaveKey();

            return true;
        }

        /// <summary>
        /// Lets load and save share one walk over the views.
        /// </summary>
        private delegate void ParameterOperation(ActiveViewItem activeViewItem, IParamStg paramStg, string parametername);

        public bool SaveState(IParamStg paramStg)
        {
            paramStg.EnterKey(PartName);
            MenuParameters.SaveState(paramStg);
            UpdateAllViewParameters(paramStg, SaveParameter);

            paramStg.LeaveKey();

            return true;
        }

        /// <summary>
        /// Uses the same parent-name then element-name layout that SetStateForViewItems reads, and
        /// applies the operation only to items with a non-null current value.
        /// </summary>
        private void UpdateAllViewParameters(IParamStg paramStg, ParameterOperation parameterOperation)
        {
            if (_viewsDictionary != null)
            {
                foreach (var o in _viewsDictionary.Keys)
                {
                    paramStg.EnterKey(((IDisplayElement) o.ParentElement).ElementName);
                    paramStg.EnterKey(o.ElementName);

                    var viewItems = _viewsDictionary[o];

                    if (viewItems != null)
                    {
                        foreach (var viewItemKey in viewItems.Keys)
                        {
                            var viewItem = viewItems[viewItemKey];

                            if (viewItem != null && viewItem.CurrentValue != null)
                            {
                                parameterOperation(viewItem, paramStg, viewItemKey);
                            }
                        }
                    }

                    paramStg.LeaveKey();
                    paramStg.LeaveKey();
                }
            }
        }

        private static void SaveParameter(ActiveViewItem activeViewItem, IParamStg paramStg, string parameterName)
        {
            // Values are written through ToString, so numbers follow the current culture's
            // formatting.
            paramStg.SetStrValue(parameterName, (activeViewItem.CurrentValue).ToString());
        }

        private static void LoadParameter(ActiveViewItem activeViewItem, IParamStg paramStg, string parameterName)
        {
            // The current value as text is passed along with the key to GetStrValue.
            activeViewItem.CurrentValue = paramStg.GetStrValue(parameterName, (activeViewItem.CurrentValue).ToString());
        }
    }
}
