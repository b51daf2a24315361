/*
 * Presents the server application's name, description and numeric ID as bindable properties backed
 * by parameter proxies. It also adds the As Client options page to this form's group when the
 * RemotingAsClient option turns on. OnAcquireServices registers the view model with the options
 * manager and binds the proxies to their parameter paths, and OnReleaseServices undoes the
 * registration. A proxy change of type Apply only sets HasChanges, while any other change type
 * raises PropertyChanged so that bound controls re-read through the getters. VerifyOptionState
 * compares the option with the last value it saw, so the page is added only on an off-to-on
 * transition.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.RemotingServices.RemoteClientMMI.Properties;
using IFormService = Lornevia.CommonAndInterfaces.ManagedInterfaces.IFormService;

namespace Lornevia.RemotingServices.RemoteClientMMI.RemoteForms
{
    public class ApplicationInformationFormControlViewModel : FormControlViewModel, IOptionProvider
    {
        /// <summary>
        /// Options-dialog group this form belongs to, taken from the form service; it stays null
        /// when the constructor gets a null service, and it is passed to both group calls in
        /// VerifyOptionState.
        /// </summary>
        private readonly string _group;
        /// <summary>
        /// Set only between OnAcquireServices and OnReleaseServices, and null outside that window
        /// or when the service provider has no IOptionsManager.
        /// </summary>
        private IOptionsManager _optionManager;
        private readonly StringParameterProxy _serverApplicationName = new StringParameterProxy();
        private readonly StringParameterProxy _serverApplicationDescription = new StringParameterProxy();
        private readonly IntParameterProxy _serverApplicationID = new IntParameterProxy();
        /// <summary>
        /// Last option state seen by VerifyOptionState; it starts false, so the first true reading
        /// counts as a change.
        /// </summary>
        private bool _remotingAsClientOption;

        public ApplicationInformationFormControlViewModel(IFormService formService) : base(formService)
        {
            HelpId = "remote_control.html";
            Name = "ApplicationInformationFormControlViewModel";
            if (formService != null)
                _group = formService.Group;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // The as-cast gives null instead of throwing when no options manager is available, and
            // each use of the field below checks for null.
            _optionManager = ServiceProvider.GetService(typeof (IOptionsManager)) as IOptionsManager;
            if (_optionManager != null)
                _optionManager.RegisterOptionProvider(this);

            InitializeParameters();
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            if (_optionManager != null)
            {
                // Unregistering and then clearing the field means a later VerifyOptionState keeps
                // the stored option state and returns early without touching the dialog.
                _optionManager.UnRegisterOptionProvider(this);
                _optionManager = null;
            }
      
            base.OnReleaseServices();
        }

        protected void InitializeParameters()
        {
            // All three paths sit under the BrowseInfoProvider branch of the remote command
            // dispatcher, and the handlers are attached only after all three paths are added.
            AddParameter(_serverApplicationID, EKText.RemoteCommandDispatcherString + "/BrowseInfoProvider/ApplicationID");
            AddParameter(_serverApplicationName, EKText.RemoteCommandDispatcherString + "/BrowseInfoProvider/ApplicationName");
            AddParameter(_serverApplicationDescription, EKText.RemoteCommandDispatcherString + "/BrowseInfoProvider/ApplicationDescription");
            _serverApplicationName.ValueChangeEvent += serverApplicationName_ValueChangeEvent;
            _serverApplicationDescription.ValueChangeEvent += serverApplicationDescription_ValueChangeEvent;
            _serverApplicationID.ValueChangeEvent += serverApplicationID_ValueChangeEvent;
        }

        void serverApplicationName_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // An Apply change marks the form modified and returns with no notification; any other
            // change type falls through and raises PropertyChanged so that a binding re-reads
            // ApplicationName from the proxy.
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                return;
            }
            
            OnPropertyChanged("ApplicationName");
        }

        void serverApplicationDescription_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                return;
            }

            OnPropertyChanged("ApplicationDescription");
        }

        void serverApplicationID_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Apply)
            {
                HasChanges = true;
                return;
            }

            OnPropertyChanged("ApplicationID");
        }

        /// <summary>
        /// Reads and writes go straight to the proxy, and the setter raises no notification itself;
        /// PropertyChanged for this property comes only from the name handler above.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return _serverApplicationName.GetValue();
            }
            set
            {
                _serverApplicationName.SetValue(value);
            }
        }

        public string ApplicationDescription
        {
            get
            {
                return _serverApplicationDescription.GetValue();
            }
            set
            {
                _serverApplicationDescription.SetValue(value);
            }
        }

        public int ApplicationID
        {
            get
            {
                return _serverApplicationID.GetValue();
            }
            set
            {
                _serverApplicationID.SetValue(value);
            }
        }

        /// <summary>
        /// Worked cases: if the previous state was false and the manager now reports true, the page
        /// is added; if the state was true and is still true, the method returns early. Any false
        /// reading returns, and a page that was already added is not removed. With no manager, the
        /// stored state is unchanged, so old and new match and the method returns.
        /// </summary>
        public void VerifyOptionState()
        {
            bool oldRemotingAsClientOption = _remotingAsClientOption;
            if (_optionManager != null)
                _remotingAsClientOption = _optionManager.RequestOptionState("RemotingAsClient");
            if (!_remotingAsClientOption || oldRemotingAsClientOption == _remotingAsClientOption)
                return;

            // The XML node names the As Client control and its view model by assembly and type
            // name. HasGroupItem stops a second copy from being inserted when the group already
            // holds an item with that caption.
            XmlNode item = MakeUserControlXmlNode(Resources.AsClient, "RemoteClientMMI.dll", "Lornevia.RemotingServices.RemoteClientMMI.RemoteForms.AsClientFormControl", "Lornevia.RemotingServices.RemoteClientMMI.RemoteForms.AsClientFormControlViewModel");
            if (!OptionsDialogManager.HasGroupItem(_group, Resources.AsClient))
                OptionsDialogManager.AddItemToGroup(_group, item, AddPosition.After);
        }
    }
}
