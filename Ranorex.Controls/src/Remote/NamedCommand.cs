using System;
using System.Windows.Input;
using Ranorex.Libs;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// An endpoint's action as a command with its name, for the endpoint list's action menu.
    /// </summary>
    internal sealed class NamedCommand
    {
        public NamedCommand(INamedAction action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            Name = action.Name.ToString();
            Command = new DelegateCommand(() => action.Execute(), () => action.CanExecute());
        }

        public String Name { get; }

        public ICommand Command { get; }
    }
}
