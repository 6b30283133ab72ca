/*
 * Wraps a parameterless action and an optional predicate as a WPF ICommand, ignoring the command
 * parameter in both members.
 */
using System;
using System.Windows.Input;

namespace Ranorex.Integrations.ADO.ViewModels
{
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool>? _canExecute;

        public RelayCommand(Action execute, Func<bool>? canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler? CanExecuteChanged
        {
            // Handlers go to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute on
            // its own requery cycles without an explicit raise.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// With no predicate the command is always executable.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

        public void Execute(object parameter) => _execute();
    }
}
