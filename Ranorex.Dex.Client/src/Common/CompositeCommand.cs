/*
 * Groups several ICommands behind one. CanExecute combines the children by the chosen mode,
 * Execute runs each child that can run, and each child's CanExecuteChanged is re-raised with the
 * composite as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Ranorex.Dex.Client.Common
{
    /// <summary>
    /// Executes all registered commands that can execute.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        public enum CanExecuteWhen
        {
            All,
            AtLeastOne
        }

        private readonly CanExecuteWhen mode;
        private readonly List<ICommand> commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public CompositeCommand(CanExecuteWhen mode)
        {
            this.mode = mode;
        }

        public void RegisterCommand(ICommand command)
        {
            lock (commands)
            {
                commands.Add(command);
            }
            // Registering the same command twice adds it twice to the list, so it also runs twice.
            command.CanExecuteChanged += (s, e) => CanExecuteChanged?.Invoke(this, e);
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            var all = Snapshot();
            // With no commands registered, All yields true and AtLeastOne yields false.
            return mode == CanExecuteWhen.All
                ? all.All(c => c.CanExecute(parameter))
                : all.Any(c => c.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            // Each child's CanExecute is checked again here, so in All mode the children that can
            // run still run even when the composite's CanExecute was false.
            foreach (var command in Snapshot().Where(c => c.CanExecute(parameter)))
            {
                command.Execute(parameter);
            }
        }

        public void Execute()
        {
            Execute(null);
        }

        /// <summary>
        /// The copy is taken under the lock, so a registration during a loop does not break the
        /// enumeration.
        /// </summary>
        private List<ICommand> Snapshot()
        {
            lock (commands)
            {
                return commands.ToList();
            }
        }
    }
}
