/*
 * Zips the open solution into a file with the solution's name and a .zip extension, placed next to
 * it, then opens the solution folder in the shell. The archive holds the solution file, the
 * solution items that exist on disk, and each project file with its items, except names ending in
 * .dll. When no solution is open, nothing happens; any exception is shown to the user as an error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Ranorex.Common;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Addins
{
	public sealed class ZipSolutionCommand : ICSharpCode.Core.AbstractCommand
	{
		/// <summary>
		/// The comparison is case-sensitive, so ".DLL" does not match ".dll"; an empty list of
		/// endings always returns false.
		/// </summary>
		public static bool EndsWith(string s, IEnumerable<string> ends)
		{
			foreach (var e in ends)
			{
				if (s.EndsWith(e)) {
					return true;
				}
			}
			return false;
		}

		public override void Run()
		{
			try
			{
				var openSolution = ProjectService.OpenSolution;
				if (openSolution is not null)
				{
					var fileNames = CollectAllItemsToAdd(openSolution);

					var solutionDirectory = Path.GetDirectoryName(openSolution.FileName)!;
					var zipFileName = Path.GetFileNameWithoutExtension(openSolution.FileName) + ".zip";
					// For example, Suite.sln in folder X gives X\Suite.zip.
					var zipFile = Path.Combine(solutionDirectory, zipFileName);
					Libs.Zip.ZipFiles(fileNames, zipFile);
					// UseShellExecute must be true for a folder path to open in the shell instead
					// of being run as a program.
					Process.Start(new ProcessStartInfo(solutionDirectory) { UseShellExecute = true });
				}
			}
			catch (Exception e)
			{
				ICSharpCode.Core.MessageService.ShowError("Failed to Zip Solution: " + e.Message, "");
			}
		}

		static readonly List<string> ExcludeFileExtensions = new List<string>() {
			".dll",
		};

		private static List<string> CollectAllItemsToAdd(Solution sln)
		{
			// The solution file goes first; duplicate names are not removed.
			var fileNames = new List<string>() { sln.FileName };
			fileNames.AddRange(AllSolutionItemFiles(sln));
			fileNames.AddRange(AllProjectsFiles(sln));
			return fileNames;
		}

		private static List<string> AllSolutionItemFiles(Solution sln)
		{
			var r = new List<string>();
			foreach (var e in sln.SolutionItems.Items)
			{
				if (e.Location != null)
				{
					// Item locations are relative to the solution directory, and items whose files
					// are missing are left out.
					var loc = Path.Combine(sln.Directory, e.Location);
					if (File.Exists(loc))
						r.Add(loc);
				}
			}
			return r;
		}

		private static List<string> AllProjectsFiles(Solution sln)
		{
			var r = new List<string>();
			foreach (var proj in sln.Projects)
			{
				r.Add(proj.FileName);
				foreach (var projItm in proj.Items)
				{
					// Project items are not checked for existence the way solution items are.
					if (!EndsWith(projItm.FileName, ExcludeFileExtensions)) {
						r.Add(projItm.FileName);
					}
				}
			}
			return r;
		}
	}
}
