using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.SharpDevelop.Project.Commands;
using SCC = ICSharpCode.SharpDevelop.SourceControl;

namespace Ranorex.Addins
{
	/// <summary>
	/// This class provides utility methods for adding and removing SCC provider properties to MsBuild-based Ranorex projects.
	/// </summary>
	/// <remarks>
	/// This class is a static utility class - no external code should explicitly create instances of this class.
	/// </remarks>
	public class SCCProviderUtil
	{
		/// <summary>
		/// Provider name looked up in SCCProviderService when checking whether the open solution is
		/// under TFS control; it must match the registered name exactly.
		/// </summary>
		public static readonly string TfsProviderName = "Microsoft Team Foundation Server MSSCCI Provider";
		public static readonly string TfsProviderShortName = "Microsoft Team Foundation Server";

		/// <summary>
		/// These names are stored as MSBuild properties in project files, so renaming them orphans
		/// values already saved. SccProjectName and SccLocalPath are also used as prefixes for
		/// solution section entries.
		/// </summary>
		public const string SccProjectName = "RxSccProjectName";
		public const string SccLocalPath = "RxSccLocalPath";
		public const string SccAuxPath = "RxSccAuxPath";
		public const string SccProvider = "RxSccProvider";

		#region Public Utility Methods

		/// <summary>
		/// Gets the SCC provider project info.
		/// </summary>
		/// <returns>The SCC project info.</returns>
		/// <param name="solution">Solution.</param>
		public static SCCProviderProjectInfo GetProjectInfo(Solution solution)
		{
			SCCProviderProjectInfo sccProjectInfo = null;

			// A TFS binding in the solution file takes precedence; project-level provider
			// properties are consulted only when the solution has no Scc section.
			sccProjectInfo = GetTFSProjectInfo(solution);
			if (sccProjectInfo == null)
			{
				sccProjectInfo = GetSCCProviderProjectInfo(solution);
			}

			return sccProjectInfo;
		}

		/// <summary>
		/// Gets the SCC provider project info.
		/// </summary>
		/// <returns>The SCC provider project info.</returns>
		/// <param name="project">Project.</param>
		public static SCCProviderProjectInfo GetProjectInfo(MSBuildBasedProject project)
		{
			return GetProjectInfoInternal(project);
		}

		/// <summary>
		/// Sets SCC provider properties on the open solution.
		/// </summary>
		/// <param name='projectInfo'>Projectinfo.</param>
		public static void SetSCCProviderProperties(SCCProviderProjectInfo projectInfo)
		{
			// With no open solution nothing is changed and no error is raised.
			Solution solution = (Solution)ProjectService.OpenSolution;
			if (solution != null)
			{
				foreach (IProject project in solution.Projects)
				{
					MSBuildBasedProject msBuildProject = project as MSBuildBasedProject;
					if (msBuildProject != null)
					{
						SetSCCProviderProperties(msBuildProject, projectInfo);
					}
				}
			}
		}

		/// <summary>
		/// Sets Source Code Control provider properties on a project.
		/// </summary>
		/// <param name='project'>The project to change.</param>
		/// <param name='projectInfo'>The SCC Provider info.</param>
		public static void SetSCCProviderProperties(MSBuildBasedProject project, SCCProviderProjectInfo projectInfo)
		{
			// False when no solution is open or the project is null, in which case the project is
			// left untouched and not saved.
			if (IsProjectSCCControllable(project))
			{
				SCCProvider sccProvider = SourceControlService.CurrentSourceControl as SCCProvider;
				if (sccProvider == null)
				{
					throw new RanorexException("Current SCC Provider == null");
				}
				// Only the provider name is stored; GetProjectInfoInternal rebuilds the provider
				// info from this name alone.
				project.SetProperty(SccProvider, sccProvider.Name);
				project.Save();
			}
		}

