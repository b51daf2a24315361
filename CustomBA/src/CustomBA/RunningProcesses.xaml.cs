/*
 * Lets the user handle listed programs that are still running. The view model checks which of the
 * given process names have live processes. The window binds to the view model and supplies Close
 * as the action the commands use to shut the dialog. Try Again re-checks and closes once none
 * remain, Force Stop kills them and closes, and Cancel just closes, leaving ProcessesState at
 * Running for the caller to read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace CustomBA
{
    /// <summary>
    /// Interaction logic for RunningProcesses.xaml
    /// </summary>
    public partial class RunningProcesses : Window
    {
        #region Constructors

        public RunningProcesses(RunningProcessesViewModel viewModel, Window owner)
        {
            InitializeComponent();
            DataContext = viewModel;
            Owner = owner;

            // A CloseAction set before the window is built is kept; otherwise the commands close
            // this window.
            if (viewModel.CloseAction == null)
                viewModel.CloseAction = Close;
        }

        #endregion Constructors
    }

    public class RunningProcessesViewModel : INotifyPropertyChanged
    {
        #region Private Fields

        private readonly List<string> _processNames;
        private ObservableCollection<string> _runningProcesses = new ObservableCollection<string>();

        #endregion Private Fields

        public event PropertyChangedEventHandler PropertyChanged;


        #region Public Constructors

        public RunningProcessesViewModel(List<string> processNames)
        {
            // Starts as Running and becomes Stopped only when Try Again finds nothing left or
            // Force Stop finishes its loop, so a cancelled dialog still reports Running.
            ProcessesState = RunningProcessesState.Running;
            _processNames = processNames;

            // CloseAction is called without a null check, so it must be set before any command
            // runs; the window constructor does this.
            CancelCommand = new DelegateCommand(() => CloseAction());

            ForceStopCommand = new DelegateCommand(() =>
                {
                    // For each name still listed, only the first matching process is killed, with
                    // up to 3000 ms waited for it to exit; other instances with the same name keep
                    // running.
                    foreach (var process in _runningProcesses)
                    {
                        try
                        {
                            var foundProcesses = Process.GetProcessesByName(process);
                            if (foundProcesses.Length > 0)
                            {
                                foundProcesses[0].StartInfo.Verb = "runas";
                                foundProcesses[0].Kill();
                                foundProcesses[0].WaitForExit(3000);
                            }  
                        }
                        catch (System.ComponentModel.Win32Exception e)
                        {
                            // Returning here skips the Stopped assignment, so a refused kill
                            // leaves ProcessesState at Running.
                            CloseAction();
                            return;
                        }
                        catch(InvalidOperationException e)
                        {
                            CloseAction();
                        }
                    }

                    ProcessesState = RunningProcessesState.Stopped;
                    CloseAction();
                });

            TryAgainCommand = new DelegateCommand(() =>
                {
                    // Re-reads the live processes; the dialog stays open while any remain.
                    CalculateRunningProcesses();
                    if (_runningProcesses.Count == 0)
                    {
                        ProcessesState = RunningProcessesState.Stopped;
                        CloseAction();
                    }
                });

            // Runs last, after _processNames is stored, because it iterates that list; a null list
            // would throw here.
            CalculateRunningProcesses();
        }

        #endregion Public Constructors

        #region Public Methods
        
        public Action CloseAction { get; set; }

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        public ICommand ForceStopCommand
        {
            get;
            private set;
        }

        public ICommand TryAgainCommand
        {
            get;
            private set;
        }

        public RunningProcessesState ProcessesState
        {
            get;
            private set;
        }

        public ObservableCollection<string> RunningProcesses
        {
            get { return _runningProcesses; }
            set
            {
                // Replaces the collection instead of clearing it, so the change notification makes
                // bindings pick up the new instance.
                _runningProcesses = value; 
                OnPropertyChanged("RunningProcesses");
            }
        }

        /// <summary>
        /// Empties the list, then adds each process name that has at least one process running;
        /// duplicate names are added again.
        /// </summary>
        public void CalculateRunningProcesses()
        {
            // Clearing in place keeps the same collection bound to the view, which sees each
            // removal and addition.
            _runningProcesses.Clear();
            foreach (var processName in _processNames)
            {
                if (Process.GetProcessesByName(processName).Length > 0)
                {
                    _runningProcesses.Add(processName);
                }
            }
            OnPropertyChanged("RunningProcesses");
        }

        [Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means an unsubscribe between the check and the call cannot
            // leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion Public Methods
    }
}
