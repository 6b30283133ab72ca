// Stand-in of the IDE framework's relay command (ICSharpCode.SharpDevelop.Widgets, not served): a WPF command that runs
// the given action.
using System;
using System.Windows.Input;

namespace ICSharpCode.SharpDevelop.Widgets
{
    public class RelayCommand : ICommand
    {
        readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
