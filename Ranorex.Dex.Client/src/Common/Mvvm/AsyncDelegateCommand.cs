/*
 * Turns a Task-returning delegate into a command: ExecuteAsync hands back the task, Execute starts
 * it without waiting, and RaiseCanExecuteChanged marshals to the shared context.
 */
using System;
using System.Threading.Tasks;

namespace Ranorex.Dex.Client.Common.Mvvm
{
    /// <summary>
    /// Command running an asynchronous delegate. CanExecuteChanged is raised on
    /// AsyncDelegateSynchronizationContext.Default when one is set.
    /// </summary>
    public class AsyncDelegateCommand : IAsyncCommand
    {
        private readonly Func<object, Task> execute;
        private readonly Func<object, bool> canExecute;

        public event EventHandler CanExecuteChanged;

        public AsyncDelegateCommand(Func<Task> execute, Func<bool> canExecute = null)
            : this(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }

        public AsyncDelegateCommand(Func<object, Task> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        /// <summary>
        /// Being async void, the caller cannot wait for the work, and an exception from the task is
        /// rethrown on the caller's synchronization context instead of being returned.
        /// </summary>
        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        /// <summary>
        /// Returns the delegate's task as is, so callers can await it and observe its exceptions.
        /// </summary>
        public Task ExecuteAsync(object parameter)
        {
            return execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            var ctx = AsyncDelegateSynchronizationContext.Default;
            if (ctx == null)
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // Post is asynchronous, so handlers run later on the context, not before this
                // method returns.
                ctx.Post(_ => CanExecuteChanged?.Invoke(this, EventArgs.Empty), null);
            }
        }
    }
}
