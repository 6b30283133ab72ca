using Ranorex.Common.Validation;
using System;
using System.Threading.Tasks;

namespace Ranorex.Mvvm.Commands
{
    /// <summary>
    /// With this implementation it will be easier to execute an async delegate.
    /// Provides an implementation for an <see cref="IAsyncCommand"/>.
    /// </summary>
    /// <remarks>
    /// DelegateCommand => business logic:no thread: execute CLR code without any platform depending code. 
    /// In the end DelegateCommand will also use some kind of framwork code. 
    /// We will finally need a solution to execute the DelegateCommand technology independend.
    /// </remarks>
    /// <example>
    /// Since it is an <see cref="IAsyncCommand"/>, it can have an asynchrone
    /// execution. You can not rely or wait for synchrone end of the task in
    /// <see cref="AsyncDelegateCommand.Execute(object)"/> method. 
    /// Since <see cref="AsyncDelegateCommand.Execute(object)"/> is confirming with 
    /// <see cref="System.Windows.Input.ICommand"/> and it is only called for synchrone
    /// commands.
    /// <br/>
    /// If the command is executed trough <see cref="AsyncDelegateCommand.ExecuteAsync(object)"/>
    /// in case of asynchrone execution you will have to wait for the return of the task before
    /// you allow new execution.
    /// <code>
    /// AsyncDelegateCommand()                                      - new instance 
    /// <see cref="AsyncDelegateCommand.ExecuteAsync(object)"/>            - execute async
    /// <see cref="AsyncDelegateCommand.ExecuteAsync(object)"/>            - execute async
    /// <see cref="AsyncDelegateCommand.CanExecute(object)"/>      - false    
    /// <see cref="AsyncDelegateCommand.ExecuteAsync(object)"/>            - still executing
    /// <see cref="AsyncDelegateCommand.ExecuteAsync(object)"/>            - still executing
    /// "executing..."
    /// "finished"
    /// <see cref="AsyncDelegateCommand.CanExecute(object)"/>      - true
    /// <see cref="AsyncDelegateCommand.ExecuteAsync(object)"/>            - execute async
    /// "finished"    
    /// </code>
    /// This is to prevent the execution of the command multiple times until its finised
    /// and only give the user access to execute again when the command finished execution.
    /// </example>
    public sealed class AsyncDelegateCommand : IAsyncCommand
    {
        private readonly Func<Object, Task> toExecute;
        private readonly Func<Object,Boolean> canExecute;
        /// <summary>
        /// True from the start of ExecuteAsync until its continuation runs; while true, CanExecute
        /// is false and the user predicate is not called.
        /// </summary>
        private Boolean isExecuting;
        
        /// <summary>
        /// Raised only by RaiseCanExecuteChanged: twice per ExecuteAsync, at start and end, and on
        /// manual calls. Nothing hooks CommandManager, so WPF requeries only then.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <remarks>
        /// The <paramref name="executeAsync"/> will pass an Object parameter but
        /// the can execute check will always be true since we dont have a parameter.
        /// </remarks>
        public AsyncDelegateCommand(Func<Object,Task> executeAsync)
            : this(executeAsync, _ => true)
        {

        }

        /// <remarks>
        /// The <paramref name="executeAsync"/> will not bass any parameter, but will exanped to
        /// <see cref="AsyncDelegateCommand.AsyncDelegateCommand(Func{object, Task})"/> constructor.
        /// </remarks>
        public AsyncDelegateCommand(Func<Task> executeAsync)
            : this(_ => executeAsync())
        {

        }

        /// <remarks>
        /// In this constructor the parameter for the <paramref name="canExecute"/>
        /// will be ignored and delegated to the parameterless overload with <paramref name="executeAsync"/>
        /// and <paramref name="canExecute"/>. 
        /// </remarks>
        public AsyncDelegateCommand(Func<Task> executeAsync, Func<Boolean> canExecute)
            :this(_ => executeAsync(), _ => canExecute())
        {

        }

        /// <remarks>
        /// If you want to eventually cancel the execfution of the task 
        /// the <paramref name="executeAsync"/> parameter should be
        /// <paramref name="executeAsync"/>(<see cref="System.Threading.CancellationToken"/>).
        /// This won't be possible trough an <see cref="System.Windows.Input.ICommand"/> so 
        /// an interface IAsyncCommand with this implementation.
        /// </remarks>
        public AsyncDelegateCommand(Func<Object,Task> executeAsync, Func<Object,Boolean> canExecute)
        {
            // All other constructors wrap into these two Object-taking delegates; the Func<Task>
            // overloads ignore the command parameter entirely.
            toExecute = executeAsync.CheckNotNull(nameof(executeAsync));
            this.canExecute = canExecute.CheckNotNull(nameof(canExecute));
        }

        /// <summary>
        /// Execute the given delegate asynchrone. Additionally protects executing the command
        /// while it is still not finished by bolean variable and can help to hold back to execute 
        /// <br/>
        /// <see cref="RaiseCanExecuteChanged"/> is invoked when task finished to check if
        /// it can be invoked again.
        /// </summary>
        /// <param name="obj"><see cref="System.Object"/> or <see cref="System.String"/> represents
        /// the command parameter if the command is parameterized. Is null if it does not have any.</param>
        /// <returns>awaitable asynchronous operation/returns not a value</returns>
        /// <remarks>
        /// It is better to use an separate mechanism for sending parameters to
        /// the delegate that not is depending on the <paramref name="obj"/> which is the case when it
        /// is executed as an <see cref="System.Windows.Input.ICommand"/>.
        /// </remarks>
        public Task ExecuteAsync(Object obj = null)
        {
            // Set and announced before the delegate starts, so bound controls disable before its
            // first await yields. ExecuteAsync does not itself consult CanExecute.
            isExecuting = true;
            RaiseCanExecuteChanged();
            // ContinueWith runs whether the task succeeds, faults or is canceled, so the flag
            // resets once it ends. The returned task ends as the delegate's task ended, after the
            // reset.
            return toExecute(obj).ContinueWith(
                t =>
                {
                    // Runs on the synchronization context captured at the call, so
                    // CanExecuteChanged reaches WPF on the UI thread. With no current context
                    // FromCurrentSynchronizationContext throws InvalidOperationException, so call
                    // ExecuteAsync from the UI thread.
                    isExecuting = false;
                    RaiseCanExecuteChanged();
                    return t;
                },  TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        /// <inheritdoc/>
        public Boolean CanExecute(Object parameter)
        {
            // Short-circuits, so the user predicate is never called while a run is in flight.
            return !isExecuting && canExecute(parameter);
        }

        /// <inheritdoc/>
        public void Execute(Object parameter)
        {
            // Fire-and-forget: the task is dropped, so an ICommand caller returns before the
            // delegate finishes.
            ExecuteAsync(parameter);
        }

        /// <summary>
        /// Notifies that the executable state of the command may have changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Call it when inputs of the canExecute predicate change; listeners run on the calling
            // thread.
            OnCanExecuteChanged();
        }

        /// <summary>
        /// Private method to handle the notification that may change the
        /// executabe state for this command.
        /// </summary>
        private void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
