using System;
using System.Threading;
using System.Windows.Forms;
using NLog;

namespace Ranorex.Controls
{
	/// <summary>
	/// Shows exceptions that nothing handled in a message box instead of ending the tool silently.
	/// </summary>
	public static class TheUnhandlerBox
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger ();
		private static bool enabled;

		/// <summary>
		/// Installs the handlers once per process; later calls do nothing.
		/// </summary>
		public static void EnableUnhandler ()
		{
			if (enabled)
				return;
			enabled = true;

			Application.ThreadException += OnThreadException;
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
		}

		private static void OnThreadException (object sender, ThreadExceptionEventArgs e)
		{
			Show (e.Exception);
		}

		private static void OnUnhandledException (object sender, UnhandledExceptionEventArgs e)
		{
			Show (e.ExceptionObject as Exception);
		}

		private static void Show (Exception ex)
		{
			Logger.Error (ex, "Unhandled exception");
			MessageBox.Show (ex?.ToString () ?? "Unknown error", "Unhandled exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