		/// <summary>
		/// Clear all SCC provider information from a solution.
		/// </summary>
		/// <param name='solution'>Solution.</param>
		public static void ClearSCCProviderProperties(Solution solution)
		{
			if (solution == null)
				throw new ArgumentNullException("solution");

			foreach (IProject p in solution.Projects) {
				MSBuildBasedProject project = p as MSBuildBasedProject;
				if (project != null) {
					ClearSCCProviderProperties(project);
				}
			}
		}

		/// <summary>
		/// Clear all SCC provider information from a project.
		/// </summary>
		/// <param name='project'>Project.</param>
		public static void ClearSCCProviderProperties(MSBuildBasedProject project)
		{
			if (project == null)
				throw new ArgumentNullException("project");

			// All four properties are removed, not only the one SetSCCProviderProperties writes,
			// and the project is saved even if none were present.
			project.RemoveProperty(SccProjectName);
			project.RemoveProperty(SccLocalPath);
			project.RemoveProperty(SccAuxPath);
			project.RemoveProperty(SccProvider);
			project.Save();
		}

		#endregion

		#region Internal Utility Methods

		/// <summary>
		/// False when the current source control is not an SCCProvider, is in offline mode, or no
		/// node is selected.
		/// </summary>
		internal static bool SelectedNodeContainsFileState(params StatusKind[] states)
		{
			SCCProvider currentSccProvider = SourceControlService.CurrentSourceControl as SCCProvider;
			if (currentSccProvider != null && !currentSccProvider.OfflineMode) {
				var focusedTreeFileName = SourceControlUtil.GetSelectedNodeFileName();
				if (focusedTreeFileName != null) {
					return ContainsFileStates(currentSccProvider, new[]{ focusedTreeFileName }, states);
				}
			}
			return false;
		}

		/// <summary>
		/// True if any selected file has one of the states; false for an empty selection, offline
		/// mode or a non-SCCProvider source control.
		/// </summary>
		internal static bool SelectedNodesContainsFileState(params StatusKind[] states)
		{
			SCCProvider currentSccProvider = SourceControlService.CurrentSourceControl as SCCProvider;
			if (currentSccProvider != null && !currentSccProvider.OfflineMode) {
				var focusedTreeFileNames = SourceControlUtil.GetSelectedNodeFileNames();
				if (focusedTreeFileNames.Length != 0) {
					return ContainsFileStates(currentSccProvider, focusedTreeFileNames, states);
				}
			}
			return false;
			}
		
