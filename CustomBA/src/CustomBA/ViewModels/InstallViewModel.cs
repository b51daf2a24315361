using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using CustomBA.Models;

namespace CustomBA.ViewModels
{
    /// <summary>
    /// View model of the install window: follows the engine's detect, plan and apply events and starts
    /// an install, repair or uninstall, showing the progress title of the running action.
    /// </summary>
    public class InstallViewModel : INotifyPropertyChanged
    {
        private readonly BootstrapperApplicationModel _model;
        private InstallState _state;
        private string _title;
        private bool _cancelRequested;

        public event PropertyChangedEventHandler PropertyChanged;

        public InstallViewModel(BootstrapperApplicationModel model)
        {
            _model = model;

            InstallCommand = new DelegateCommand(() => Plan(LaunchAction.Install),
                                                 () => State == InstallState.NotPresent);
            RepairCommand = new DelegateCommand(() => Plan(LaunchAction.Repair),
                                                () => State == InstallState.Present);
            UninstallCommand = new DelegateCommand(() => Plan(LaunchAction.Uninstall),
                                                   () => State == InstallState.Present);
            CancelCommand = new DelegateCommand(Cancel);
            State = InstallState.Initializing;

            var ba = model.BootstrapperApplication;
            ba.DetectBegin += OnDetectBegin;
            ba.DetectComplete += OnDetectComplete;
            ba.PlanComplete += OnPlanComplete;
            ba.ApplyBegin += OnApplyBegin;
            ba.Progress += OnProgress;
            ba.ExecuteFilesInUse += OnExecuteFilesInUse;
            ba.ApplyComplete += OnApplyComplete;
        }

        public DelegateCommand InstallCommand { get; private set; }

        public DelegateCommand RepairCommand { get; private set; }

        public DelegateCommand UninstallCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public InstallState State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
                // Engine events arrive on the engine's thread; the buttons may only be told on the UI thread.
                CustomBootstrapperApplication.Dispatcher.Invoke(() =>
                    {
                        InstallCommand.RaiseCanExecuteChanged();
                        RepairCommand.RaiseCanExecuteChanged();
                        UninstallCommand.RaiseCanExecuteChanged();
                    });
            }
        }

        /// <summary>
        /// The window title of the running action, one of <see cref="ProgressTitle"/>.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private void Plan(LaunchAction action)
        {
            switch (action)
            {
                case LaunchAction.Install:
                    Title = ProgressTitle.Install;
                    break;
                case LaunchAction.Repair:
                    Title = ProgressTitle.Repair;
                    break;
                case LaunchAction.Uninstall:
                    Title = ProgressTitle.Uninstall;
                    break;
                case LaunchAction.Layout:
                    Title = ProgressTitle.Layout;
                    break;
            }
            _model.BootstrapperApplication.Engine.Plan(action);
        }

        /// <summary>
        /// Closing the view ends the run at once, unless the engine is applying: then the engine is told
        /// to stop at its next progress report and the run ends when it completes.
        /// </summary>
        private void Cancel()
        {
            if (State == InstallState.Applying)
            {
                _cancelRequested = true;
                State = InstallState.Cancelled;
            }
            else
            {
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
            }
        }

        private void OnDetectBegin(object sender, DetectBeginEventArgs e)
        {
            State = e.Installed ? InstallState.Present : InstallState.NotPresent;
        }

        /// <summary>
        /// Without the full UI nobody picks an action, so the one given on the command line runs.
        /// </summary>
        private void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            if (_model.BootstrapperApplication.Command.Display != Display.Full)
            {
                Plan(_model.BootstrapperApplication.Command.Action);
            }
        }

        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (e.Status >= 0)
            {
                _model.ApplyAction();
            }
            else
            {
                _model.FinalResult = e.Status;
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
            }
        }

        private void OnApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            State = InstallState.Applying;
        }

        private void OnProgress(object sender, ProgressEventArgs e)
        {
            if (_cancelRequested)
            {
                e.Result = Result.Cancel;
            }
        }

        /// <summary>
        /// Shows the running processes that hold the files (full UI only); the engine retries once they
        /// are stopped and cancels otherwise.
        /// </summary>
        private void OnExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            if (_model.BootstrapperApplication.Command.Display != Display.Full)
            {
                return;
            }

            var processes = new RunningProcessesViewModel(e.Files.ToList());
            CustomBootstrapperApplication.Dispatcher.Invoke(() =>
                new RunningProcesses(processes, CustomBootstrapperApplication.View).ShowDialog());
            e.Result = processes.ProcessesState == RunningProcessesState.Stopped ? Result.Retry : Result.Cancel;
        }

        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            _model.FinalResult = e.Status;
            CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
        }

        [Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
