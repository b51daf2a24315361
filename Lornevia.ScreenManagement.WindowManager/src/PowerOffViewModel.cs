using System.Windows;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.ScreenManagement.WindowManager
{
    /// <summary>
    /// PowerOff View Model. 
    /// </summary>
    public class PowerOffViewModel : FormControlViewModel
    {
        #region Fields

        private Dispatcher _dispatcher;
        private IFormService _formService;
        private IFormViewModel _frameViewModel;
        private RelayCommand _shutdownCommand;
        private RelayCommand _closeCommand;
        private IOnOff _onOffManager;
        private Visibility _powerOffVisibility;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// PowerOffViewModel constructor.
        /// </summary>
        public PowerOffViewModel(IFormService formService)
            : base(formService)
        {
            _formService = formService;
            if (formService != null)
            {
                if (formService.ParentWindow != null)
                    _dispatcher = formService.ParentWindow.Dispatcher;

                _frameViewModel = formService.FrameViewModel;
                if (_frameViewModel != null)
                {
                   // The dialog's own Shutdown and Close commands replace the frame's Apply and OK
                   // buttons.
                   _frameViewModel.ApplyButtonVisibility = Visibility.Hidden;
                   _frameViewModel.OkButtonVisibility = Visibility.Hidden;
                }
            }
        }

        #endregion Constructors

        #region Commands

        public RelayCommand ShutdownCommand
        {
            get
            {
                // Commands are created lazily once, so bindings always get the same instance.
                return _shutdownCommand ??
                    (_shutdownCommand = new RelayCommand(param =>
                                           { Shutdown(); }));
            }
        }

        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                       (_closeCommand = new RelayCommand(param =>
                                                              { Close(); }));
            }
        }

        public Visibility PowerOffVisibility
        {
            get { return _powerOffVisibility; }
            set
            {
                _powerOffVisibility = value;
                OnPropertyChanged("PowerOffVisibility");
            }
        }

        #endregion //Commands

        #region Public Methods

        /// <summary>
        /// Asks the on/off service for a full shutdown.
        /// </summary>
        void Shutdown()
        {
            StopSystem(true);
        }

        /// <summary>
        /// Asks the on/off service to stop without shutting down.
        /// </summary>
        void Close()
        {
            StopSystem(false);
        }

        private void StopSystem(bool shutdown)
        {
            // The dialog window closes before the system stop starts; if no IOnOff service was
            // found, only the window closes.
            if (_formService.ParentWindow!=null)
                _formService.ParentWindow.Close();
            if (_onOffManager!=null)
                _onOffManager.StopSystem(shutdown);
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // The on/off service is located here, so before services are acquired both commands
            // only close the window.
            _onOffManager = LocateService<IOnOff>();
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            base.OnReleaseServices();
        }

        /// <summary>
        /// Attempt to abort/cancel the form's execution.
        /// </summary>
        /// <remarks>
        /// The form may opt to ignore the cancel request; aborting the Stackform dialog.
        /// Different forms may display a user a prompt verifying that the user does
        /// or does not want to cancel.
        /// The form may always immediately cancel if no unsaved data item is in the form.
        /// </remarks>
        /// <returns>
        /// true	Form stops execution.
        /// false	Form cancels request; continues execution.
        /// </returns>
        /// <seealso cref="ReturnCode"/>
        public override bool OnAbortCancel()
        {
            // Resets the main window cursor to the arrow when the dialog is cancelled, in case a
            // busy cursor was left.
            System.Windows.Application.Current.MainWindow.Cursor = OurCursors.Arrow;
            return base.OnAbortCancel();
        }

        /// <summary>
        /// Requests that the form validate all of its unsaved controls.
        /// Returns true to indicated that the Stackform's OK button was pressed.
        /// Returns false when validations failed and the OK was aborted.
        /// </summary>
        /// <remarks>
        /// The form may opt to cancel the request.
        /// Different forms may display a user a prompt verifying that the user does
        /// or does not want to cancel.
        /// The form may always immediately cancel if no unsaved data item is in the form.
        /// </remarks>
        /// <returns>
        /// true	OK button was pressed.
        /// false	Form cancels request; continues execution.
        /// </returns>
        /// <seealso cref="ReturnCode"/>
        public override bool OnAcceptChanges()
        {
            return base.OnAcceptChanges();
        }
        #endregion
    }
}
