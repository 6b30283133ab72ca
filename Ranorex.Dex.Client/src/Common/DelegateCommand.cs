/*
 * Wraps an execute delegate and an optional predicate as an ICommand; CanExecuteChanged fires only
 * when RaiseCanExecuteChanged is called, never on its own.
 */
using System;
using System.Windows.Input;

namespace Ranorex.Dex.Client.Common
{
    /// <summary>
    /// Command calling a delegate; the parameterless form ignores the command parameter.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action execute)
            : this(_ => execute(), null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
            : this(_ => execute(), _ => canExecute())
        {
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate means the command can always execute.
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        /// <summary>
        /// Lets code run the command without a parameter; the delegate receives null.
        /// </summary>
        public void Execute()
        {
            Execute(null);
        }

        /// <summary>
        /// Owners call this after the state read by the predicate changes, so bound controls query
        /// CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
