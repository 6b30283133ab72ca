using System;

namespace Ranorex.Controls.Utils
{
	/// <summary>
	/// A progress dialog that runs on its own thread while the caller works; disposing closes it.
	/// </summary>
	public interface IBackgroundProgressDialog : IDisposable
	{
		ProgressTask ProgressTask { get; }

		/// <summary>
		/// Raised (on the dialog's thread) when the user cancels.
		/// </summary>
		event EventHandler Canceled;

		/// <summary>
		/// Waits up to the given milliseconds (-1: until canceled or closed) while the dialog stays responsive.
		/// </summary>
		void WaitModal(int milliseconds);

		void UpdateProgress(string text, int workDone, int totalWork);
	}
}