		/// <summary>
		/// Returns on the first file whose status is one of the states. An empty file list or empty
		/// states gives false.
		/// </summary>
		internal static bool ContainsFileStates(AbstractSourceControl sourceControl, string[] fileNames, params StatusKind[] states)
		{
			foreach (string fileName in fileNames) {
				StatusKind fileSccStatus = sourceControl.GetStatus(fileName, true);
					
				// With the modified check disabled, NotStaged counts as Modified, so a caller
				// asking for Modified also matches unstaged files.
				if (!SCCOptions.EnableFileModifiedCheck && fileSccStatus == StatusKind.NotStaged) {
					fileSccStatus = StatusKind.Modified;
				}
				
				foreach (var state in states) {
					if (state == fileSccStatus) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Solution nodes and solution items with a location qualify even when no solution is open;
		/// every other node depends on its project.
		/// </summary>
		internal static bool IsNodeSCCControllable(AbstractProjectBrowserTreeNode node)
		{
			if (node == null) {
				return false;
			}
			
			if (node is SolutionNode) {
				return true;
			}
			
			if (node is SolutionItemNode && ((SolutionItemNode)node).SolutionItem.Location != null) {
				return true;
			}
			
			return IsProjectSCCControllable(node.Project);
		}

		/// <summary>
		/// Any non-null project qualifies while a solution is open; the project type is not
		/// checked.
		/// </summary>
		internal static bool IsProjectSCCControllable(IProject project)
		{
			if (ProjectService.OpenSolution == null || project == null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Called internally when changes to the file system require a re-sync of the TFS view.
		/// </summary>
		/// <param name='fileNames'>
		/// filename(s) to be updated.
		/// </param>
		internal static void UpdateProjectBrowserNodeNoStatusUpdate(string[] fileNames)
		{
			if (SourceControlService.CurrentSourceControl == null) {
				return;
			}
			SourceControlUtil.UpdateProjectBrowserNodeInternal(fileNames);
		}
		#endregion

		#region Private and Helper Methods

		/// <summary>
		/// Gets the SCC provider project info.
		/// </summary>
		/// <returns>The SCC provider project info.</returns>
		/// <param name="solution">Solution.</param>
		static SCCProviderProjectInfo GetSCCProviderProjectInfo(Solution solution)
		{
			// The first MSBuild project carrying an RxSccProvider property wins; later projects
			// are not read.
			foreach (IProject p in solution.Projects)
			{
			MSBuildBasedProject project = p as MSBuildBasedProject;
				if (project != null)
				{
					SCCProviderProjectInfo sccProjectInfo = GetProjectInfoInternal(project);
					if (sccProjectInfo != null)
						return sccProjectInfo;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the SCC provider project info on a project level.
		/// </summary>
		/// <returns>The SCC provider project info.</returns>
		/// <param name="project">Project.</param>
		static SCCProviderProjectInfo GetProjectInfoInternal(MSBuildBasedProject project)
		{
				// Stays null when the project is null or has no provider property, so callers can
				// tell "unbound" from "bound".
				SCCProviderProjectInfo sccProjectInfo = null;

			if (project != null)
				{
				//The calls to GetProperty will return null if the property is not in the project.
				// Therefore, we have to check for null before pushing values in our DTO.
				string providerName = project.GetProperty(null, null, SccProvider);
				if (providerName != null)
				{
					GetOrCreateProjectInfo(ref sccProjectInfo).ProviderInfo = SCCProviderService.GetSCCProviderInfo(providerName);
				}
			}

			return sccProjectInfo;
		}

		static SCCProviderProjectInfo GetOrCreateProjectInfo(ref SCCProviderProjectInfo projectInfo)
		{
			if (projectInfo == null)
			{
				projectInfo = new SCCProviderProjectInfo();
			}
			return projectInfo;
		}

		/// <summary>
		/// Null only when no section holds an Scc entry. Once such a section has items, an info
		/// object is returned even if no entry name matches. For entries RxSccProjectName0=A and
		/// RxSccProjectName1=B, ProjectName ends as B. LocalPath keeps the first non-empty value.
		/// </summary>
		static TFSProjectInfo GetTFSProjectInfo(Solution solution)
		{
			TFSProjectInfo tfsProjectInfo = null;

			ProjectSection sccSection = GetSccSection(solution);

			if (sccSection != null)
			{
				foreach (SolutionItem entry in sccSection.Items)
				{
					if (tfsProjectInfo == null)
					{
						tfsProjectInfo = new TFSProjectInfo(solution);
					}
					if (entry.Name.StartsWith(SccProjectName) || entry.Name.StartsWith("SccProjectName"))
					{
						tfsProjectInfo.ProjectName = entry.Location;
					}
					if (String.IsNullOrEmpty(tfsProjectInfo.LocalPath) &&   // LocalPath should only be initialized once
					    (entry.Name.StartsWith(SccLocalPath) || entry.Name.StartsWith("SccLocalPath")))
					{
						tfsProjectInfo.LocalPath = entry.Location;
					}
				}
			}

			return tfsProjectInfo;
		}

		/// <summary>
		/// Returns the first section that has any entry starting with "Scc"; later sections are
		/// ignored.
		/// </summary>
		static ProjectSection GetSccSection(Solution solution)
		{
			foreach (ProjectSection section in solution.Sections)
			{
				foreach (SolutionItem entry in section.Items)
				{
					if (entry.Name.StartsWith("Scc"))
					{
						return section;
					}
				}
			}

			return null;
		}

		#endregion
	}
}
