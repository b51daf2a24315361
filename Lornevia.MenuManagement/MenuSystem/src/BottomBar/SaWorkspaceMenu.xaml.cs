/*
 * WPF menu control offering a workspace layout choice of five radio buttons (show all or maximize
 * one of four quadrants) plus zoom and vertical-slice check boxes. Load builds a
 * SaWorkspaceMenuViewModel from the menu XML node and service locator, makes it the workspace
 * control's data context, then wraps each control in a ButtonBuilder with its normal and disabled
 * icon names and hands it to the view model. Buttons reads the view model's button list, so it
 * works only after Load. All of the component run-control members throw NotSupportedException.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls;
using System.ComponentModel.Composition;

namespace Lornevia.MenuManagement.BottomBar
{
    public partial class SaWorkspaceMenu : UserControl, IMenu, IComponentRunControl
    {
        private SaWorkspaceMenuViewModel _viewModel;
        public SaWorkspaceMenu()
        {
            // Must come first, because it creates the named controls whose DataContext is cleared
            // below.
            InitializeComponent();
            // Avoid designer recursion issues.
            radioButtonAll.DataContext = null;
            radioButtonMaximizeUpperRight.DataContext = null;
            radioButtonMaximizeUpperLeft.DataContext = null;
            radioButtonMaximizeLowerRight.DataContext = null;
            radioButtonMaximizeLowerLeft.DataContext = null;
            checkBoxZoom.DataContext = null;
            checkBoxVerticalSlice.DataContext = null;
        }
    #region IMenu Members

        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            _viewModel = new SaWorkspaceMenuViewModel(menuItemNode, locator);
            workspaceControl.DataContext = _viewModel;

            // Every button gets the same width limit of 30 and the same final argument of 1.25.
            const double maxWidth = 30;

            // Each state string pairs a radio button with a layout state in the view model;
            // "MaximizeNone" is the show-all layout.
            _viewModel.AttachStateButton(new ButtonBuilder(locator, radioButtonAll, maxWidth, "IconSaViewAllNormal", "IconSaViewAllDisabled", 1.25), "MaximizeNone");
            _viewModel.AttachStateButton(new ButtonBuilder(locator, radioButtonMaximizeUpperLeft, maxWidth, "IconSaViewMaximizeUpperLeftNormal", "IconSaViewMaximizeUpperLeftDisabled", 1.25), "MaximizeUpperLeft");
            _viewModel.AttachStateButton(new ButtonBuilder(locator, radioButtonMaximizeUpperRight, maxWidth, "IconSaViewMaximizeUpperRightNormal", "IconSaViewMaximizeUpperRightDisabled", 1.25), "MaximizeUpperRight");
            _viewModel.AttachStateButton(new ButtonBuilder(locator, radioButtonMaximizeLowerLeft, maxWidth, "IconSaViewMaximizeLowerLeftNormal", "IconSaViewMaximizeLowerLeftDisabled", 1.25), "MaximizeLowerLeft");
            _viewModel.AttachStateButton(new ButtonBuilder(locator, radioButtonMaximizeLowerRight, maxWidth, "IconSaViewMaximizeLowerRightNormal", "IconSaViewMaximizeLowerRightDisabled", 1.25), "MaximizeLowerRight");
            _viewModel.AttachZoomButton(new ButtonBuilder(locator, checkBoxZoom, maxWidth, "IconSaViewZoomNormal", "IconSaViewZoomDisabled", 1.25));
            _viewModel.AttachVerticalSliceButton(new ButtonBuilder(locator, checkBoxVerticalSlice, maxWidth, "IconSaViewVerticalSliceNormal", "IconSaViewVerticalSliceDisabled", 1.25));
        }

        /// <summary>
        /// Always reports true; assigned values are ignored.
        /// </summary>
        public bool HasMenuItems { get { return true; } set {}}

        public IDictionary<string, IButtonBuilder> Buttons
        {
            // Before Load has run, _viewModel is null and this getter throws
            // NullReferenceException.
            get { return _viewModel.ButtonList; }
        }

        /// <summary>
        /// This and the remaining lifecycle members throw NotSupportedException, so the control
        /// must not be driven through IComponentRunControl.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            throw new System.NotSupportedException();
        }

        public bool AcquireServices(System.IServiceProvider integrator)
        {
            throw new System.NotSupportedException();
        }

        public bool Start()
        {
            throw new System.NotSupportedException();
        }

        public bool Stop()
        {
            throw new System.NotSupportedException();
        }

        public bool ReleaseServices()
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
