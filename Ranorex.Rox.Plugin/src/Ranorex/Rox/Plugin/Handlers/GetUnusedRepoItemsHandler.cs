/*
 * Answers an unused-items request for one repository code file. It waits for the workspace,
 * collects the repo item and screenshot code items of that file and of its dependent files,
 * fetches the referenced items, and returns the ids of the file's items that nothing references.
 * Progress goes to standard output in eight steps, one before each stage, and the filtering lives
 * in static helpers that work on plain sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis.Text;
using Microsoft.Extensions.Logging;
using OmniSharp;
using OmniSharp.Models;
using OmniSharp.Mef;
using OmniSharp.Models.Diagnostics;
using OmniSharp.Services;
using Ranorex.Cody.Core.Roslyn;
using Ranorex.Rox.Plugin.Roslyn;
using Ranorex.Rox.Shared.Protocol;


namespace Ranorex.Rox.Plugin.Handlers
{
	[OmniSharpHandler(RequestNames.GetUnusedRepoItems, LanguageNames.CSharp)]
	public class GetUnusedRepoItemsHandler : RequestHandler, IRequestHandler<GetUnusedRepoItemsRequest, RepoItemsResponse>
	{
		readonly ILoggerFactory loggerFactory;

		[ImportingConstructor]
		public GetUnusedRepoItemsHandler (
			ILoggerFactory	loggerFactory,
			OmniSharpWorkspace workspace,
			[ImportMany] IEnumerable<IProjectSystem> projectSystems
		) : base (workspace, projectSystems)
		{
			this.loggerFactory	= loggerFactory;
		}

		public async Task<RepoItemsResponse> Handle (GetUnusedRepoItemsRequest request)
		{
			int prgcnt                   = 1;
			// The total of 8 matches the eight Report calls below, numbered 1 through 8 by prgcnt,
			// so adding or removing a stage means changing both.
			StreamRequestProgress progress = new StreamRequestProgress(Console.Out, request, 8);

			await WaitUntilWorkspaceIsFullyInitialized().ConfigureAwait(false);
			var workspace = new CSharpWorkspace (loggerFactory, omniWorkspace);
			// Ids listed as ignored in the request are removed from both result lists at the very
			// end.
			var ignored = DocId.FromRequestDict(request.Ignored);

			{ // Get items in "currently analyzed" file
				progress.Report(prgcnt++);

				var repoItemsTask = workspace.GetRepoItemCodeItemsAsync (request.FileName);
				var screenshotsTask = workspace.GetScreenshotCodeItemsAsync (request.FileName);
				// Both lookups for the current file run together, and awaiting them here lets the
				// later .Result reads return without blocking.
				await Task.WhenAll (repoItemsTask, screenshotsTask);

				{ // Get items in "dependent" files
					progress.Report(prgcnt++);

					var depRepoItems = await DoForAllFilesAsync (request.DependentRepoCodeFiles, workspace.GetRepoItemCodeItemsAsync);

					progress.Report(prgcnt++);

					var depScreenshots = await DoForAllFilesAsync (request.DependentRepoCodeFiles, workspace.GetScreenshotCodeItemsAsync);

					progress.Report(prgcnt++);

					// Get "used" items from repo and sceenshot files
					var usedRepoItems = await workspace.GetReferencedRepoItemsAsync();

					progress.Report(prgcnt++);

					var usedScreenshotItems = await workspace.GetReferencedSceenshotItemsAsync();

					progress.Report(prgcnt++);

					// Filter unused items from the current repo/screenshot files
					var allUnusedRepoItemIds	 = UnusedItemIds (repoItemsTask.Result, depRepoItems, usedRepoItems, ignored);

					progress.Report(prgcnt++);

					var allUnusedScreenshotIds = UnusedItemIds (screenshotsTask.Result, depScreenshots, usedScreenshotItems, ignored);

					progress.Report(prgcnt++);

					// Return RanorexIds
					return new RepoItemsResponse (ToGuidList (allUnusedRepoItemIds), ToGuidList (allUnusedScreenshotIds));
				}
			}
		}

		static async Task<ISet<CodeItemInfo>> DoForAllFilesAsync (List<string> allFiles, Func<string, Task<ISet<CodeItemInfo>>> todo)
		{
			var tasks	= allFiles.Select (f => todo (f));
			await Task.WhenAll (tasks);
			return new HashSet<CodeItemInfo> (tasks.SelectMany (t => t.Result));
		}

		internal static IList<Guid> ToGuidList (IList<DocId> didl)
		{
			return didl.Select (i => i.ToGuid()).ToList();
		}

		/// <summary>
		/// Example: the current file holds ids A, B and C, the references cover A, and ignored
		/// holds C. The unused step gives B and C, nothing matches from dependent files, and
		/// removing C leaves B. The dependent-file step compares with DocId.CompareIdsOnly, while
		/// the ignored step uses default equality.
		/// </summary>
		internal static IList<DocId> UnusedItemIds (ISet<CodeItemInfo> items, ISet<CodeItemInfo> dependent, ISet<CodeItemInfo> used, HashSet<DocId> ignored)
		{
			var itemsUsedInDependentFiles	= ItemIds (dependent, used, CodeItemStatus.Used);
			return ItemIds (items, used, CodeItemStatus.Unused)
				.Except (itemsUsedInDependentFiles, DocId.CompareIdsOnly)
				.Except (ignored)
				.ToList();
		}

		internal static IList<DocId> ItemIds (ISet<CodeItemInfo> items, ISet<CodeItemInfo> used, CodeItemStatus itemStatus)
		{
			// Used keeps ids that equal the RanorexId of some referenced item and Unused keeps the
			// rest; Distinct then removes repeated ids.
			Func<DocId, bool> pred = itemStatus == CodeItemStatus.Used
				? x => used.Any (u => Equals (u.RanorexId, x))
				: x => !used.Any (u => Equals (u.RanorexId, x));

			return items
				.Select (i => i.RanorexId)
				.Where (pred)
				.Distinct()
				.ToList();
		}
	}
}
