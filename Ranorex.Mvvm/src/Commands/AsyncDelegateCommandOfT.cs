using Ranorex.Common.Validation;
using System;
using System.Threading.Tasks;

namespace Ranorex.Mvvm.Commands
{
    /// <summary>
    /// Uses <see cref="AsyncDelegateCommand"/> in their core. This implementation is an
    /// introduction of the new generic to the core command for providing asynchrone execution.
    /// </summary>
    public sealed class AsyncDelegateCommand<T>: IAsyncCommand
    {
        private readonly Func<T, Task> toExecute;
        private readonly Func<T, Boolean> canExecute;
        /// <summary>
        /// Same re-entry guard as AsyncDelegateCommand: true from ExecuteAsync until its
        /// continuation runs on the captured context.
        /// </summary>
        private Boolean isExecuting;

        ///<inheritdoc/>
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc/>
        public AsyncDelegateCommand(Func<T, Task> executeAsync)
            :this(executeAsync, _ => true)
        {

        }

        /// <inheritdoc/>
        public AsyncDelegateCommand(Func<T, Task> executeAsync, Func<T, Boolean> canExecute)
        {
            this.toExecute = executeAsync.CheckNotNull(nameof(executeAsync));
            this.canExecute = canExecute.CheckNotNull(nameof(canExecute));
        }

        /// <summary>
        /// Execute asynchronous task async
        /// </summary>
        /// <param name="obj">Command parameter</param>
        /// <returns>Waitable task</returns>
        public Task ExecuteAsync(Object obj = null)
        {
            // (T)obj throws InvalidCastException for another type, and NullReferenceException for
            // null when T is a non-nullable value type.
            T parameter = (T)obj;
            isExecuting = true;
            RaiseCanExecuteChanged();
            return toExecute(parameter).ContinueWith(
                t => 
                { 
                    isExecuting = false; 
                    RaiseCanExecuteChanged(); 
                    t.GetAwaiter().GetResult();
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public Boolean CanExecute(Object parameter)
        {
            // WPF queries with null when no CommandParameter is bound, so T must accept null or a
            // parameter must always be supplied.
            return !isExecuting && canExecute((T)parameter);
        }

        /// <summary>
        /// Execute command and force cast parameter to the generics type
        /// </summary>
        /// <param name="parameter">command parameter</param>
        public void Execute(Object parameter)
        {
            // Not awaited; the caller returns while the delegate is still running.
            ExecuteAsync(parameter);
        }

        /// <summary>
        /// <inheritdoc/>
        /// Notifies that the executable state of the command may have changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        private void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
