using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.SourceControl;

namespace ICSharpCode.GitAddIn
{
	/// <summary>
	/// Runs the git program (found on the PATH) in the working copy of the files it is given. Each
	/// call runs in the background; its callback gets git's exit code on the main thread.
	/// </summary>
	public static class Git
	{
		public static bool IsGitSourceControlled {
			get {
				return SourceControlService.CurrentSourceControl is GitSourceControl;
			}
		}
		
		public static bool IsInWorkingCopy(string fileName)
		{
			return FindWorkingCopyRoot(fileName) != null;
		}
		
		/// <summary>
		/// The nearest folder at or above the file (or folder) that holds a .git entry; null if none.
		/// </summary>
		public static string FindWorkingCopyRoot(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return null;
			string directory = Directory.Exists(fileName) ? fileName : Path.GetDirectoryName(Path.GetFullPath(fileName));
			while (!string.IsNullOrEmpty(directory)) {
				string dotGit = Path.Combine(directory, ".git");
				if (Directory.Exists(dotGit) || File.Exists(dotGit))
					return directory;
				directory = Path.GetDirectoryName(directory);
			}
			return null;
		}
		
		public static void Add(string fileName, Action<int> callback)
		{
			AddFiles(new[] { fileName }, callback);
		}
		
		/// <summary>
		/// One "git add" per working copy; the callback gets the last non-zero exit code, else 0.
		/// </summary>
		public static void AddFiles(string[] fileNames, Action<int> callback)
		{
			RunPerWorkingCopy(fileNames, "add", callback);
		}
		
		/// <summary>
		/// "git rm"; with indexOnly the file is only taken out of the index (the IDE has already deleted it).
		/// </summary>
		public static void Remove(string fileName, bool indexOnly, Action<int> callback)
		{
			RunPerWorkingCopy(new[] { fileName }, indexOnly ? "rm -q --cached" : "rm -q", callback);
		}
		
		public static void Init(string directory, Action<int> callback)
		{
			Directory.CreateDirectory(directory);
			RunGit(directory, "init -q", callback);
		}
		
		static void RunPerWorkingCopy(IEnumerable<string> fileNames, string command, Action<int> callback)
		{
			var groups = fileNames.GroupBy(f => FindWorkingCopyRoot(f)).ToList();
			var outside = groups.Where(g => g.Key == null).SelectMany(g => g).ToList();
			if (outside.Count > 0)
				LoggingService.Warn("git " + command + ": not in a working copy: " + string.Join(", ", outside));
			var runs = groups.Where(g => g.Key != null).ToList();
			if (runs.Count == 0) {
				Callback(callback, 1);
				return;
			}
			Task.Run(() => {
			         	int exitCode = 0;
			         	foreach (var run in runs) {
			         		int code = Execute(run.Key, command + " -- " + string.Join(" ", run.Select(Quote)));
			         		if (code != 0)
			         			exitCode = code;
			         	}
			         	Callback(callback, exitCode);
			         });
		}
		
		static void RunGit(string workingDirectory, string arguments, Action<int> callback)
		{
			Task.Run(() => Callback(callback, Execute(workingDirectory, arguments)));
		}
		
		static void Callback(Action<int> callback, int exitCode)
		{
			if (callback != null)
				WorkbenchSingleton.SafeThreadAsyncCall(callback, exitCode);
		}
		
		static int Execute(string workingDirectory, string arguments)
		{
			try {
				using (var process = StartGit(workingDirectory, arguments)) {
					var error = process.StandardError.ReadToEndAsync();
					process.StandardOutput.ReadToEnd();
					process.WaitForExit();
					if (process.ExitCode != 0)
						LoggingService.Warn("git " + arguments + " in " + workingDirectory + " exited with " + process.ExitCode + ": " + error.Result.Trim());
					GitSourceControl.Instance.ClearStatusCache(workingDirectory);
					return process.ExitCode;
				}
			} catch (Exception ex) {
				LoggingService.Error("git could not be started (" + GitExecutable + ")", ex);
				return -1;
			}
		}
		
		/// <summary>
		/// Output of a git command (for the status of files); null when it fails.
		/// </summary>
		internal static string Read(string workingDirectory, string arguments)
		{
			try {
				using (var process = StartGit(workingDirectory, arguments)) {
					process.StandardError.ReadToEndAsync();
					string output = process.StandardOutput.ReadToEnd();
					process.WaitForExit();
					return process.ExitCode == 0 ? output : null;
				}
			} catch (Exception ex) {
				LoggingService.Warn("git could not be started (" + GitExecutable + ")", ex);
				return null;
			}
		}
		
		static Process StartGit(string workingDirectory, string arguments)
		{
			return Process.Start(new ProcessStartInfo(GitExecutable, arguments) {
				WorkingDirectory = workingDirectory,
				UseShellExecute = false,
				CreateNoWindow = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			});
		}
		
		static string Quote(string fileName)
		{
			return "\"" + fileName + "\"";
		}
		
		static string GitExecutable => gitExecutable.Value;
		
		static readonly Lazy<string> gitExecutable = new Lazy<string>(FindGitExecutable);
		
		static string FindGitExecutable()
		{
			string name = Path.DirectorySeparatorChar == '\\' ? "git.exe" : "git";
			foreach (string directory in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)) {
				try {
					string candidate = Path.Combine(directory.Trim('"'), name);
					if (File.Exists(candidate))
						return candidate;
				} catch (ArgumentException) {
				}
			}
			return name;
		}
	}
}
