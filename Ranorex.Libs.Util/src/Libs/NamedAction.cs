/*
 * Wraps a supplied delegate as a named action. The constructor normalizes the name and defaults
 * the enablement check. Each Execute overload fills missing error and progress callbacks with
 * no-op lambdas and then runs the same delegate, so that delegate never receives a null callback
 * from the shorter overloads.
 */
namespace Ranorex.Libs
{
    using System;
    using System.Threading.Tasks;
    using Ranorex.Common.Extensions;
    using Ranorex.Common.Types;

    /// <summary>
    /// An action of an endpoint, shown by its name, that reports errors and progress through callbacks.
    /// </summary>
    internal sealed class NamedAction : INamedAction
    {
        private readonly Func<Action<string, Exception>, Action<int, string>, Task> execute;

        public NamedAction(string name, Func<Action<string, Exception>, Action<int, string>, Task> execute, Func<bool> canExecute)
        {
            Name = name.ToName();
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            // A null canExecute means the action is always enabled.
            CanExecute = canExecute ?? (() => true);
        }

        public Name Name { get; }

        public Func<bool> CanExecute { get; }

        public Task Execute()
        {
            return Execute((message, exception) => { }, (percent, message) => { });
        }

        public Task Execute(Action<string, Exception> error)
        {
            return Execute(error, (percent, message) => { });
        }

        public Task Execute(Action<string, Exception> error, Action<int, string> progress)
        {
            // CanExecute is not checked here; callers must consult it before executing.
            return execute(error, progress);
        }
    }
}
