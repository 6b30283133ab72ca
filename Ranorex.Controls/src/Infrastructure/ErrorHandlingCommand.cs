/*
 * Decorates an ICommand so that exceptions thrown by its Execute go to the error callback instead
 * of propagating. CanExecute and the CanExecuteChanged notification pass straight through from the
 * inner command.
 */
using System;
using System.Windows.Input;
using Ranorex.Common.Validation;

namespace Ranorex.Controls.Infrastructure
{
	/// <summary>
	/// Wraps an <see cref="ICommand"/>, catching its exceptions and passing them to
	/// an error callback.
	/// </summary>
	internal sealed class ErrorHandlingCommand : ICommand
	{
		private readonly ICommand inner;
		private readonly Action<Exception> errorCallback;

		public ErrorHandlingCommand(ICommand inner, Action<Exception> errorCallback)
		{
			this.inner = inner.CheckNotNull(nameof(inner));
			this.errorCallback = errorCallback.CheckNotNull(nameof(errorCallback));

			// Re-raises the inner event with this wrapper as sender, so handlers see the object
			// they subscribed to.
			inner.CanExecuteChanged += (s, e) => CanExecuteChanged?.Invoke(this, e);
		}

		public bool CanExecute(object parameter)
		{
			return inner.CanExecute(parameter);
		}

		public event EventHandler CanExecuteChanged;

		public void Execute(object parameter)
		{
			try
			{
				inner.Execute(parameter);
			}
			catch (Exception e)
			{
				errorCallback(e);
			}
		}
	}
}
