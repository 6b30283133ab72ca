using System;
using System.ComponentModel;
using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.Commands
{
    /// <summary>
    /// Command working on untyped parameters. This command holds the type object
    /// and it expects to receive an type obejct as parameter when executed.
    /// </summary>
    public sealed class DelegateCommand : Command, ICommandInvalidationBuilder<DelegateCommand>
    {
        /// <summary>
        /// The Action and Func&lt;Boolean&gt; overloads wrap into these, ignoring the command
        /// parameter.
        /// </summary>
        private readonly Predicate<Object> canExecute;
        private readonly Action<Object> execute;

        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="execute">Method to invoke</param>
        public DelegateCommand(Action<Object> execute)
            : this(execute, CanAlwaysExecute)
        {
        }

        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="execute">Method to invoke</param>
        /// <param name="canExecute">Method called before execute</param>
        public DelegateCommand(Action<Object> execute, Predicate<Object> canExecute)
        {
            // Neither delegate is checked here; a null canExecute makes CanExecute return true.
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="execute">Method to invoke</param>
        /// <remarks>
        /// Expand chaining to 
        /// <see cref="DelegateCommand.DelegateCommand(Action{object},Predicate{object})"/> constructor
        /// </remarks>
        public DelegateCommand(Action execute)
            :this(_=>execute())
        {
        }

        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="execute">Method to invoke</param>
        /// <param name="canExecute">Method called before execute</param>
        /// <remarks>
        /// Expand chaining to 
        /// <see cref="DelegateCommand.DelegateCommand(Action{object},Predicate{object})"/> constructor
        /// </remarks>
        public DelegateCommand(Action execute, Func<Boolean> canExecute)
            : this(_ => execute(), _ => canExecute())
        {

        }

        /// <summary>
        /// Check if can execute state is true
        /// </summary>
        public Boolean IsExecuteable => CanExecute(null);

        /// <summary>
        /// Overload 
        /// </summary>
        public override Boolean CanExecute(Object parameter)
        {
            if (canExecute == null) { return true; }
            return canExecute(parameter);
        }

        ///<inheritdoc/>
        public override void Execute(Object parameter)
        {
            // Re-checks CanExecute and silently does nothing when it is false, unlike
            // DelegateCommand<T>.
            if (CanExecute(parameter))
            {
                execute(parameter);
            }
        }

        /// <summary>
        /// Monitor that property (via INotifyPropertyChanged) and update this 
        /// commands RaiseCanExecuteChanged event if it changes.
        /// </summary>
        public ICommandInvalidationBuilder<DelegateCommand> InvalidateWhen(INotifyPropertyChanged source)
        {
            // Returns the builder view so Changes can follow; Changes then returns the concrete
            // command, which is what gets stored.
            InvalidateWhenInternal(source);
            return this;
        }

        /// <summary>
        /// Explicit, so Changes is reachable only through the builder from InvalidateWhen. The one
        /// filter applies to every watched source, and a later call replaces it.
        /// </summary>
        DelegateCommand ICommandInvalidationBuilder<DelegateCommand>.Changes(params String[] filter)
        {
            ChangesInternal(filter);
            return this;
        }
    }
}
