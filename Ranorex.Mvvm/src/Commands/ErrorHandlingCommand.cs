/*
 * Forwards CanExecute and Execute to an inner command and routes any exception thrown by its
 * Execute to a callback instead of letting it propagate.
 */
using Ranorex.Common.Validation;
using System;
using System.Windows.Input;

namespace Ranorex.Mvvm.Commands
{
    public sealed class ErrorHandlingCommand : ICommand
    {
        private readonly ICommand inner;
        private readonly Action<Exception> errorCallback;

        public ErrorHandlingCommand(ICommand inner, Action<Exception> errorCallback)
        {
            this.inner = inner.CheckNotNull(nameof(inner));
            this.errorCallback = errorCallback.CheckNotNull(nameof(errorCallback));

            // Re-raises the inner command's notification with this wrapper as sender, so listeners
            // bound to the wrapper re-query it.
            inner.CanExecuteChanged += (s, e) => CanExecuteChanged?.Invoke(this, e);
        }

        public event EventHandler CanExecuteChanged;

        public Boolean CanExecute(Object parameter)
        {
            return inner.CanExecute(parameter);
        }

        public void Execute(Object parameter)
        {
            try
            {
                inner.Execute(parameter);
            }
            catch (Exception exc)
            {
                errorCallback(exc);
            }
        }
    }
}
