/*
 * Turns a menu button's XML node into an action: either a parameter whose command runs on launch,
 * or a dialog created by class name from an assembly under the application bin folder. A
 * constructor stores one service source, a locator or a provider, and then reads the node once in
 * Initialize. It also registers with the language manager, so Name follows the translated button
 * text. LaunchDialog either runs the parameter command or creates the dialog and starts it through
 * whichever of three form interfaces it implements, passing the service provider and the state
 * storage. The _dialog field outlives a launch only for run="single" dialogs, so a later launch
 * can bring that instance forward instead of creating another.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;
using System.Xml;

using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

using Lornevia.MenuManagement.MenuValue;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class DialogHelper : ILanguageUser
    {
        /// <summary>
        /// Each non-default constructor sets just one of these two. GetService and LaunchDialog
        /// check the locator first.
        /// </summary>
        private readonly IServiceLocator _locator;
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Class name handed to Instantiator together with _fileName.
        /// </summary>
        private string _dialogType;

        private XmlNode _dialogNode;
        private string _fileName;

        private IDisplayButtonParameter _parameter;
        private IMenuDisplayValue _menuDisplayValue;

        private ILanguageManager _languageManager;
        private string _languageNamespace;

        private string _name = "";
        private string _untranslatedText;
        private readonly ILanguageUser _parent;

        private string _userControlName = string.Empty;

        /// <summary>
        /// Set only when the Dialog node has run exactly "single"; comparison is case-sensitive, so
        /// "Single" does not count.
        /// </summary>
        private bool _runSingle;

        /// <summary>
        /// Last created dialog instance; the start methods clear it unless the dialog is
        /// single-run.
        /// </summary>
        private object _dialog;

        private string _launchInfo = "";
        /// <summary>
        /// Stays true unless the Dialog node has a Parameter child, in which case launching runs a
        /// command instead of opening a form.
        /// </summary>
        private bool _isDialog = true;

        private bool _modeless;

        /// <summary>
        /// Assigned by ParameterValueChangeEvent for every change type except DataChanged.
        /// </summary>
        private ParameterBase _parameterBase;

        /// <summary>
        /// ctor
        /// </summary>
        public DialogHelper()
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="buttonNode">node</param>
        /// <param name="locator">Used for finding legacy Parameter services and plugins</param>
        public DialogHelper(ILanguageUser parent, XmlNode buttonNode, IServiceLocator locator)
        {
            _parent = parent;
            // Must be assigned before Initialize, which uses it to resolve services and to choose
            // between the two parameter paths.
            _locator = locator;

            Initialize(parent, buttonNode);
        }

        public DialogHelper(ILanguageUser parent, XmlNode buttonNode, IServiceProvider serviceProvider)
        {
            _parent = parent;
            // Must be assigned before Initialize for the same reason as the locator in the other
            // constructor.
            _serviceProvider = serviceProvider;

            Initialize(parent, buttonNode);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="buttonNode"></param>
        private void Initialize(ILanguageUser parent, XmlNode buttonNode)
        {
            _untranslatedText = buttonNode.GetXmlAttribute("name");
            _languageNamespace = buttonNode.GetXmlAttribute("namespace");
            // Registration is skipped when no language manager is found, for example with the
            // parameterless constructor.
            _languageManager = GetService(typeof(ILanguageManager)) as ILanguageManager;
            if (_languageManager != null)
                _languageManager.Advice(this);

            // Without a Dialog child only the name data is read.
            _dialogNode = buttonNode.SelectSingleNode("Dialog");
            if (_dialogNode != null)
            {
                //IF we set $run to "single" a new form will only open if there is
                //not already an other form open. ie. the form is singleton. 
                if (_dialogNode.Attributes != null)
                {
                    XmlNode runNode = _dialogNode.Attributes.GetNamedItem("run");
                    if (runNode != null)
                    {
                        if (runNode.InnerText == "single")
                            _runSingle = true;
                    }
                }

                XmlNode pNode = _dialogNode.SelectSingleNode("Parameter");
                if (pNode != null)
                {
                    _isDialog = false;

                    // A locator selects the legacy parameter path; otherwise a menu display value
                    // is built from the service provider.
                    if (_locator != null)
                    {
                        _parameter = ParameterHelperMethods.MakeParameter(parent as IParameterUser,
                                                                          pNode,
                                                                          _locator);
                        _parameter.Parameter.ValueChangeEvent += ParameterValueChangeEvent;
                    }
                    else
                    {
                        _menuDisplayValue = MenuAdministrator.CreateMenuDisplayValue(pNode, _serviceProvider);
                        // Load receives the whole button node, not just the Parameter node.
                        _menuDisplayValue.Load(buttonNode, null);
                        _menuDisplayValue.OnMenuDisplayValueChanged += OnMenuDisplayValueChanged;
                    }
                }
                else
                {
                    _isDialog = true;

                    _dialogType = _dialogNode.GetXmlAttribute("type");
                    XmlNode ucNode = _dialogNode.SelectSingleNode("UserControl");
                    if (ucNode != null)
                        _userControlName = ucNode.GetXmlAttribute("controlName", string.Empty);
                    
                    string dialogPath = _dialogNode.GetXmlAttribute("path");
                    string modeless = _dialogNode.GetXmlAttribute("modeless");
                    // Only the exact text "true" makes the dialog modeless.
                    if (modeless == "true")
                        _modeless = true;
                    // A non-empty value replaces the empty default.
                    if (_dialogNode.GetXmlAttribute("launchInfo") != string.Empty)
                        _launchInfo = _dialogNode.GetXmlAttribute("launchInfo");

                    // For example, with bin path C:\App\bin and path "..\Dialogs\X.dll",
                    // GetFullPath resolves the ".." to C:\App\Dialogs\X.dll.
                    _fileName = Path.GetFullPath(ApplicationProperties.ApplicationBinPath + "\\" + dialogPath);
                }
            }
        }

        /// <summary>
        /// Returns null when neither a locator nor a provider was given.
        /// </summary>
        private object GetService(Type type)
        {
            if (_locator != null)
                return _locator.LocateService(type);
            else
            {
                if (_serviceProvider != null)
                    return _serviceProvider.GetService(type);
            }

            return null;
        }

        /// <summary>
        /// Gets if we have a locator or provider 
        /// </summary>
        /// <returns></returns>
        private bool HasServiceProvider()
        {
            return _locator != null || _serviceProvider != null;
        }

        private void ParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Data changes are ignored; only other change types update _parameterBase.
            if (args.changeType == ChangeType.DataChanged) return;

            _parameterBase = args.parameterObject as ParameterBase;
        }

        private void OnMenuDisplayValueChanged(IMenuDisplayValueEvent menuDisplaylValue, UpdateSource updateSource)
        {
        }

        public bool IsDialog
        {
            get { return _isDialog; }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Opens the dialog that the Button's Dialog node names (class "type" from the assembly at
        /// "path"), initialized with the service provider and the state storage. A single-run dialog
        /// that is still open is brought back instead. A Dialog node that holds a Parameter runs that
        /// parameter's command.
        /// </summary>
        public void LaunchDialog(IParamStg stateStorage)
        {
            if (!_isDialog)
            {
                if (_parameter != null)
                    _parameter.DoCommand();
                else if (_menuDisplayValue != null)
                    _menuDisplayValue.DoCommand();
                return;
            }

            bool moduleRunning = false;
            // For a single-run dialog already created, try to bring it back. moduleRunning becomes
            // true only if a live instance was restored.
            if (_runSingle && _dialog != null)
            {
                var window = _dialog as Window;
                // A Window with a zero handle counts as gone. The Forms overload then receives
                // null because a Window is not a Forms Control, so a new instance is created. An
                // IForm that is neither a Window nor a Control is likewise recreated on every
                // launch.
                if (window != null && !WindowHelper.IsDisposed(window))
                    RestartForm(window, ref moduleRunning);
                else
                    RestartForm(_dialog as System.Windows.Forms.Control, ref moduleRunning);
                if (moduleRunning)
                    return;
            }

            // Reached on every launch not returned above; replaces any earlier reference.
            _dialog = Instantiator.CreateInstance<object>(_fileName, _dialogType);
            // With a locator, the service provider is itself looked up as a service.
            var serviceProvider = _locator != null ? _locator.LocateService(typeof(IServiceProvider)) : _serviceProvider;
            // The IForm and IForm2 overloads read this array by index: [0] is the provider, [1] is
            // the storage. Storage that is not an IHierarchicalParameterStg arrives as null.
            var initObject = new[] { serviceProvider, stateStorage as IHierarchicalParameterStg };

            // Checked in order IForm2, IForm, IFormControl, so an object implementing several
            // interfaces is started through the first match.
            var form2 = _dialog as IForm2;
            if (form2 != null)
            {
                var formWindow = _dialog as Window;
                // Clearing _dialog on close makes the next single-run launch create a fresh
                // window.
                if (formWindow != null)
                    formWindow.Closed += Form2Closed;
                StartForm(form2, initObject);
            }
            else if (!StartForm(_dialog as IForm, initObject))
            {
                // If nothing matched, this overload receives null and does nothing, because
                // initObject is never null here.
                StartForm(_dialog as IFormControl, initObject);
            }
        }

        /// <summary>
        /// Called when a form is closed, releases the reference to the element
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form2Closed(object sender, EventArgs e)
        {
            _dialog = null;
        }

        /// <summary>
        /// Call this to logic determining wheter to reuse, recreate or do nothing.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="moduleRunning"></param>
        /// <returns></returns>
        private bool RestartForm(Window window, ref bool moduleRunning)
        {
            if (window != null)
            {
                window.Topmost = true; // will only be a temporary action, and work for this particular window 

                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;

                // Tells LaunchDialog to stop before creating another instance.
                moduleRunning = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Call this to logic determining wheter to reuse, recreate or do nothing.
        /// For old forms wich are controls
        /// </summary>
        /// <param name="form"></param>
        /// <param name="moduleRunning"></param>
        private void RestartForm(System.Windows.Forms.Control form, ref bool moduleRunning)
        {
            if (form != null)
            {
                if (!form.IsDisposed)
                {
                    form.BringToFront();
                    moduleRunning = true;
                }
                else
                {
                    // Clearing the reference of a disposed control lets LaunchDialog create a new
                    // one.
                    _dialog = null;
                }
            }
        }

        /// <summary>
        /// Setup and activate a IFormControl derived form 
        /// </summary>
        /// <param name="iFormControl"></param>
        /// <param name="initObject">This object is sendt on to the IForm init</param>
        private void StartForm(IFormControl iFormControl, IEnumerable initObject)
        {
            if (iFormControl != null)
            {
                iFormControl.Initialize(initObject);
                iFormControl.Activate(0);

                // IFormControl instances are never kept, so run="single" has no effect for them.
                _dialog = null;
            }
            else
            {
                // Only reached when the dialog is not an IFormControl; throws only for a null
                // initObject.
                if (initObject == null) throw new ArgumentNullException("initObject");
            }
        }

        private bool StartForm(IForm iForm, object[] initObject)
        {
            if (iForm != null)
            {
                // The third Initialize argument is always null here.
                iForm.Initialize((IServiceProvider)initObject[0], (IHierarchicalParameterStg)initObject[1], null);
                iForm.Activate(0);

                // The reference is kept only for single-run dialogs, so that RestartForm can find
                // them later.
                if (!_runSingle)
                    _dialog = null;
                return true;
            }
            return false;
        }

        private bool StartForm(IForm2 iForm, object[] initObject)
        {
            if (iForm != null)
            {
                // Launch info and menu config are set before Initialize. Show comes last, owned by
                // the application's main window and honouring the modeless flag.
                iForm.LaunchInfo = _launchInfo;
                iForm.LoadMenuConfig(_dialogNode);
                iForm.Initialize((IServiceProvider)initObject[0], (IHierarchicalParameterStg)initObject[1], null);
                iForm.Show(Application.Current.MainWindow, _modeless);
                
                if (!_runSingle)
                    _dialog = null;

                return true;
            }
            return false;
        }

        public void OnLanguageChanged(object sender, EventArgs e)
        {
            // Recomputes Name from the namespace and the untranslated text, then forwards the
            // event so the parent can refresh.
            _name = _languageManager.GetString(_languageNamespace, _untranslatedText);

            if (_parent != null)
            {
                _parent.OnLanguageChanged(sender, e);
            }
        }
    }

    public class WindowHelper
    {
        public static bool IsDisposed(Window window)
        {
            // A window whose handle was never created also reads as disposed, since its handle is
            // still zero.
            return new WindowInteropHelper(window).Handle == IntPtr.Zero;
        }
    }
}
