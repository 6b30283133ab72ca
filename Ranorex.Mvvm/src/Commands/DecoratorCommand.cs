/*
 * Wraps another command and adds its own predicate and action in front of it. Every constructor
 * adapts its arguments to the last overload, which rejects null for the inner command, action and
 * predicate.
 */
using System;
using System.Windows.Input;
using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.Commands
{
    public sealed class DecoratorCommand : Command
    {
        private readonly ICommand inner;
        private readonly Action<Object> execute;
        private readonly Predicate<Object> canExecute;

        public DecoratorCommand(ICommand inner, Predicate<Object> canExecute)
            :this(inner,_=>{ }, canExecute)
        {

        }

        public DecoratorCommand(ICommand inner, Func<Boolean> canExecute)
            :this(inner, ()=>{ }, canExecute)
        {

        }

        public DecoratorCommand(ICommand inner,Action execute)
            :this(inner,execute,()=>true)
        {

        }

        public DecoratorCommand(ICommand inner,Action<Object>execute)
            :this(inner,execute,CanAlwaysExecute)
        {
        }

        public DecoratorCommand(ICommand inner, Action execute, Func<Boolean> canExecute)
            :this(inner, _ => execute(), _ => canExecute())
        {

        }

        public DecoratorCommand(ICommand inner, Action<Object> execute, Predicate<Object> canExecute)
        {
            this.inner = inner.CheckNotNull(nameof(inner));
            this.execute = execute.CheckNotNull(nameof(execute));
            this.canExecute = canExecute.CheckNotNull(nameof(canExecute));
        }

        public override Boolean CanExecute(Object parameter)
        {
            // Short-circuits, so the inner command is asked only when the local predicate allows
            // execution.
            return canExecute(parameter) && inner.CanExecute(parameter);
        }

        public override void Execute(Object parameter)
        {
            // The local action runs first. Execute does not check CanExecute, and an exception
            // here keeps the inner command from running.
            execute(parameter);
            inner.Execute(parameter);
        }
    }
}
