/*
 * Hooks the IDE's file, project, solution and tree-node events so that Git tracks project files
 * and the project browser shows their status. Run subscribes the handlers, and many of them act
 * only while Git is the current source control: they stage new or renamed files, remove deleted
 * ones and refresh browser nodes once each Git call reports back. When a solution or project
 * appears inside an existing working copy, its files are collected and staged. The source control
 * wizard can clone a repository and open its solution, or create a repository at the common folder
 * of the open solution's files.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Libs;

namespace ICSharpCode.GitAddIn
{
	/// <summary>
	/// This class registers all events with state
	/// </summary>
	public class RegisterEventsCommand : AbstractCommand
	{
		/// <summary>
		/// Node handlers tried in order against each refreshed tree node. A solution node also
		/// drops its cached Git status before its overlay is queued, so the icons are recomputed
		/// from fresh data. Any other node type falls through to the Else case.
		/// </summary>
		private static readonly IList<IMatcher> updateTreeNodeCases =
			RxCondition.Cases(RxCondition.Case<SolutionNode>.Do(ClearCacheAndUpdateOverlay),
				RxCondition.Case<DirectoryNode>.Do(OverlayIconManager.Enqueue),
				RxCondition.Case<FileNode>.Do(OverlayIconManager.Enqueue),
				RxCondition.Case<SolutionItemNode>.Do(OverlayIconManager.Enqueue),
				RxCondition.Else.Default());
		
		/// <summary>
		/// The same instance is added to SourceControlInfos and compared by reference in the wizard
		/// handler, so it must stay a single shared object.
		/// </summary>
		private static readonly GitInfo GitInfo = new GitInfo();
		/// <summary>
		/// Files with these suffixes are left out whenever solution or project items are collected
		/// for staging.
		/// </summary>
		private static readonly List<string> ExcludeFileExtensions = new List<string>() { ".dll" };
		
		/// <summary>
		/// Executes the command and Registers all events
		/// </summary>
		public override void Run()
		{
			// Directory renames are ignored; only a single file's rename is mirrored in Git.
			FileService.FileRenamed += (sender, e) => { if (IsGitControlled && !e.IsDirectory) RenameFile(e.SourceFile, e.TargetFile); };
			FileUtility.FileSaved += ((sender, e) => { if (IsGitControlled && IsInWorkingCopy(e.FileName)) SourceControlUtil.UpdateProjectBrowserNode(e.FileName); });
			AbstractProjectBrowserTreeNode.OnNodeRefreshed += TreeNodeCreated;
			CustomRun();
		}
		
		private static void ClearCacheAndUpdateOverlay(SolutionNode sn)
		{
			GitSourceControl.Instance.ClearStatusCache(sn.Solution.FileName);
			OverlayIconManager.Enqueue(sn);
		}
		
		private static void AddFile(string fileName)
		{
			Git.Add(fileName, (exitcode) => SourceControlUtil.UpdateProjectBrowserNode(fileName));
		}
		
		private void AddFiles(string[] files)
		{
			Git.AddFiles(files, (exitcode) => SourceControlUtil.UpdateProjectBrowserNode(files));
		}
		
		private void RenameFile(string sourceFileName, string targetFileName)
		{
			// The target is staged first. The source is removed only in the callback, after the
			// add has finished, so the file is never untracked in between. The removal is posted
			// to the workbench thread.
			Git.Add(targetFileName, (int exitcode) => {
				          		WorkbenchSingleton.SafeThreadAsyncCall(RemoveFile, sourceFileName);
				          		SourceControlUtil.UpdateProjectBrowserNode(targetFileName);
				          	});
		}
		
		private void TreeNodeCreated(object sender, TreeViewEventArgs e)
		{
			RxCondition.Match(e.Node, updateTreeNodeCases);
		}
		
		private static bool IsGitControlled
		{
			get {
				return Git.IsGitSourceControlled;
			}
		}
		
		private static bool IsInWorkingCopy(string fileName)
		{
			return Git.IsInWorkingCopy(fileName);
		}
		
		private static void UpdateProjectNode(string projectPath)
		{
			if (projectPath == null)
				throw new ArgumentNullException("projectPath");
			SourceControlUtil.UpdateProjectBrowserNode(new string [] { projectPath });
		}
		
		private static string GetFileNameFromSolution(SolutionEventArgs e)
		{
			if (e.Solution == null)
				throw new ArgumentNullException("e.Solution");
			if (e.Solution.FileName == null)
				throw new ArgumentNullException("e.Solution.FileName");
			return e.Solution.FileName;
		}
		
		private static void UpdateVersionControlled(string path)
		{
			// Switches the IDE to Git only when the path lies in a working copy and Git is not
			// already active, so loading a solution inside a repository turns Git integration on.
			if (Git.IsInWorkingCopy(path) && !IsGitControlled)
				SourceControlService.CurrentSourceControl = GitSourceControl.Instance;
		}
		
		private static void Checkout(Action callback)
		{
			// The solution is opened only after the clone dialog completes. A missing clone line
			// or an open failure is logged instead of being thrown.
			GitGuiWrapper.Clone(() => {
				                    try {
				                    	SourceControlUtil.TryFindAndOpenSolution(GetLastCloneDestination());
				                    	if (callback != null)
				                    		callback();
				                    } catch(Exception e) {
				                    	LoggingService.Error("Failed to open solution after checkout.", e);
				                    }
			                    });
		}
		
		private static string GetLastCloneDestination()
		{
			// ToList reads the whole log while the reader is still open; the lazy ReadAllLines
			// would fail after disposal.
			using (StreamReader fulllog = new StreamReader(GitGuiWrapper.LogFileName, Encoding.UTF8)) {
				var lines = fulllog.ReadAllLines().ToList();
				var indexedLines = lines.Select((s, i) => new { Line = s, Index = i });
				// Last throws if the log holds no clone command; Checkout catches that exception.
				var cloneCommand = indexedLines.Where(s => s.Line.StartsWith("git.exe clone")).Last();
				// Takes the last quoted argument. For example, git.exe clone -v "src" "C:\dest"
				// splits on quotes into [git.exe clone -v , src, , C:\dest, ""]. Reversing the
				// pieces and skipping the empty tail gives C:\dest.
				var cloneDestination = cloneCommand.Line.Split('"').AsEnumerable().Reverse().Skip(1).First();
				var lastError = indexedLines.Where(l => l.Line.StartsWith("git did not exit cleanly")).LastOrDefault();
				// An error logged after the latest clone means that clone failed, so null is
				// returned instead of a folder that may not exist.
				if (lastError != null && lastError.Index > cloneCommand.Index) {
					LoggingService.Error("Clone command failed, so clone destination cannot be resolved.");
					return null;
				} else {
					return cloneDestination;
				}
			}
		}
		
		/// <summary>
		/// Gathers the solution file, its solution items, and then for every project the project
		/// file and its eligible items. The result can be staged in one call.
		/// </summary>
		private static List<string> CollectAllItemsToAdd(Solution sln)
		{
			List<string> itemsToAdd = new List<string>();
			itemsToAdd.Add(sln.FileName);
			foreach (SolutionItem sitem in sln.SolutionItems.Items) {
				string absPath = sln.GetAbsolutePath(sitem);
				if (!absPath.EndsWith(ExcludeFileExtensions))
					itemsToAdd.Add(absPath);
			}
			foreach (IProject projectInSolution in sln.Projects)
				itemsToAdd.AddRange(CollectAllItemsToAdd(projectInSolution));
			return itemsToAdd;
		}
		
		private static List<string> CollectAllItemsToAdd(IProject prj)
		{
			List<string> itemsToAdd = new List<string>();
			itemsToAdd.Add(prj.FileName);
			foreach (var pi in prj.Items)
				if (IsValidGitItem(pi))
					itemsToAdd.Add(pi.FileName);
			return itemsToAdd;
		}
		
		private static bool IsValidGitItem(ProjectItem pi)
		{
			// Only real file items count: linked files can live outside the repository, and
			// non-file items have no path to stage.
			var fpi = pi as FileProjectItem;
			return
				fpi != null &&
				!fpi.IsLink &&
				!fpi.FileName.EndsWith(ExcludeFileExtensions);
		}
		
		private void CustomRun()
		{
			ProjectService.SolutionCreated += (_, e) => {
				UpdateVersionControlled(GetFileNameFromSolution(e));
				AddSolutionToAlreadyExistingRepo(e.Solution);
			};
			ProjectService.SolutionLoaded += (_, e) => UpdateVersionControlled(GetFileNameFromSolution(e));
			ProjectService.ProjectItemAdded += (_, e) => {
				if (IsGitControlled) {
					AddFile(e.ProjectItem.FileName);
					UpdateProjectNode(e.Project.FileName);
			}};
			// Outside Git control, a project added inside an existing working copy is still
			// staged.
			ProjectService.ProjectAdded += (_, e) => {
				if (IsGitControlled)
					AddProjectToSourceControl(e.Project);
				else
					AddProjectToAlreadyExistingRepo(e.Project);
			};
			ProjectService.SolutionItemAdded += (_, e) => {
				string fileName = e.SolutionItemAbsoluteFilePath;
				AddFile(fileName);
				UpdateProjectNode(fileName);
			};
			FileService.FileRemoved += (_, e) => { if (IsGitControlled) RemoveFile(e.FileName); };
			FileService.FileCreated += (_, e) => { if (IsGitControlled && !e.IsDirectory) AddFile(e.FileName); };
			SourceControlService.SourceControlInfos.Add(GitInfo);
			SourceControlService.SourceControlWizardFinished += SourceControlService_SourceControlWizardFinished;
		}
		
		private void RemoveFile(string fileName)
		{
			Git.Remove(fileName, true, (exitcode) => SourceControlUtil.UpdateProjectBrowserNode(fileName));
		}
		
		private void SourceControlService_SourceControlWizardFinished(object sender, SourceControlService.WizardFinishedEventArgs e)
		{
			if (SourceControlService.selectedSourceControlInfo == GitInfo) {
				Action showMergeTool = () => SourceControlService.ShowMergeToolIntegrationDialog();
				switch (e.Command) {
					case SourceControlWizardCommand.Checkout:
						Checkout(showMergeTool);
						break;
					case SourceControlWizardCommand.Create:
						AddSolutionToSourceControl(showMergeTool);
						break;
				}
			}
		}
		
		private void AddSolutionToAlreadyExistingRepo(Solution sln)
		{
			if (Git.FindWorkingCopyRoot(sln.FileName) != null) {
				var itemsToAdd = CollectAllItemsToAdd(sln);
				AddFiles(itemsToAdd.ToArray());
			}
		}
		
		private void AddSolutionToSourceControl(Action callback)
		{
			Solution sln = ProjectService.OpenSolution;
			if (sln != null) {
				var itemsToAdd = CollectAllItemsToAdd(sln);
				var commonRoots = itemsToAdd.Select(i => Path.GetDirectoryName(i));
				// The repository is created at the deepest folder shared by every collected file,
				// so all of them fall inside it. Staging and the merge-tool dialog run only after
				// the repository exists.
				CreateRepoFirstIfNeeded(sln.Directory, commonRoots.FindCommonPath(@"\"), () => {
				                        	AddFiles(itemsToAdd.ToArray());
				                        	if (callback != null)
				                        		callback();
				                        });
			}
		}
		
		private void AddProjectToAlreadyExistingRepo(IProject prj)
		{
			if (Git.FindWorkingCopyRoot(prj.FileName) != null) {
				var itemsToAdd = CollectAllItemsToAdd(prj);
				AddFiles(itemsToAdd.ToArray());
			}
		}
		
		private void AddProjectToSourceControl(IProject project)
		{
			if (project == null)
				throw new ArgumentNullException("project");
			List<string> itemsToAdd = CollectAllItemsToAdd(project);
			var commonRoots = itemsToAdd.Select(i => Path.GetDirectoryName(i));
			CreateRepoFirstIfNeeded(project.Directory, commonRoots.FindCommonPath(@"\"), () => {
			                        	AddFiles(itemsToAdd.ToArray());
			                        });
		}
		
		private void CreateRepoFirstIfNeeded(string baseDir, string newRepoDir, Action afterRepoCreation)
		{
			// With an existing repository the action runs at once on this thread. Otherwise it
			// runs in the init callback, which then activates Git and refreshes the overlays of
			// the whole solution tree.
			if (Git.FindWorkingCopyRoot(baseDir) != null) {
				afterRepoCreation();
			} else {
				Git.Init(newRepoDir, exitcode => {
					       afterRepoCreation();
					       SourceControlService.CurrentSourceControl = GitSourceControl.Instance;
					       OverlayIconManager.EnqueueRecursive(ProjectBrowserPad.Instance.SolutionNode);
				       });
			}
		}
	}
	
	internal static class StringExtensions
	{
		/// <summary>
		/// True if any suffix matches; an empty list gives false.
		/// </summary>
		public static bool EndsWith(this string s, IEnumerable<string> ends)
		{
			foreach (var end in ends)
				if (s.EndsWith(end))
					return true;
			return false;
		}
		
		/// <summary>
		/// Grows a prefix segment by segment from the longest path while every path still starts
		/// with it. For C:\a\b and C:\a\c it keeps C: and then C:\a, and stops at C:\a\b. An empty
		/// sequence makes First throw. If no first segment is shared, the result is empty.
		/// </summary>
		public static string FindCommonPath(this IEnumerable<string> paths, string separator)
		{
			string CommonPath = string.Empty;
			// The input is enumerated many times here and in the loop, so a lazy Select is
			// re-evaluated on each pass.
			List<string> SeparatedPath = paths.First(str => str.Length == paths.Max(st2 => st2.Length)).Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries).ToList();
			
			foreach (string PathSegment in SeparatedPath.AsEnumerable()) {
				if (CommonPath.Length == 0 && paths.All(str => str.StartsWith(PathSegment)))
					CommonPath = PathSegment;
				else if (paths.All(str => str.StartsWith(CommonPath + separator + PathSegment)))
					CommonPath += separator + PathSegment;
				else
					break;
			}
			
			return CommonPath;
		}
		
		/// <summary>
		/// A separator follows every element, including the last: {a, b} with "," gives "a,b,".
		/// </summary>
		public static string Flatten(this IEnumerable<string> e, string seperator)
		{
			var sb = new StringBuilder();
			foreach (string s in e)
				sb.Append(s).Append(seperator);
			return sb.ToString();
		}
	}
	
	internal static class StreamReaderExtensions
	{
		/// <summary>
		/// Lines are yielded lazily, so the reader must stay open until enumeration ends.
		/// </summary>
		public static IEnumerable<string> ReadAllLines(this StreamReader reader)
		{
			string line;
			while ((line = reader.ReadLine()) != null)
				yield return line;
		}
	}
}
