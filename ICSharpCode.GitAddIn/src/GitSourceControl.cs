/*
 * Reports the Git state of files by running "git status" once per working copy and caching the
 * parsed result under the working copy root. GetStatus finds each file's root, then looks up the
 * file's path relative to that root in the cached or fresh state table. A folder that has no entry
 * of its own counts as Modified when any listed path lies below it, and any other file that git
 * does not list counts as Normal. ClearStatusCache drops one root's table so that the next lookup
 * runs git again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.SourceControl;

namespace ICSharpCode.GitAddIn
{
	/// <summary>
	/// The source-control provider for Git working copies: file states from "git status", cached
	/// per working copy until a git command runs there. Git has no check-out: every file is writable.
	/// </summary>
	public class GitSourceControl : AbstractSourceControl
	{
		/// <summary>
		/// Shared instance; the overlay thread in OverlayIconManager asks it for states.
		/// </summary>
		public static readonly GitSourceControl Instance = new GitSourceControl();
		
		/// <summary>
		/// Maps a working copy root (case-insensitive) to a table from relative path with '/'
		/// separators to state; the lock on this dictionary is shared by the overlay thread and
		/// other callers.
		/// </summary>
		readonly Dictionary<string, Dictionary<string, StatusKind>> statusCache = new Dictionary<string, Dictionary<string, StatusKind>>(StringComparer.OrdinalIgnoreCase);
		
		public override string Name {
			get { return "Git"; }
		}
		
		/// <summary>
		/// Forgets the cached states of the working copy that holds the file (or folder).
		/// </summary>
		public void ClearStatusCache(string fileName)
		{
			string root = Git.FindWorkingCopyRoot(fileName);
			if (root != null) {
				lock (statusCache)
					statusCache.Remove(root);
			}
		}
		
		/// <summary>
		/// Returns the given names unchanged and runs no git command.
		/// </summary>
		protected override string[] CheckoutInternal(string[] fileNames, string comment)
		{
			return fileNames;
		}
		
		protected override IDictionary<string, StatusKind> GetStatus(string[] fileNames, bool useCachedData, params object[] additionalOptions)
		{
			var result = new Dictionary<string, StatusKind>();
			foreach (string fileName in fileNames) {
				string root = Git.FindWorkingCopyRoot(fileName);
				// A file outside any working copy is reported as not versioned without running
				// git.
				if (root == null) {
					result[fileName] = StatusKind.NotVersioned;
					continue;
				}
				var states = GetWorkingCopyStatus(root, useCachedData);
				// Example: root C:\repo and file C:\repo\src\a.cs give "src/a.cs", the form git
				// prints.
				string relative = FileUtility.GetRelativePath(root, fileName).Replace('\\', '/');
				StatusKind kind;
				// A null table means git gave no output, so the state is Unknown; for a folder
				// "src", an entry "src/a.cs" makes it Modified, while the "/" suffix keeps
				// "srcx/b.cs" from matching.
				if (states == null)
					result[fileName] = StatusKind.Unknown;
				else if (states.TryGetValue(relative, out kind))
					result[fileName] = kind;
				else if (Directory.Exists(fileName) && states.Keys.Any(k => k.StartsWith(relative + "/", StringComparison.OrdinalIgnoreCase)))
					result[fileName] = StatusKind.Modified;
				else
					result[fileName] = StatusKind.Normal;
			}
			return result;
		}
		
		Dictionary<string, StatusKind> GetWorkingCopyStatus(string root, bool useCachedData)
		{
			Dictionary<string, StatusKind> states;
			lock (statusCache) {
				// The cache is used only when asked for; git runs outside the lock, so two threads
				// may both run it and the later table replaces the earlier one.
				if (useCachedData && statusCache.TryGetValue(root, out states))
					return states;
			}
			// With -z, entries are separated by NUL and paths are not quoted;
			// --untracked-files=all lists each untracked file instead of only its folder.
			string output = Git.Read(root, "status --porcelain -z --untracked-files=all");
			if (output == null)
				return null;
			states = new Dictionary<string, StatusKind>(StringComparer.OrdinalIgnoreCase);
			var entries = output.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < entries.Length; i++) {
				string entry = entries[i];
				// An entry is two status characters, a space and the path, so one shorter than 4
				// has no path; " M src/a.cs" gives code " M" and key "src/a.cs".
				if (entry.Length < 4)
					continue;
				string code = entry.Substring(0, 2);
				states[entry.Substring(3)] = ToStatusKind(code);
				// a rename or copy names its source in the next entry
				if (code[0] == 'R' || code[0] == 'C')
					i++;
			}
			// A fresh table is stored even when the caller skipped the cache.
			lock (statusCache)
				statusCache[root] = states;
			return states;
		}
		
		static StatusKind ToStatusKind(string code)
		{
			// Checks run in order: "AM" gives Added, "MD" gives Deleted, " M" gives Modified, and
			// any code with U, or "AA" or "DD", gives Conflict before the others are tried.
			if (code == "??")
				return StatusKind.NotVersioned;
			if (code.Contains("U") || code == "AA" || code == "DD")
				return StatusKind.Conflict;
			if (code[0] == 'A' || code[0] == 'R' || code[0] == 'C')
				return StatusKind.Added;
			if (code.Contains("D"))
				return StatusKind.Deleted;
			return StatusKind.Modified;
		}
	}
}
