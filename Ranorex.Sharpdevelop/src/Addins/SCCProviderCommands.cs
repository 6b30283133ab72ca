/*
 * Source control menu commands that forward the selected paths to the current SCCProvider. Each
 * Run casts CurrentSourceControl to SCCProvider and does nothing when the cast fails. RunScc
 * ignores offline mode, GoOnline acts only while offline, and every other command requires online
 * mode. Most commands first pass the names through GetPathsWithoutDir. Commands that change
 * working copies bracket the call with CloseFilesAndWatchProjects and projWatch.Callback(0), and
 * afterwards refresh the affected project browser nodes.
 */
using System;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;
using ICSharpCode.SharpDevelop.Widgets;

namespace Ranorex.Addins
{
	/// <summary>
	/// Forwards the names unfiltered, even in offline mode.
	/// </summary>
	class RunSccCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				src.RunScc(fileNames);
			}
		}
	}

	/// <summary>
	/// Acts only while offline. It reopens through TryOpenSccSolution(null), which uses
	/// solution-level info and does nothing unless a solution is being loaded.
	/// </summary>
	class GoOnlineCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (src.OfflineMode)
				{
					SCCProviderAutostartCommand.TryOpenSccSolution(null);
				}
			}
		}
	}
	
	/// <summary>
	/// Only the files that Checkin reports as changed are refreshed. Callback(0) on the watcher
	/// runs after that refresh.
	/// </summary>
	class CheckinCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);
					SourceControlFileWatch.ProjectWatcher projWatch = SourceControlFileWatch.CloseFilesAndWatchProjects();
					string[] changedFiles = src.Checkin(fileNames, string.Empty);
					SourceControlService.TrackCommit("TFS");

					SourceControlUtil.UpdateProjectBrowserNode(changedFiles);

					projWatch.Callback(0);
				}
			}
		}
	}

	/// <summary>
	/// States are updated with the TakenForAdd | TakenForEdit mask before the nodes are refreshed
	/// through the NoStatusUpdate variant. All of this happens inside the wait dialog.
	/// </summary>
	class UncheckoutCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);

					using (RxAsyncWaitDialog.ShowWaitDialog("TFS - Uncheckout", blockUserInput: false))
					{
						SourceControlFileWatch.ProjectWatcher projWatch = SourceControlFileWatch.CloseFilesAndWatchProjects();
						src.Uncheckout(fileNames);
						src.UpdateStates(fileNames, StatusKind.TakenForAdd | StatusKind.TakenForEdit);
						SCCProviderUtil.UpdateProjectBrowserNodeNoStatusUpdate(fileNames);

						projWatch.Callback(0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the first path is checked out. An empty array after filtering makes fileNames[0] throw
	/// IndexOutOfRangeException.
	/// </summary>
	class CheckoutCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);

					SourceControlUtil.UpdateProjectBrowserNode(
						src.Checkout(new[] { fileNames[0] }, string.Empty));
				}

			}
		}
	}

	/// <summary>
	/// The selection is narrowed to checked-in files first, so files already checked out are not
	/// passed to TryCheckout. States are then updated with the New | CheckedIn mask.
	/// </summary>
	class CheckoutRecursiveCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);
					fileNames = src.GetCheckedInFiles(fileNames);

					using (RxAsyncWaitDialog.ShowWaitDialog("TFS - Checkout (Recursive)", blockUserInput: false))
					{
						src.TryCheckout(fileNames);
						src.UpdateStates(fileNames, StatusKind.New | StatusKind.CheckedIn);
						SCCProviderUtil.UpdateProjectBrowserNodeNoStatusUpdate(fileNames);
					}
				}
			}
		}
	}

	/// <summary>
	/// Files are closed and projects watched before the paths are filtered. Only the first
	/// remaining path is fetched and refreshed.
	/// </summary>
	class GetLatestVersionCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					SourceControlFileWatch.ProjectWatcher projWatch = SourceControlFileWatch.CloseFilesAndWatchProjects();

					fileNames = GetPathsWithoutDir(fileNames);

					src.GetLatestVersion(fileNames[0]);
					SourceControlUtil.UpdateProjectBrowserNode(fileNames[0]);

					projWatch.Callback(0);
				}
			}
		}
	}

	/// <summary>
	/// Passes the names unfiltered, directories included, to the recursive fetch and to the
	/// refresh.
	/// </summary>
	class GetLatestVersionRecursiveCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					using (RxAsyncWaitDialog.ShowWaitDialog("TFS - Get Latest Version (Recursive)", blockUserInput: false))
					{
						SourceControlFileWatch.ProjectWatcher projWatch = SourceControlFileWatch.CloseFilesAndWatchProjects();
						src.GetLatestVersionRecursive(fileNames);
						SourceControlUtil.UpdateProjectBrowserNode(fileNames);
						projWatch.Callback(0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the nodes of the files that AddFiles returns.
	/// </summary>
	class AddCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);
					SourceControlUtil.UpdateProjectBrowserNode(src.AddFiles(fileNames));
				}
			}
		}
	}

	/// <summary>
	/// Only after Remove reports success is each file made saveable and its node refreshed; on
	/// failure nothing is refreshed.
	/// </summary>
	class RemoveCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);
					if (src.Remove(fileNames))
					{
						foreach (var fileName in fileNames)
						{
							SourceControlUtil.TryMakeSaveable(fileName, true);
						}
						SourceControlUtil.UpdateProjectBrowserNode(fileNames);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows properties for the first remaining path only.
	/// </summary>
	class PropertiesCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);
					src.Properties(fileNames[0]);
				}
			}
		}
	}

	/// <summary>
	/// Diffs only the first remaining path.
	/// </summary>
	class CompareCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);
					src.FileDiff(fileNames[0]);
				}
			}
		}
	}

	/// <summary>
	/// Passes every remaining path to History.
	/// </summary>
	class HistoryCommand : SourceControlCommand
	{
		protected override void Run(string[] fileNames)
		{
			var src = SourceControlService.CurrentSourceControl as SCCProvider;
			if (src != null)
			{
				if (!src.OfflineMode)
				{
					fileNames = GetPathsWithoutDir(fileNames);
					src.History(fileNames);
				}
			}
		}
	}
}
