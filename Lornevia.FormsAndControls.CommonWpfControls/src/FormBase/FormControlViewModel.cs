using System;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.FormsAndControls.CommonWpfControls.FormBase
{
    /// <summary>
    /// Base of the view models of the pages hosted in a form (LorneviaForm, OptionsForm): services,
    /// parameters and pending changes of one page. Subclasses hook in through the On* methods.
    /// </summary>
    public class FormControlViewModel : IFormControlViewModel, INotifyPropertyChanged
    {
        private readonly IFormService _formService;
        private bool _hasChanges;
        private string _group;

        public FormControlViewModel(IFormService formService)
        {
            _formService = formService;
        }

        #region Properties

        public string Name { get; set; }
        public string HelpId { get; set; }
        public bool UseKeyboard { get; set; }
        public IOptionsDialogManager OptionsDialogManager { get; set; }

        /// <summary>
        /// Setting it tells the hosting form through OnChanges, which enables its Apply button.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                _hasChanges = value;
                if (OnChanges != null)
                    OnChanges(value);
                OnPropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// The options group the page is shown in; the form service's group unless set.
        /// </summary>
        public string Group
        {
            get { return _group ?? (_formService != null ? _formService.Group : null); }
            set { _group = value; }
        }

        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// The window of the hosting form; null without a form service.
        /// </summary>
        public Window ParentWindow
        {
            get { return _formService != null ? _formService.ParentWindow : null; }
        }

        public ILanguageManager LanguageManager { get; private set; }

        /// <summary>
        /// The page's parameters on the parameter server, made when services are acquired.
        /// </summary>
        public ParameterProxySet ParameterSet { get; private set; }

        /// <summary>
        /// The page's own storage, when its host gives one (015's ping dialog and 049's output
        /// pages read it); null otherwise.
        /// </summary>
        public IHierarchicalParameterStg ParamStorage { get; set; }

        #endregion Properties

        public event ChangesEventHandler OnChanges;
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Binds the proxy to its parameter path and adds it to ParameterSet.
        /// </summary>
        protected void AddParameter(IParameterProxy parameter, string path)
        {
            ParameterSet.Add(parameter.Initialize(path));
        }

        /// <summary>
        /// The service of type T from ServiceProvider; null when there is none.
        /// </summary>
        protected T LocateService<T>() where T : class
        {
            return ServiceLocator.LocateService<T>(ServiceProvider);
        }

        /// <summary>
        /// The UserControl node a form or an options group loads a page from.
        /// </summary>
        public static XmlNode MakeUserControlXmlNode(string controlName, string assembly, string viewType, string viewModelType)
        {
            var document = new XmlDocument();
            XmlElement control = document.CreateElement("UserControl");
            control.SetAttribute("controlName", controlName);
            control.SetAttribute("path", assembly);
            control.SetAttribute("namespace", viewType);
            XmlElement viewModel = document.CreateElement("ViewModel");
            viewModel.SetAttribute("namespace", viewModelType);
            control.AppendChild(viewModel);
            document.AppendChild(control);
            return control;
        }

        protected IForm2 LaunchForm(string formModuleName, string formNamespace, bool modeless, object[] objects)
        {
            return _formService.LaunchForm(formModuleName, formNamespace, modeless, objects);
        }

        protected bool LaunchForm(XmlNode userControlXmlNode, IHierarchicalParameterStg parameterStorage, bool modeless, object[] objects)
        {
            return _formService.LaunchForm(userControlXmlNode, parameterStorage, modeless, objects);
        }

        #region IFormControlViewModel

        public void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            ServiceProvider = serviceProvider;
            LanguageManager = serviceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
            ParameterSet = new ParameterProxySet(serviceProvider.GetService(typeof(IParameterServerDN)));
            OnAcquireServices(parameters);
        }

        public void ReleaseServices()
        {
            OnReleaseServices();
            ServiceProvider = null;
            LanguageManager = null;
        }

        public bool AcceptChanges()
        {
            return OnAcceptChanges();
        }

        public bool AbortCancel()
        {
            return OnAbortCancel();
        }

        public void LoadMenuConfig(XmlNode menuNode)
        {
            OnLoadMenuConfig(menuNode);
        }

        public virtual void OnActivationChanged(bool isActivated)
        {
        }

        public virtual void OnEnter()
        {
        }

        #endregion IFormControlViewModel

        #region Overridables

        public virtual void OnLoadMenuConfig(XmlNode menuNode)
        {
        }

        /// <summary>
        /// Subclasses add their parameters first; the base then subscribes them.
        /// </summary>
        public virtual void OnAcquireServices(object[] parameters)
        {
            ParameterSet.Subscribe(FormViewModel.ServerApplicationPrefix);
        }

        public virtual void OnReleaseServices()
        {
            if (ParameterSet != null)
            {
                ParameterSet.Unsubscribe();
                ParameterSet.Terminate();
            }
        }

        /// <summary>
        /// The changes are taken over: the page's changed parameters are sent to the server and
        /// HasChanges goes back to false.
        /// </summary>
        public virtual bool OnAcceptChanges()
        {
            if (ParameterSet != null)
                ParameterSet.AcceptChanges();
            HasChanges = false;
            return true;
        }

        /// <summary>
        /// Pending parameter edits are dropped; true lets the form close.
        /// </summary>
        public virtual bool OnAbortCancel()
        {
            if (ParameterSet != null)
                ParameterSet.RejectChanges();
            HasChanges = false;
            return true;
        }

        #endregion Overridables
    }
}
