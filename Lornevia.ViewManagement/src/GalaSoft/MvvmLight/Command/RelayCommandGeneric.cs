using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Command
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        #region Fields

        readonly Action<T> _execute;
        readonly Func<T, bool> _canExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand{T}"/> class and the command can always be executed.
        /// </summary>
        /// <param name="execute">The execution logic.</param>        
        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand{T}"/> class.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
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
            // The local copy avoids a null call if the last handler is removed between check and
            // call. Callers must invoke this when state read by canExecute changes.
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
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
        public bool CanExecute(Object parameter)
        {
            // The parameter is cast to T. A mismatched type throws InvalidCastException, and null
            // throws NullReferenceException when T is a non-nullable value type. With no predicate
            // no cast happens here.
            return _canExecute == null || _canExecute((T)parameter);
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
            // The same cast applies, so an unsuitable parameter fails here even when no predicate
            // is set.
            if (CanExecute(parameter))
                _execute((T)parameter);
        }
        #endregion
    }
}
