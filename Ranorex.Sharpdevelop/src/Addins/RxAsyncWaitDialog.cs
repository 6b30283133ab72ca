using System;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace Ranorex.Addins
{
	/// <summary>
	/// The IDE's wait dialog for a long-running source control call; while it shows, the main window
	/// takes no input unless <c>blockUserInput</c> is false.
	/// </summary>
	internal sealed class RxAsyncWaitDialog : IDisposable
	{
		private readonly IProgressMonitor monitor;
		private readonly Control blockedWindow;

		private RxAsyncWaitDialog(IProgressMonitor monitor, Control blockedWindow)
		{
			this.monitor = monitor;
			this.blockedWindow = blockedWindow;
		}

		public static IDisposable ShowWaitDialog(string titleName, bool allowCancel = false, bool blockUserInput = true)
		{
			Control blockedWindow = null;
			if (blockUserInput)
			{
				blockedWindow = WorkbenchSingleton.MainWin as Control;
				if (blockedWindow != null && blockedWindow.Enabled)
					blockedWindow.Enabled = false;
				else
					blockedWindow = null;
			}
			return new RxAsyncWaitDialog(AsynchronousWaitDialog.ShowWaitDialog(titleName, allowCancel), blockedWindow);
		}

		public void Dispose()
		{
			if (blockedWindow != null && !blockedWindow.IsDisposed)
				blockedWindow.Enabled = true;
			monitor.Dispose();
		}
	}
}
