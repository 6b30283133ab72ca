/*
 * Builds success and failure Res values of the shape IWinFormsAutomation returns. From wraps a
 * value as success, recording its runtime type name. ErrorFrom wraps an error case and a message
 * as failure.
 */
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.WinForms.Core
{
	public static class WinFormsResult
	{
		/// <summary>
		/// Builds a new result on every access.
		/// </summary>
		public static Res<WinFormsResultInfo<Unit>, WinFormsError> Empty => From(Unit.Value);

		public static Res<WinFormsResultInfo<T>, WinFormsError> From<T>(T value)
		{
			return Res<WinFormsError>.Ok(new WinFormsResultInfo<T>(value));
		}

		public static Res<WinFormsResultInfo<T>, WinFormsError> ErrorFrom<T>(WinFormsErrorCase value, string message)
		{
			return Res<WinFormsResultInfo<T>>.Err(new WinFormsError
			{
				Error = value,
				Message = message
			});
		}
	}
}
