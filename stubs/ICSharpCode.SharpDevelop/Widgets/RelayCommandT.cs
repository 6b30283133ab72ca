// Stand-in of the IDE framework's relay command with a parameter (ICSharpCode.SharpDevelop.Widgets, not served): a WPF
// command that hands its parameter to the given action; it can run while its condition (if any) holds for it.
using System;
using System.Windows.Input;

namespace ICSharpCode.SharpDevelop.Widgets
{
    public class RelayCommand<T> : ICommand
    {
        readonly Action<T> execute;
        readonly Predicate<T> canExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}
