using System;
using System.Windows.Input;
using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.Commands
{
    /// <summary>
    /// Typed decorator: the parameter is cast to T for this command's delegates but handed to inner
    /// unchanged as Object.
    /// </summary>
    public sealed class DecoratorCommand<T> : Command
    {
        private readonly ICommand inner;
        private readonly Action<T> execute;
        private readonly Predicate<T> canExecute;
        /// <summary>
        /// One shared instance per closed type T, since static fields are per generic
        /// instantiation.
        /// </summary>
        private static readonly Predicate<T> CanExecuteAlways = _ => true;

        /// <summary>
        /// In order to use this feature successfully you must call "CommandManager.InvalidateRequerySuggested" from outside
        /// because WPF does not know anything about your inner command.
        /// </summary>
        /// <param name="inner">Commands implementation to wrap</param>
        /// <param name="execute">Method to invoke</param>
        public DecoratorCommand(ICommand inner, Action<T> execute)
            : this(inner, execute, CanExecuteAlways)
        {

        }

        /// <summary>
        /// In order to use this feature successfully you must call "CommandManager.InvalidateRequerySuggested" from outside
        /// because WPF does not know anything about your inner command.
        /// </summary>
        /// <param name="inner">Commands implementation to wrap</param>
        /// <param name="canExecute">Method called before execute</param>
        public DecoratorCommand(ICommand inner, Predicate<T> canExecute)
            : this(inner, _ => { }, canExecute)
        {

        }

        /// <summary>
        /// Uses the CanExecuteChanged implementation from the inner ICommand.
        /// </summary>
        /// <param name="inner">Commands implementation to wrap</param>
        /// <param name="canExecute">Method called before execute</param>
        /// <param name="execute">Method to invoke</param>
        public DecoratorCommand(ICommand inner, Action<T> execute, Predicate<T> canExecute)
        {
            this.inner = inner.CheckNotNull(nameof(inner));
            this.execute = execute.CheckNotNull(nameof(execute));
            this.canExecute = canExecute.CheckNotNull(nameof(canExecute));
        }

        /// <summary>
        /// Report whether this Command can be executed. 
        /// It simply delegates the result of the inner CanExecute.
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        /// <returns>Result of the CanExecute behavior</returns>
        public override Boolean CanExecute(Object parameter)
        {
            // The cast runs before inner is asked: null with a non-nullable value-type T throws
            // NullReferenceException, another type InvalidCastException.
            return canExecute((T)parameter) && inner.CanExecute(parameter);
        }

        /// <summary>
        /// Executes this command, invokes the <code>Action execute(parameter)</code>.
        /// </summary>
        /// <remarks>
        /// It simply delegates the result of the inner.
        /// </remarks>
        /// <param name="parameter">Command parameter</param>
        public override void Execute(Object parameter)
        {
            // Same order as DecoratorCommand: decorator action first, then inner, with no
            // CanExecute check; inner's CanExecuteChanged is not forwarded.
            execute((T)parameter);
            inner.Execute(parameter);
        }
    }
}
