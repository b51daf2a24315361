/*
 * Hosts floating pane controls in the Children of a WPF Panel and keeps them placed, stacked,
 * closed and persisted. AddControl wraps or adopts a control as a pane, hooks its close, topmost
 * and rearrange events back into this class, and places it so it avoids docked panes. Initialize
 * supplies the service provider, echogram providers, channel and source that AddControl hands to
 * each new pane, so it runs before panes are added. The child collection is the only shared state:
 * its order is the z-order, and closing, Clear and Stop dispose a pane's content view model and
 * the pane itself before removing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.PaneViewManagement;
using System.Diagnostics.Contracts;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    public class PaneViewManager : IPaneViewManager, IPersistStateDN
    {
        /// <summary>
        /// This is the panel's own Children collection, so adding or removing here changes what the
        /// panel shows, and an element's index in it is used as its z-index.
        /// </summary>
        private readonly UIElementCollection _paneViewCollection;
        private IServiceProvider _serviceProvider;
        private IParameterProviderDN _viewEchogram;
        private IParameterProviderDN _viewBottomEchogram;
        private readonly Panel _canvas;
        private IPaneViewSource _viewSource;
        public string ChannelId { get; set; }

        public PaneViewManager(Panel canvas)
        {
            _canvas = canvas;
            _paneViewCollection = canvas.Children;

        }

        public void Initialize(IParameterProviderDN oEchogram, string channel, IServiceProvider serviceProvider,
            IParameterProviderDN viewBottom, IPaneViewSource source)
        {
            _viewEchogram = oEchogram;
            _viewBottomEchogram = viewBottom;
            ChannelId = channel;
            _serviceProvider = serviceProvider;
            _viewSource = source;
        }

        /// <summary>
        /// If the control already derives from PaneViewBase it becomes the pane itself; otherwise a
        /// new PaneView is created and the control is handed to that pane's view model as
        /// TheControl.
        /// </summary>
        public IPaneViewBase AddControl(UserControl control, string title, Size defaultSize)
        {
            IPaneViewBase paneView = null;
            try
            {
                paneView = control as PaneViewBase;
            }
            catch (Exception)
            {
                paneView = new PaneView(_serviceProvider);
            }

            if (paneView == null)
                paneView = new PaneView(_serviceProvider);
            paneView.OnClosePane += paneView_OnClosePane;
            paneView.OnSetTopmost += paneView_OnSetTopmost;
            paneView.OnReArrangePane += paneView_OnReArrangePane;
            var paneViewBase = paneView as PaneViewBase;
            // A null or empty title and an empty size leave the pane's existing Title and
            // DefaultSize untouched.
            if (!string.IsNullOrEmpty(title))
            {
                paneViewBase.Title = title;
            }
            if (!defaultSize.IsEmpty)
            {
                paneViewBase.DefaultSize = defaultSize;
            }


            // The pane is added before positioning because PositionNewInfoView returns early when
            // the pane's Parent is not a Panel.
            _paneViewCollection.Add((UIElement)paneView);

            // With an IPaneViewModel as DataContext, the configure event goes to both the pane
            // view model and the content view model, and the content view model is initialized;
            // without one, the pane initializes itself with the stored providers.
            var paneViewModel = paneView.DataContext as IPaneViewModel;
            if (paneViewModel != null)
            {
                paneView.OnConfigurePane += paneViewModel.ConfigurePane;
                paneViewModel.TheControl = control;
                var contentViewModel = GetContentViewModel(paneView);

                if (contentViewModel != null)
                {
                    paneViewBase.ConfigureButtonVisibility = contentViewModel.ConfigureButtonVisibility;
                    paneView.OnConfigurePane += contentViewModel.ConfigurePane;
                    contentViewModel.Initialize(_viewEchogram, control, ChannelId, _serviceProvider);
                }

            }
            else
            {
                paneViewBase.Initialize(ChannelId, _serviceProvider, _viewEchogram, _viewBottomEchogram, null, _viewSource);
            }
            PositionNewInfoView(paneView);
            return paneView;
        }

        void paneView_OnReArrangePane(IPaneViewBase pane)
        {
            PositionNewInfoView(pane);
        }

        /// <summary>
        /// Starts at (10, 80) with the pane's default size and, for each other docked pane that
        /// overlaps the candidate, moves it 10 below that pane, into a new column at y 80 if it
        /// passes the bottom, or right of that pane if it passes the right edge. Example: a docked
        /// pane at (10, 80) sized 200x150 and a new 200x100 pane in an 800x600 panel give the
        /// candidate (10, 240).
        /// </summary>
        private void PositionNewInfoView(IPaneViewBase pane)
        {
            if (_paneViewCollection == null)
                return;
            // Start position
            const double y = 80;
            var rect = new Rect(10, y, pane.DefaultSize.Width, pane.DefaultSize.Height);
            var panel = pane.Parent as Panel;
            if (panel == null)
                return;
            if (_paneViewCollection.Count > 0)
            {
                Rect oRec;
                foreach (var visualConrol in _paneViewCollection)
                {
                    if (visualConrol == null || pane.Equals(visualConrol))
                        continue;
                    var oPaneView = visualConrol as PaneViewBase;
                    if (oPaneView == null || oPaneView.PaneState != PaneState.Docked)
                        continue;
                    // Width and height are at least 1 so a docked pane not yet laid out still
                    // counts as occupying space at its margin.
                    oRec = new Rect(oPaneView.Margin.Left, oPaneView.Margin.Top, Math.Max(oPaneView.ActualWidth, 1), Math.Max(oPaneView.ActualHeight, 1));
                    oRec.Intersect(rect);
                    // Intersect turns oRec into Rect.Empty when the two rectangles do not overlap.
                    if (Rect.Empty != oRec)
                    {
                        rect = new Rect(oPaneView.Margin.Left, oPaneView.Margin.Top + oPaneView.ActualHeight + 10, pane.DefaultSize.Width, pane.DefaultSize.Height);
                        if (rect.Bottom > panel.ActualHeight)
                            rect = new Rect(rect.Right + 10, y, pane.DefaultSize.Width, pane.DefaultSize.Height);
                        if (rect.Right > panel.ActualWidth)
                            rect = new Rect(oPaneView.Margin.Left + oPaneView.ActualWidth + 10, rect.Bottom + 10, pane.DefaultSize.Width, pane.DefaultSize.Height);

                    }
                    else if (panel.ActualWidth == 0 && panel.ActualHeight == 0)
                    {
                        rect = new Rect(oPaneView.Margin.Left, oPaneView.Margin.Top + oPaneView.ActualHeight + 10, pane.DefaultSize.Width, pane.DefaultSize.Height);
                        if (rect.Bottom > panel.ActualHeight)
                            rect = new Rect(rect.Right + 10, y, pane.DefaultSize.Width, pane.DefaultSize.Height);
                        if (rect.Right > panel.ActualWidth)
                            rect = new Rect(oPaneView.Margin.Left + oPaneView.ActualWidth + 10, rect.Bottom + 10, pane.DefaultSize.Width, pane.DefaultSize.Height);

                    }
                }
            }
            // Once the panel has a size, the position is capped so the pane's right and bottom
            // edges stay 10 inside the panel, using the pane's actual Width and Height rather than
            // DefaultSize.
            if (panel.ActualWidth != 0 || panel.ActualHeight != 0)
                pane.Position = new Point(Math.Min(rect.Left, panel.ActualWidth - pane.Width - 10), Math.Min(rect.Top, panel.ActualHeight - pane.Height - 10));
            else
                pane.Position = new Point(rect.Left, rect.Top);
            // The z-index equals the pane's index in the collection, so a newly added pane sits
            // above the panes added before it.
            int iZindex = _paneViewCollection.IndexOf((UIElement)pane);
            Panel.SetZIndex(_paneViewCollection[iZindex], iZindex);
            pane.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The pane and its content view model are disposed first, then the pane is removed from
        /// the panel.
        /// </summary>
        void paneView_OnClosePane(IPaneViewBase pane)
        {
            DisposePane(pane);
            if (_paneViewCollection != null)
                _paneViewCollection.Remove((UIElement)pane);
        }

        private void DisposePane(IPaneViewBase pane)
        {
            var contentControl = GetContentViewModel(pane);
            if (contentControl != null)
                contentControl.Dispose();
            var paneView = pane as PaneViewBase;
            if (paneView != null)
                paneView.Dispose();

        }

        /// <summary>
        /// Returns null when the object is not an IPaneViewBase or its DataContext is not an
        /// IPaneViewModel; otherwise whatever that view model's GetControlViewModel returns.
        /// </summary>
        private static IPaneContentControlViewModelBase GetContentViewModel(object paneView)
        {
            IPaneContentControlViewModelBase contentControlViewModel = null;
            var pane = paneView as IPaneViewBase;
            if (pane != null)
            {
                var paneViewModel = pane.DataContext as IPaneViewModel;
                if (paneViewModel != null)
                {
                    contentControlViewModel = paneViewModel.GetControlViewModel();
                }
            }
            return contentControlViewModel;
        }

        /// <summary>
        /// Loads nothing itself and reports 0; per-pane state is loaded through LoadPaneState.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        /// <summary>
        /// Opens the subkey named by the pane id under a key named after this class; the pane's own
        /// state is loaded before its content view model's, both from the same key. Panes that do
        /// not implement IPersistStateDN load nothing, and the result values are ignored.
        /// </summary>
        public void LoadPaneState(IParamStg storage, IPaneViewBase paneView)
        {
            if (paneView == null)
                return;

            storage.EnterKey(this.GetType().Name);
            string id = paneView.PaneId;
            object key = storage.OpenKey(id);
            var dn = paneView as IPersistStateDN;
            IPaneContentControlViewModelBase contentViewModel = GetContentViewModel(paneView);
            int result = 0;
            if (contentViewModel != null && dn != null)
            {

                dn.LoadState_r(key, 0, null, out result);
                contentViewModel.LoadState_r(key, 0, null, out result);

            }
            else if (dn != null)
            {
                dn.LoadState_r(key, 0, null, out result);
            }
            storage.LeaveKey();
        }

        /// <summary>
        /// The class-named sub storage is deleted first, so keys of panes no longer present are not
        /// left behind when state is written again.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            //// Remove the old container if exist.
            var pUnkStateContext1 = pUnkStateContext as IHierarchicalParameterStg3;
            if (pUnkStateContext1 != null)
                pUnkStateContext1.DeleteSubStorage(GetType().Name);
            result = 0;
            var stg = new ParamStg(pUnkStateContext);
            stg.EnterKey(this.GetType().Name);
            if (_paneViewCollection == null)
                return;
            foreach (var ctrl in _paneViewCollection)
            {
                if (ctrl == null)
                    continue;
                var paneView = ctrl as PaneViewBase;
                if (paneView == null)
                    continue;

                IPaneContentControlViewModelBase contentViewModel = GetContentViewModel(ctrl);
                var viewModel = (ctrl as IPaneViewBase).DataContext as IPaneViewModel;
                // A pane that wraps a control through its view model is saved only when it has a
                // content view model, with pane and content writing into the same pane-id key;
                // result ends up holding the last call's value.
                if (viewModel != null && viewModel.TheControl != null)
                {
                    if (contentViewModel != null)
                    {
                        object key = stg.OpenKey(paneView.PaneId);
                        paneView.SaveState_r(key, persistStateFlag, pIUnkClientsEnum, out result);
                        contentViewModel.SaveState_r(key, persistStateFlag, pIUnkClientsEnum, out result);
                    }
                }
                else
                {
                    paneView.SaveState_r(stg.OpenKey(paneView.PaneId), persistStateFlag, pIUnkClientsEnum, out result);
                }
            }
            stg.LeaveKey();
        }

        /// <summary>
        /// Removing and re-adding moves the pane to the end of the collection, and renumbering
        /// every z-index to 0..n-1 then puts it above all others.
        /// </summary>
        private void paneView_OnSetTopmost(IPaneViewBase pane)
        {
            if (_paneViewCollection.Contains((UIElement)pane))
            {
                _paneViewCollection.Remove((UIElement)pane);
                _paneViewCollection.Add((UIElement)pane);
                for (int i = 0; i < _paneViewCollection.Count; i++)
                {
                    Panel.SetZIndex(_paneViewCollection[i], i);
                }
            }
        }

        /// <summary>
        /// Closes the first pane whose PaneId equals id; returning right away also stops the
        /// foreach from continuing over the collection that the close just modified.
        /// </summary>
        public void ClosePane(string id)
        {
            if (_paneViewCollection == null)
                return;
            foreach (var ctrl in _paneViewCollection)
            {
                IPaneViewBase oPaneView = ctrl as IPaneViewBase;
                if (oPaneView != null)
                {
                    string mPaneId = oPaneView.PaneId;
                    if (id == mPaneId)
                    {
                        paneView_OnClosePane(oPaneView);
                        return;
                    }
                }
            }
        }

        public bool IsPaneActive(string id)
        {
            if (_paneViewCollection == null)
                return false;
            // True when any child implementing IPaneViewBase has a PaneId equal to id; false for
            // an empty collection.
            return _paneViewCollection.OfType<IPaneViewBase>().Select(paneViewBase => paneViewBase.PaneId).Any(paneId => id == paneId);
        }

        /// <summary>
        /// Joins the PaneIds of the pane children in collection order with ";", for example "A;B";
        /// the result is an empty string when there are none.
        /// </summary>
        public string GetActivePanes()
        {
            string activePanes = string.Empty;
            if (_paneViewCollection != null)
            {
                foreach (var ctrl in _paneViewCollection)
                {
                    IPaneViewBase oPaneView = ctrl as IPaneViewBase;
                    if (oPaneView != null)
                    {
                        string mPaneId = oPaneView.PaneId;
                        if (!string.IsNullOrEmpty(activePanes))
                            activePanes += ";";
                        activePanes += mPaneId;
                    }
                }
            }
            return activePanes;
        }

        /// <summary>
        /// Panes are gathered first and removed after the loop, because removing from the
        /// collection while enumerating it would break the enumeration. Children that are not panes
        /// are left in place.
        /// </summary>
        public void Clear()
        {
            var panesList = new List<UIElement>();
            foreach (UIElement ctrl in _paneViewCollection)
            {
                if (ctrl != null)
                {
                    var paneView = ctrl as IPaneViewBase;
                    if (paneView != null)
                    {
                        panesList.Add(ctrl);
                        DisposePane(paneView);
                    }
                }
            }
            foreach (var element in panesList)
            {
                _paneViewCollection.Remove(element);
            }
        }

        // Usage: Application exit - just to cleanup some cyclic references...
        public void Stop()
        {
            // Clear disposes and removes the panes before the stored providers and service
            // provider are released.
            Clear();
            _viewEchogram = null;
            _viewBottomEchogram = null;
            _viewSource = null;
            _serviceProvider = null;
        }

        /// <summary>
        /// Matches when the child's runtime type name contains id as a substring, not by PaneId,
        /// and returns the first such child.
        /// </summary>
        public IPaneViewBase GetPaneViewBase(string id)
        {
            if (_paneViewCollection == null)
                return null;
            foreach (var ctl in _paneViewCollection)
            {
                if (ctl == null)
                    continue;
                if (ctl.GetType().Name.Contains(id))
                    return (IPaneViewBase)ctl;

            }
            return null;
        }

        /// <summary>
        /// Matches by the Name of each pane's content view model; every child is cast to
        /// UserControl by the foreach.
        /// </summary>
        public IPaneContentControlViewModelBase GetPaneViewModel(string id)
        {
            if (_paneViewCollection == null)
                return null;
            foreach (UserControl ctl in _paneViewCollection)
            {

                if (ctl?.DataContext == null)
                    continue;
                var paneViewControl = ctl?.DataContext as IPaneViewModel;
                if (paneViewControl == null)
                    continue;
                var controlViewModel = paneViewControl.GetControlViewModel();
                if (controlViewModel?.Name == id)
                    return controlViewModel;

            }
            return null;
        }

        /// <summary>
        /// Assigns each pane's Position to itself, so whatever the Position setter does runs again
        /// with the current value; every child is cast to PaneViewBase by the foreach.
        /// </summary>
        public void PaneRefresh()
        {
            foreach (PaneViewBase ctl in _paneViewCollection)
            {
                ctl.Position = ctl.Position;
            }
        }
    }
}
