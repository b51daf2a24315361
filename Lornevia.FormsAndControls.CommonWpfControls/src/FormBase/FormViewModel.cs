/*
 * Base view model of FormBase2 dialogs. A host calls Initialize with a service provider and the
 * form's storage, then Activate, and after that the bottom-line commands drive OK, Apply, Extra,
 * Cancel and Help. Initialize takes the parameter server and language manager and creates
 * ParameterSet before the subclass hooks AcquireServices and InitializeParameters run, so
 * subclasses can fill it. Activate restores the window's position and size from storage through
 * LoadState. Close saves them through SaveState, tears down ParameterSet, calls ReleaseServices
 * and finally raises OnClose for the window. OK and Cancel close only when AcceptChanges or
 * AbortCancel returns true.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.FormsAndControls.CommonWpfControls.FormBase
{
    /// <summary>
    /// Where a form page comes from: the view's and the view model's assembly and type name.
    /// </summary>
    public class ControlAttributes
    {
        /// <summary>
        /// Filled by LoadControlAttributes; the two ViewModel properties stay null when the
        /// UserControl node has no ViewModel child.
        /// </summary>
        public string ControlAssembly { get; set; }
        public string ControlNamespace { get; set; }
        public string ViewModelAssembly { get; set; }
        public string ViewModelNamespace { get; set; }
    }

    /// <summary>
    /// Base of the view models of the dialogs built on FormBase2: services, parameters, position
    /// and size kept in the form's storage, and the OK / Apply / Cancel buttons of the bottom line.
    /// </summary>
    public class FormViewModel : IFormViewModel, IPersistState, INotifyPropertyChanged
    {
        /// <summary>
        /// The data source the forms' parameters are subscribed under.
        /// </summary>
        public const string ServerApplicationPrefix = "Local";

        /// <summary>
        /// These defaults give a resizable, manually sized form whose bottom line shows OK, Apply,
        /// Cancel and Help, with Extra collapsed and unnamed.
        /// </summary>
        private ResizeMode _resizeMode = ResizeMode.CanResize;
        private SizeToContent _sizeToContent = SizeToContent.Manual;
        private Visibility _okButtonVisibility = Visibility.Visible;
        private Visibility _extraButtonVisibility = Visibility.Collapsed;
        private Visibility _applyButtonVisibility = Visibility.Visible;
        private Visibility _cancelButtonVisibility = Visibility.Visible;
        private Visibility _helpButtonVisibility = Visibility.Visible;
        private FormPosition _initialPosition;
        /// <summary>
        /// NaN is WPF's default for a window's Left, Top, Width and Height, and marks each one as
        /// not yet known until LoadState reads a stored value.
        /// </summary>
        private double _formLeft = double.NaN;
        private double _formTop = double.NaN;
        private double _formWidth = double.NaN;
        private double _formHeight = double.NaN;
        /// <summary>
        /// OK starts as the only default button.
        /// </summary>
        private bool _okIsDefault = true;
        private bool _extraIsDefault;
        private bool _applyIsDefault;
        private bool _cancelIsDefault;
        /// <summary>
        /// Apply starts disabled, and the base AcceptChanges disables it again after each accept.
        /// </summary>
        private bool _applyIsEnabled;
        private bool _okIsEnabled = true;
        private bool _cancelIsEnabled = true;
        private string _okButtonName = "OK";
        private string _extraButtonName = string.Empty;
        private string _applyButtonName = "Apply";
        private string _cancelButtonName = "Cancel";
        private string _helpId = string.Empty;
        private Cursor _okButtonCursor;

        #region Services

        public IServiceProvider ServiceProvider { get; protected set; }
        /// <summary>
        /// Null when the provider has no IParameterServerDN; Initialize still passes that value on
        /// to the new ParameterSet.
        /// </summary>
        public IParameterServerDN ParameterServer { get; private set; }
        public IHierarchicalParameterStg Storage { get; private set; }
        public ILanguageManager LanguageManager { get; private set; }

        /// <summary>
        /// The form's parameters; subclasses fill and subscribe it in InitializeParameters.
        /// </summary>
        public ParameterProxySet ParameterSet { get; protected set; }

        #endregion Services

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler OnApply;
        public event EventHandler OnOk;
        public event EventHandler OnExtra;
        public event EventHandler OnCancel;
        /// <summary>
        /// Close does not close the window itself; it raises OnClose last, after state is saved and
        /// services are released.
        /// </summary>
        public event EventHandler OnClose;

        protected void Notify(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the check
            // and the call cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public string HelpId
        {
            get { return _helpId; }
            set { _helpId = value; Notify("HelpId"); }
        }

        public string LaunchInfo { get; set; }

        #region Commands of the bottom line (FormBottomLine.xaml)

        private RelayCommand _okCommand, _applyCommand, _extraCommand, _cancelCommand, _helpCommand;
        /// <summary>
        /// Each command is created on first read and then reused, and the command parameter is
        /// ignored.
        /// </summary>
        public RelayCommand OkCommand { get { return _okCommand ?? (_okCommand = new RelayCommand(p => OK())); } }
        public RelayCommand ApplyCommand { get { return _applyCommand ?? (_applyCommand = new RelayCommand(p => Apply())); } }
        public RelayCommand ExtraCommand { get { return _extraCommand ?? (_extraCommand = new RelayCommand(p => Extra())); } }
        public RelayCommand CancelCommand { get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(p => Cancel())); } }
        public RelayCommand HelpCommand { get { return _helpCommand ?? (_helpCommand = new RelayCommand(p => Help())); } }

        #endregion Commands of the bottom line (FormBottomLine.xaml)

        #region IFormViewModel

        /// <summary>
        /// Takes the services, then lets the subclass acquire its own and set up its parameters.
        /// </summary>
        public void Initialize(IServiceProvider serviceProvider, IHierarchicalParameterStg storage, object[] otherObjects)
        {
            ServiceProvider = serviceProvider;
            Storage = storage;
            ParameterServer = serviceProvider.GetService(typeof(IParameterServerDN)) as IParameterServerDN;
            LanguageManager = serviceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
            // ParameterSet must exist before the two hooks below, because subclasses add their
            // parameters to it in them.
            ParameterSet = new ParameterProxySet(ParameterServer);
            AcquireServices(serviceProvider, otherObjects);
            InitializeParameters();
        }

        /// <summary>
        /// Restores the saved position and size, then asks the subclass whether to show the form.
        /// </summary>
        public bool Activate(bool modeless)
        {
            // Without storage, position and size keep their NaN defaults.
            if (Storage != null)
                LoadState(Storage, false, null);
            // The subclass is asked only after the restore, so it sees, and may change, the loaded
            // position and size.
            return NotifyActivating(modeless);
        }

        public void LoadMenuConfig(XmlNode menuNode)
        {
            OnLoadMenuConfig(menuNode);
        }

        public void Help()
        {
            // Help is shown only when the provider offers IHelpMgr. The owner passed is the first
            // open window whose DataContext is this view model, or null when there is none.
            var helpManager = ServiceProvider != null ? ServiceProvider.GetService(typeof(IHelpMgr)) as IHelpMgr : null;
            if (helpManager != null)
                helpManager.ShowHelp(Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext == this), HelpId);
        }

        public void Apply()
        {
            // Apply raises OnApply whatever AcceptChanges returns, and the form stays open.
            AcceptChangesWithCursor();
            Raise(OnApply);
        }

        /// <summary>
        /// Accepts the changes and closes the form when they were taken.
        /// </summary>
        public void OK()
        {
            // OnOk is raised before the changes are accepted, so its handlers run while the edits
            // are still pending.
            Raise(OnOk);
            // When an override of AcceptChanges returns false, the form stays open.
            if (AcceptChangesWithCursor())
                Close();
        }

        /// <summary>
        /// The changes are accepted under AcceptCursor, when one is set.
        /// </summary>
        private bool AcceptChangesWithCursor()
        {
            // Without AcceptCursor the mouse cursor is left untouched.
            if (AcceptCursor == null)
                return AcceptChanges();
            Mouse.OverrideCursor = AcceptCursor;
            try
            {
                return AcceptChanges();
            }
            finally
            {
                // The override is cleared in finally, so an exception from AcceptChanges does not
                // leave the busy cursor in place.
                Mouse.OverrideCursor = null;
            }
        }

        public void Extra()
        {
            // Extra has no change handling of its own; all its behaviour comes from OnExtra
            // handlers.
            Raise(OnExtra);
        }

        /// <summary>
        /// Drops the pending edits and closes the form when AbortCancel allows it.
        /// </summary>
        public void Cancel()
        {
            Raise(OnCancel);
            // When AbortCancel returns false, the form stays open and its edits stay pending.
            if (AbortCancel())
            {
                // The edits are dropped only after AbortCancel agreed, so an override still sees
                // them.
                if (ParameterSet != null)
                    ParameterSet.RejectChanges();
                Close();
            }
        }

        /// <summary>
        /// Saves position and size, releases the services and tells the window to close.
        /// </summary>
        public void Close()
        {
            // State is saved first, while the position and size properties still hold the window's
            // values.
            if (Storage != null)
                SaveState(Storage, false, null);
            // The parameter set is unsubscribed and terminated before ReleaseServices, so a
            // subclass releases its services only after the parameters stop using them.
            if (ParameterSet != null)
            {
                ParameterSet.Unsubscribe();
                ParameterSet.Terminate();
            }
            ReleaseServices();
            Raise(OnClose);
        }

        private void Raise(EventHandler handler)
        {
            // With no subscribers the event field is null, and nothing is raised.
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion IFormViewModel

        #region Overridables

        /// <summary>
        /// Hook called from Initialize after the base services are set and before
        /// InitializeParameters.
        /// </summary>
        protected virtual void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
        }

        protected virtual void ReleaseServices()
        {
        }

        protected virtual void InitializeParameters()
        {
        }

        /// <summary>
        /// Activate returns this value to the host, so returning false reports that the form should
        /// not be shown.
        /// </summary>
        protected virtual bool NotifyActivating(bool modeless)
        {
            return true;
        }

        /// <summary>
        /// Sends the changed parameters to the server; true when they were taken.
        /// </summary>
        protected virtual bool AcceptChanges()
        {
            if (ParameterSet != null)
                ParameterSet.AcceptChanges();
            // Accepting disables Apply; the subclass must enable it again when a new edit is made.
            ApplyIsEnabled = false;
            return true;
        }

        /// <summary>
        /// True lets Cancel close the form.
        /// </summary>
        protected virtual bool AbortCancel()
        {
            // Returning false keeps the form open with its edits.
            return true;
        }

        public virtual void OnLoadMenuConfig(XmlNode menuNode)
        {
        }

        /// <summary>
        /// Reads where the page's view and view model come from: the UserControl node's path and
        /// namespace, and its ViewModel child's namespace (and path, the control's when missing).
        /// </summary>
        protected ControlAttributes LoadControlAttributes(XmlNode userControlNode)
        {
            var attributes = new ControlAttributes
            {
                ControlAssembly = XmlUtilities.GetXmlAttribute(userControlNode, "path"),
                ControlNamespace = XmlUtilities.GetXmlAttribute(userControlNode, "namespace")
            };
            // The "ViewModel" path selects the first child element of that name.
            XmlNode viewModelNode = userControlNode.SelectSingleNode("ViewModel");
            if (viewModelNode != null)
            {
                // Example: <UserControl path="A.dll" namespace="X.View"><ViewModel
                // namespace="X.VM"/></UserControl> gives ControlAssembly and ViewModelAssembly
                // "A.dll", because the ViewModel node has no path of its own.
                attributes.ViewModelAssembly = XmlUtilities.GetXmlAttribute(viewModelNode, "path", attributes.ControlAssembly);
                attributes.ViewModelNamespace = XmlUtilities.GetXmlAttribute(viewModelNode, "namespace");
            }
            return attributes;
        }

        #endregion Overridables

        #region IPersistState

        /// <summary>
        /// Restores position, and size unless the form is fixed-size; missing keys leave them as they are.
        /// </summary>
        public virtual void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            // Activate passes the form's storage here; a context that is not an IParamStg loads
            // nothing.
            var storage = pUnkStateContext as IParamStg;
            if (storage == null)
                return;
            // Each current value is the fallback, so a missing key leaves that value as it is (NaN
            // at first).
            FormLeft = storage.GetDoubleValue("Left", FormLeft);
            FormTop = storage.GetDoubleValue("Top", FormTop);
            // A fixed-size form keeps its designed size and ignores any stored size.
            if (ResizeMode != ResizeMode.NoResize)
            {
                FormWidth = storage.GetDoubleValue("Width", FormWidth);
                FormHeight = storage.GetDoubleValue("Height", FormHeight);
            }
        }

        public virtual void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            // This mirrors LoadState: the same keys are written, and size is skipped for NoResize
            // forms.
            var storage = pUnkStateContext as IParamStg;
            if (storage == null)
                return;
            storage.SetDoubleValue("Left", FormLeft);
            storage.SetDoubleValue("Top", FormTop);
            if (ResizeMode != ResizeMode.NoResize)
            {
                storage.SetDoubleValue("Width", FormWidth);
                storage.SetDoubleValue("Height", FormHeight);
            }
        }

        #endregion IPersistState

        #region Form and button properties

        /// <summary>
        /// Each setter notifies even when the value is unchanged.
        /// </summary>
        public ResizeMode ResizeMode { get { return _resizeMode; } set { _resizeMode = value; Notify("ResizeMode"); } }
        public SizeToContent SizeToContent { get { return _sizeToContent; } set { _sizeToContent = value; Notify("SizeToContent"); } }
        public FormPosition InitialPosition { get { return _initialPosition; } set { _initialPosition = value; Notify("InitialPosition"); } }
        public double FormLeft { get { return _formLeft; } set { _formLeft = value; Notify("FormLeft"); } }
        public double FormTop { get { return _formTop; } set { _formTop = value; Notify("FormTop"); } }
        public double FormWidth { get { return _formWidth; } set { _formWidth = value; Notify("FormWidth"); } }
        public double FormHeight { get { return _formHeight; } set { _formHeight = value; Notify("FormHeight"); } }

        public Visibility OkButtonVisibility { get { return _okButtonVisibility; } set { _okButtonVisibility = value; Notify("OkButtonVisibility"); } }
        public Visibility ExtraButtonVisibility { get { return _extraButtonVisibility; } set { _extraButtonVisibility = value; Notify("ExtraButtonVisibility"); } }
        public Visibility ApplyButtonVisibility { get { return _applyButtonVisibility; } set { _applyButtonVisibility = value; Notify("ApplyButtonVisibility"); } }
        public Visibility CancelButtonVisibility { get { return _cancelButtonVisibility; } set { _cancelButtonVisibility = value; Notify("CancelButtonVisibility"); } }
        public Visibility HelpButtonVisibility { get { return _helpButtonVisibility; } set { _helpButtonVisibility = value; Notify("HelpButtonVisibility"); } }

        /// <summary>
        /// The mouse cursor while OK or Apply accepts the changes (none: unchanged).
        /// </summary>
        public Cursor AcceptCursor { get; set; }

        /// <summary>
        /// The cursor over the OK button.
        /// </summary>
        public Cursor OkButtonCursor { get { return _okButtonCursor; } set { _okButtonCursor = value; Notify("OkButtonCursor"); } }

        public bool OkIsDefault { get { return _okIsDefault; } set { _okIsDefault = value; Notify("OkIsDefault"); } }
        public bool ExtraIsDefault { get { return _extraIsDefault; } set { _extraIsDefault = value; Notify("ExtraIsDefault"); } }
        public bool ApplyIsDefault { get { return _applyIsDefault; } set { _applyIsDefault = value; Notify("ApplyIsDefault"); } }
        public bool CancelIsDefault { get { return _cancelIsDefault; } set { _cancelIsDefault = value; Notify("CancelIsDefault"); } }

        /// <summary>
        /// Bound to the Apply button; AcceptChanges sets it back to false.
        /// </summary>
        public bool ApplyIsEnabled { get { return _applyIsEnabled; } set { _applyIsEnabled = value; Notify("ApplyIsEnabled"); } }
        public bool OkIsEnabled { get { return _okIsEnabled; } set { _okIsEnabled = value; Notify("OkIsEnabled"); } }
        public bool CancelIsEnabled { get { return _cancelIsEnabled; } set { _cancelIsEnabled = value; Notify("CancelIsEnabled"); } }

        public string OkButtonName { get { return _okButtonName; } set { _okButtonName = value; Notify("OkButtonName"); } }
        public string ExtraButtonName { get { return _extraButtonName; } set { _extraButtonName = value; Notify("ExtraButtonName"); } }
        public string ApplyButtonName { get { return _applyButtonName; } set { _applyButtonName = value; Notify("ApplyButtonName"); } }
        public string CancelButtonName { get { return _cancelButtonName; } set { _cancelButtonName = value; Notify("CancelButtonName"); } }

        #endregion Form and button properties
    }
}
