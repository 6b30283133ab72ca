/*
 * Typed command that casts the untyped ICommand parameter to T before calling its delegates. A
 * null parameter with a value type T, or an object of another type, makes the cast throw. Execute
 * runs the action without consulting CanExecute.
 */
using System;
using System.ComponentModel;

namespace Ranorex.Mvvm.Commands
{
    public sealed class DelegateCommand<T> : Command, ICommandInvalidationBuilder<DelegateCommand<T>>
    {
        private readonly Action<T> execute;
        private readonly Predicate<T> canExecute;
        private static readonly Predicate<T> ExecuteAlways = _ => true;

        public DelegateCommand(Action<T> execute)
            :this(execute, ExecuteAlways)
        {

        }

        public DelegateCommand(Action<T> execute, Predicate<T> canExecute)
        {
            // Both delegates are required; the one-argument constructor supplies a predicate that
            // always returns true.
            if (execute == null) { throw new ArgumentNullException(nameof(execute)); }
            if (canExecute == null) { throw new ArgumentNullException(nameof(canExecute)); }
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public override Boolean CanExecute(Object parameter)
        {
            return canExecute((T)parameter);
        }

        public override void Execute(Object parameter)
        {
            execute((T)parameter);
        }

        /// <summary>
        /// The typed overload skips the cast and the Object overload.
        /// </summary>
        public void Execute(T parameter)
        {
            execute(parameter);
        }

        /// <inheritdoc/>
        public ICommandInvalidationBuilder<DelegateCommand<T>> InvalidateWhen(INotifyPropertyChanged source)
        {
            // Returns the builder view, so Changes can be chained; Changes is reachable only
            // through that interface.
            InvalidateWhenInternal(source);
            return this;
        }

        /// <inheritdoc/>
        DelegateCommand<T> ICommandInvalidationBuilder<DelegateCommand<T>>.Changes(params String[] filter)
        {
            ChangesInternal(filter);
            return this;
        }
    }
}
