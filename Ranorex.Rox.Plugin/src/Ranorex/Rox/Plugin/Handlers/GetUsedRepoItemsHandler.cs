/*
 * Answers a used-items request for one repository code file by returning the ids of its repo items
 * that the workspace references. It waits for the workspace, loads the file's repo item and
 * screenshot code items together, then matches the repo items against all referenced repo items.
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
	[OmniSharpHandler(RequestNames.GetUsedRepoItems, LanguageNames.CSharp)]
	public class GetUsedRepoItemsHandler : RequestHandler, IRequestHandler<GetUsedRepoItemsRequest, RepoItemsResponse>
	{
		readonly ILoggerFactory loggerFactory;

		[ImportingConstructor]
		public GetUsedRepoItemsHandler (
			ILoggerFactory	loggerFactory,
			OmniSharpWorkspace workspace,
			[ImportMany] IEnumerable<IProjectSystem> projSystems
		) : base (workspace, projSystems)
		{
			this.loggerFactory = loggerFactory;
		}

		public async Task<RepoItemsResponse> Handle (GetUsedRepoItemsRequest request)
		{
			await WaitUntilWorkspaceIsFullyInitialized().ConfigureAwait(false);
			var workspace = new CSharpWorkspace (loggerFactory, omniWorkspace);

			var currentRepoItemsTask       = workspace.GetRepoItemCodeItemsAsync (request.FileName);
			var currentScreenshotItemsTask = workspace.GetScreenshotCodeItemsAsync (request.FileName);
			await Task.WhenAll (currentRepoItemsTask, currentScreenshotItemsTask);

			// Screenshot items only add to this count, which sets the progress total to the number
			// of items in the file.
			var allItemCount = currentRepoItemsTask.Result.Count + currentScreenshotItemsTask.Result.Count;

			var progress = new StreamRequestProgress (Console.Out, request, allItemCount);

			ISet<CodeItemInfo> repoItems = currentRepoItemsTask.Result;
			// These are referenced repo items from the whole workspace, not just this file, and
			// the match below is by RanorexId.
			var usedRepoItems = await workspace.GetReferencedRepoItemsAsync();

			// A repo item is tagged Used when a reference matches its id, so only the referenced
			// repo item ids of the file are returned, once each; screenshots are left out.
			IEnumerable<Guid> usedItemIds = GetUsedItemIds (repoItems.Select (ri => (ri, usedRepoItems.Any (u => Equals (u.RanorexId, ri.RanorexId)) ? CodeItemStatus.Used : CodeItemStatus.Unused)));

			// The second list, for screenshots, is always empty here.
			return new RepoItemsResponse (usedItemIds, Enumerable.Empty<Guid>());
		}

		/// <summary>
		/// Keeps only pairs tagged Used and yields their ids as Guids; the query is lazy, so the
		/// filtering and Distinct run only when the result is enumerated.
		/// </summary>
		static IEnumerable<Guid> GetUsedItemIds (IEnumerable<(CodeItemInfo,CodeItemStatus)> repoItems)
		{
			return repoItems
				.Where (ri => ri.Item2 == CodeItemStatus.Used)
				.Select (ri => ri.Item1.RanorexId.ToGuid())
				.Distinct();
		}
	}
}
