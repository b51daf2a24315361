using System;
using System.Windows.Input;
using System.Diagnostics;

namespace GalaSoft.MvvmLight.Command
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields
        readonly Action _execute;
        /// <summary>
        /// Optional. When null, the command is always executable.
        /// </summary>
        readonly Func<bool> _canExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // Rejected here, so Execute never invokes a null delegate.
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Occurs when changes occur that affect whether
        /// or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged"/> event.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // The local copy avoids a null call if the last handler is removed between the check
            // and the call.
            EventHandler handler = CanExecuteChanged;
            // The event is raised nowhere else, so callers must invoke this after any state that
            // canExecute reads changes.
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Defines the method that determines whether
        /// the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the
        /// command. If the command does not
        /// require data to be passed, this object
        /// can be set to null.
        /// </param>
        /// <returns>
        /// true if this command can be executed;
        /// otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public bool CanExecute(Object parameter)
        {
            // The parameter is ignored, and with no predicate the result is always true.
            return _canExecute == null || _canExecute();
        }

        /// <summary>
        /// Defines the method to be called when the
        /// command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.
        /// If the command does not require data to be
        /// passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // The check is repeated, so a direct call while disabled does nothing and reports
            // nothing.
            if (CanExecute(parameter))
            {
                _execute();
            }
        }

        #endregion
    }
}
