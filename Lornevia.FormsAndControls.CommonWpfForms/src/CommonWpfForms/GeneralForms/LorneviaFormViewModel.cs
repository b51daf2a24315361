/*
 * Hosts a UserControl and an optional view model for it, both created from a UserControl menu
 * node. It then forwards the form's lifecycle to that child view model: state load and save,
 * service acquisition and release, accept, and abort. OnLoadMenuConfig must run before
 * AcquireServices, because the child is created there and the title is only translated after the
 * child has acquired its services. ReleaseServices drops both the child and the control, so a new
 * config load is needed to use them again. The constructor registers this instance as the frame
 * view model of the form service.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

using System.ComponentModel.Composition;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Forms;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using GalaSoft.MvvmLight.Command;

namespace Lornevia.FormsAndControls.CommonWpfForms.GeneralForms
{
    /// <summary>
    /// Exported through MEF under the name LorneviaFormViewModel so forms can resolve it by that
    /// name.
    /// </summary>
    [Export(typeof(IViewModel))]
    [ExportViewModel("LorneviaFormViewModel")]
    public class LorneviaFormViewModel : FormViewModel
    {
        private UserControl      _theControl;
        private IFormControlViewModel _controlViewModel;
        private readonly IFormService _formService;

        private string _title;
        private string _untranslatedTitle;
        /// <summary>
        /// True only when the useState attribute is exactly "1"; values such as "true" leave state
        /// persistence off.
        /// </summary>
        private bool   _useState;

        /// <summary>
        /// Collapsed until a child view model reports that it uses the keyboard.
        /// </summary>
        private Visibility _keyboardVisibility = Visibility.Collapsed;

        public LorneviaFormViewModel(IFormService formService)
        {
            // A null form service is tolerated; the window sizing is then skipped and the child
            // receives a FormService built around null.
            if (formService != null)
            {
                this._formService = formService;
                this._formService.FrameViewModel = this;
            }
        }

        public override void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            // A partial load is passed to the child as flag 2 and a full load as 0. The child is
            // reached only when useState is set and it implements IPersistStateDN, and the result
            // it returns is ignored.
            int persistStateFlag = bPartialLoad ? 2 : 0;
            if (this._useState && this._controlViewModel != null)
            {
                var state = this._controlViewModel as IPersistStateDN;
                if (state != null)
                {
                    int pResult;
                    state.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out pResult);
                }
            }
            base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
        }

        public override void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            // Uses the same flag mapping as LoadState: partial gives 2 and full gives 0.
            int persistStateFlag = bPartialSave ? 2 : 0;
            if (this._useState && this._controlViewModel != null)
            {
                var state = this._controlViewModel as IPersistStateDN;
                if (state != null)
                {
                    int pResult;
                    state.SaveState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out pResult);
                }
            }
            base.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
        }

        public override void OnLoadMenuConfig(XmlNode menuNode)
        {
            var controlNode = menuNode;

            // if first node is not usercontrol, look for it as a child node
            if (menuNode.Name != "UserControl")
            {
                // When no UserControl child exists, controlNode becomes null; nothing is created
                // and null is passed on to the base.
                controlNode = menuNode.SelectSingleNode("UserControl");
            }

            if (controlNode != null)
            {
                // load the title, ammend for localization
                this._untranslatedTitle = XmlUtilities.GetXmlAttribute(controlNode, "controlName");
                this._useState = XmlUtilities.GetXmlAttribute(controlNode, "useState", "0") == "1";
                if ((this._formService != null) && (this._formService.ParentWindow != null))
                {
                    // A missing limit gives 0 for the minimum and PositiveInfinity for the
                    // maximum, which leaves that dimension unconstrained.
                    this._formService.ParentWindow.MinWidth = this.GetSizeFromNode(controlNode, "MinWidth", 0);
                    this._formService.ParentWindow.MaxWidth = this.GetSizeFromNode(controlNode, "MaxWidth", double.PositiveInfinity);
                    this._formService.ParentWindow.MinHeight = this.GetSizeFromNode(controlNode, "MinHeight", 0);
                    this._formService.ParentWindow.MaxHeight = this.GetSizeFromNode(controlNode, "MaxHeight", double.PositiveInfinity);
                }
                var attributes = this.LoadControlAttributes(controlNode);
                // The control is created even when no view model is configured; it then keeps its
                // own DataContext.
                this.TheControl = Instantiator.CreateInstance<UserControl>(attributes.ControlAssembly, attributes.ControlNamespace);
                // A child view model is made only when both its assembly and its namespace are
                // non-empty.
                if (!String.IsNullOrEmpty(attributes.ViewModelAssembly)
                    && !String.IsNullOrEmpty(attributes.ViewModelNamespace))
                {
                    this._controlViewModel =
                        Instantiator.CreateInstance<IFormControlViewModel>(attributes.ViewModelAssembly,
                            attributes.ViewModelNamespace, new FormService(this._formService, this.TheControl));

                    if (this._controlViewModel != null)
                    {
                        this.KeyboardVisibility = this._controlViewModel.UseKeyboard
                                                    ? Visibility.Visible
                                                    : Visibility.Collapsed;

                        // The child reads its settings from the ViewModel subnode, which may be
                        // null when the node is absent.
                        this._controlViewModel.LoadMenuConfig(controlNode.SelectSingleNode("ViewModel"));
                        this.HelpId = this._controlViewModel.HelpId;
                        // Change notifications from the child drive the Apply button through
                        // ControlViewModelOnChanges.
                        this._controlViewModel.OnChanges += this.ControlViewModelOnChanges;
                        this.TheControl.DataContext = this._controlViewModel;
                    }
                }
            }
            base.OnLoadMenuConfig(controlNode);
        }

        private double GetSizeFromNode(XmlNode userControlNode, string attributeName, double defaultValue)
        {
            string stringValue = XmlUtilities.GetXmlAttribute(userControlNode, attributeName, string.Empty);
            if (!string.IsNullOrEmpty(stringValue))
            {
                return Convert.ToDouble(stringValue);
            }

            return defaultValue;
        }

        private void ControlViewModelOnChanges(bool hasChanges)
        {
            // Apply is enabled exactly while the child reports unsaved changes.
            this.ApplyIsEnabled = hasChanges;
        }


        public void SetHelpId(string newId)
        {
            this.HelpId = newId;
        }

        //
        // the thingie that hosts all the UserControl
        //
        public UserControl TheControl
        {
            get => this._theControl;
            set
            {
                this._theControl = value;
                this.Notify("TheControl");
            }
        }

        public string Title
        {
            get => this._title;
            set
            {
                this._title = value;
                this.Notify("Title");
            }
        }

        public Visibility KeyboardVisibility
        {
            get => this._keyboardVisibility;
            set
            {
                this._keyboardVisibility = value;
                this.Notify("KeyboardVisibility");
            }
        }

        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            if (this._controlViewModel != null)
            {
                this._controlViewModel.AcquireServices(serviceProvider, parameters);
                // The untranslated controlName is looked up only when a language manager exists;
                // otherwise the title stays unset.
                if (this.LanguageManager != null) this.Title = this.LanguageManager.GetString(this._untranslatedTitle);
            }

            base.AcquireServices(serviceProvider, parameters);
        }

        protected override void ReleaseServices()
        {
            // The child releases its services first and is then dropped, so later lifecycle calls
            // skip it.
            if (this._controlViewModel != null)
            {
                this._controlViewModel.ReleaseServices();
                this._controlViewModel = null;
            }
            this.TheControl = null;
            base.ReleaseServices();
        }

        protected override bool AcceptChanges()
        {
            // The child's own return value is ignored; only the base result decides.
            if (this._controlViewModel != null)
                this._controlViewModel.AcceptChanges();

            return base.AcceptChanges();
        }

        protected override bool AbortCancel()
        {
            // The child alone decides whether the form may quit, and false is returned when there
            // is no child. The base implementation is not called.
            bool quitForm = false;
            if (this._controlViewModel != null)
                quitForm = this._controlViewModel.AbortCancel();

            return quitForm;
        }

    }
}
