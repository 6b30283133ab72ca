using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Microsoft.Win32;

namespace ICSharpCode.GitAddIn
{
	/// <summary>
	/// Starts the dialogs of the Git GUI for Windows (TortoiseGit, its program from the registry)
	/// and appends what the GUI prints to its log.
	/// </summary>
	public static class GitGuiWrapper
	{
		public static string LogFileName {
			get { return Path.Combine(Path.GetTempPath(), "GitGuiWrapper.log"); }
		}
		
		/// <summary>
		/// The clone dialog; the callback runs on the main thread after the GUI ends.
		/// </summary>
		public static void Clone(Action callback)
		{
			Run("clone", callback);
		}
		
		static void Run(string command, Action callback)
		{
			string proc = GuiExecutable;
			if (proc == null) {
				MessageService.ShowError("TortoiseGit is not installed: the Git dialogs cannot be shown.");
				return;
			}
			var startInfo = new ProcessStartInfo(proc, "/command:" + command) {
				UseShellExecute = false,
				RedirectStandardOutput = true
			};
			Task.Run(() => {
			         	try {
			         		using (var process = Process.Start(startInfo)) {
			         			string output = process.StandardOutput.ReadToEnd();
			         			process.WaitForExit();
			         			File.AppendAllText(LogFileName, output);
			         		}
			         		if (callback != null)
			         			WorkbenchSingleton.SafeThreadAsyncCall(callback);
			         	} catch (Exception ex) {
			         		LoggingService.Error("TortoiseGit " + command + " failed", ex);
			         	}
			         });
		}
		
		static string GuiExecutable {
			get {
				try {
					using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TortoiseGit")) {
						string path = key?.GetValue("ProcPath") as string;
						return path != null && File.Exists(path) ? path : null;
					}
				} catch (Exception ex) {
					LoggingService.Warn("TortoiseGit not found", ex);
					return null;
				}
			}
		}
	}
}
