/*
 * Finds repository items that no code in the solution uses and hands them to the base class to
 * show and delete. CleanAsync saves the solution, opens a cancellable wait dialog and asks the
 * server at "/unusedrepoitems". The request holds the repository's code file and text, the code
 * files generated for links to the repository, and the items bound in recordings. The reply's ids
 * are mapped back to repository entries, and their parent folders and the items owning reported
 * screenshots are added. The base class's ShowResultsAndClean receives that map and the screenshot
 * ids.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Ranorex.ProjAssistance.Util;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs.Domain;
using Ranorex.Rox.Client;
using Ranorex.Rox.Shared.Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Sharpdevelop
{
	public sealed class RoxRepoCleaner : RepoCleanerBase
	{

		private readonly IOmniServer server;
		private readonly IFileSystemService fileSvc;
		private readonly AbstractViewContentWithRepository view;

		/// <summary>
		/// The repository to clean comes from the view and goes to the base class; all three
		/// dependencies must be non-null.
		/// </summary>
		public RoxRepoCleaner(IOmniServer server, IFileSystemService fileSvc, AbstractViewContentWithRepository view) : base(view.Repository)
		{
			this.server = server.CheckNotNull("server");
			this.view = view.CheckNotNull("view");
			this.fileSvc = fileSvc.CheckNotNull("fileSvc");
		}

		public async Task<bool> CleanAsync()
		{
			try
			{
				// Saved before the search so the files on disk reflect current edits.
				ProjectService.SaveSolution();

				var result = default(Tuple<Dictionary<RepositoryEntry, bool>, List<string>>);
				using (var monitor = ICSharpCode.SharpDevelop.Gui.AsynchronousWaitDialog.ShowWaitDialog("Searching solution for unused repository items", true))
				{
					var progress = new Progress<RequestProgress>(p =>
					{
						// Maps server progress to a 0..1 fraction, e.g. 3 of 12 gives 0.25;
						// Progress<T> posts this to the context captured when it was created.
						monitor.Progress = ((double)p.CurValue) / p.MaxValue;
					});
					result = await GetUnusedRepoItemsAsync(monitor.CancellationToken, progress);
				}

				// Item1 holds the entries to offer and Item2 the screenshot ids as strings.
				return ShowResultsAndClean(result.Item1, result.Item2);
			}
			catch (Exception e) when (!(e is TaskCanceledException))
			{
				// Cancelling the dialog raises TaskCanceledException, which is not caught and
				// reaches the caller; any other failure is shown and yields false.
				MessageService.ShowError(e.Message, "Failed to cleanup");
				return false;
			}
		}

		private AbsoluteFilePath GetPrimaryRepoFile()
		{
			var primaryFpi = view.PrimaryFpi;
			// For a linked repository the code file sits beside the link target; otherwise
			// RepositoryUtil derives it from the view and its project.
			if (primaryFpi.IsLink)
			{
				return GetRepoCodeFile(primaryFpi.FileName);
			}
			else
			{
				return AbsoluteFilePath.FromString(RepositoryUtil.GetRepoCodeFullFileName(view, view.Project));
			}

		}

		private async Task<Tuple<Dictionary<RepositoryEntry, bool>, List<string>>> GetUnusedRepoItemsAsync(System.Threading.CancellationToken cancellation, IProgress<RequestProgress> progress)
		{
			var request = new GetUnusedRepoItemsRequest(GetPrimaryRepoFile().Value, progress)
			{
				Buffer = TryGetBuffer(),
				DependentRepoCodeFiles = GetLocalyGeneratedRepoItemFiles().Select(fpi => fpi.FileName).ToList(),
				Ignored = GetRepoItemsUsedInRecordings()
			};

			var response = await server.SendRequestAsync<RepoItemsResponse>("/unusedrepoitems", request, cancellation).ConfigureAwait(false);
			// Returned ids are matched against repoToClean; unknown ids are dropped, and
			// SingleOrDefault throws if two entries share an id.
			var itemsFlat = response
				.RepoItems
				.Select(ri => repoToClean.AllEntries.SingleOrDefault(e => e.Id == ri))
				.Where(e => e != null)
				.ToList();

			// True marks entries the server reported; entries added below only as ancestors or
			// screenshot owners get false. ToDictionary throws if two ids map to the same entry.
			var resultItems = itemsFlat.ToDictionary(i => i, _ => true);

			// Adds each ancestor folder of e, but not e itself.
			void AddWithParentsIfNew(RepositoryEntry e)
			{
				var f = e.ParentFolder;
				while (f != null)
				{
					AddIfNew(f);
					f = f.ParentFolder;
				}
			}

			void AddIfNew(RepositoryEntry re)
			{
				if (!resultItems.ContainsKey(re))
				{
					var isDependent = itemsFlat.Contains(re);
					resultItems[re] = isDependent;
				}
			}

			foreach (var anUnusedItem in itemsFlat)
			{
				AddWithParentsIfNew(anUnusedItem);
			}

			foreach (var sid in response.Screenshots)
			{
				var ri = repoToClean.AllItems.SingleOrDefault(anItem => anItem.Images.Any(i => new Guid(i.Value.Guid) == sid));
				if (ri != null)
				{
					AddIfNew(ri);
					AddWithParentsIfNew(ri);
				}
			}

			// Every screenshot id is passed on, including ones whose owning item was not found.
			return Tuple.Create(resultItems, response.Screenshots.Select(g => g.ToString()).ToList());
		}

		private List<FileProjectItem> GetLocalyGeneratedRepoItemFiles()
		{
			// Link items anywhere in the solution that point at the primary repository file,
			// compared case-insensitively.
			var linkedRepos = ProjectService.OpenSolution
				.Projects
				.SelectMany(p => p.Items.OfType<FileProjectItem>())
				.Where(fpi => fpi.IsLink && view.PrimaryFpi.FileName.Equals(fpi.FileName, StringComparison.OrdinalIgnoreCase))
				.ToList();

			// Source files that depend on one of those links, i.e. code generated for the linked
			// copies.
			return ProjectService.OpenSolution
				.Projects
				.SelectMany(p => p.Items.OfType<FileProjectItem>())
				.Where(fpi => fpi.FileName.IsSourceFile() && linkedRepos.Any(lri => fpi.IsFileDependentUpon(lri)))
				.ToList();
		}

		private Dictionary<string, IEnumerable<Guid>> GetRepoItemsUsedInRecordings()
		{
			var result = new HashSet<DocId>();
			foreach (var p in ProjectService.OpenSolution
					.Projects
					.SelectMany(p => p.Items.OfType<FileProjectItem>(), (p, i) => new { project = p, fpi = i })
					.Where(t => t.fpi.IsRecording)
					.Select(t => new
					{
						project = t.project,
						recording = RecordTable.CreateFromFile(t.fpi.FileName)
					})
					.Where(t => t.recording.Repository != null))
			{
				var repoCodeFile = Path.Combine(p.project.Directory, RepositoryUtil.GetRepositoryCodeFileName(p.recording, p.project));
				var recording = RecordTable.CreateFromFile(p.recording.FileName);
				// An embedded repository comes with the recording; otherwise the referenced file
				// is loaded so bound items can be resolved.
				recording.Repository = recording.IsRepositoryEmbedded ? recording.Repository : ElementRepository.CreateFromFile(recording.Repository.FileName);
				var ids = recording.GetBoundRepositoryItems().Select(ri => ri.Id);
				// The HashSet drops duplicate (code file, id) pairs when recordings share items
				// before ToRequestDict converts them into the request's per-file form.
				result.AddAll(ids.Select(i => new DocId(repoCodeFile, i)));
			}

			return DocId.ToRequestDict(result);
		}

		private AbsoluteFilePath GetRepoCodeFile(string repoFilePath)
		{
			// Prefers the .cs file and falls back to .vb without checking that it exists, e.g.
			// Repo.rxrep gives Repo.cs if present, else Repo.vb.
			var vbCode = AbsoluteFilePath.FromString(repoFilePath.ChangeFileExtension(FileExtension.FromString(".vb")));
			var csCode = AbsoluteFilePath.FromString(repoFilePath.ChangeFileExtension(FileExtension.FromString(".cs")));
			if (!fileSvc.File.Exists(csCode))
			{
				return vbCode;
			}
			else
			{
				return csCode;
			}
		}

		private string TryGetBuffer()
		{
			try
			{
				// Any read failure yields null, so the request goes out without a buffer.
				return fileSvc.File.ReadAllText(GetPrimaryRepoFile());
			}
			catch
			{
				return null;
			}
		}
	}
}
