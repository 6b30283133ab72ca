/*
 * Static helpers for element repository files in the IDE. They derive generated code file names
 * for repository and recording files, and find the editor view that has a repository open, loading
 * the file from disk when no view has it. They also keep repository project items consistent:
 * unique ids, dependent bindings, one default repository per project, and image store companions.
 * Shared state lives in project item metadata ("repoid", "reporootid", "imageblob") and in the
 * project property "projectdefaultrepository". SetRepositoryAsDefault writes that property and
 * FindDefaultRepoFpi reads it back by item id. Copy, link, embed and merge paths reuse the same
 * lookup helpers.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Controls.Repository;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Button = System.Windows.Forms.Button;
using Control = System.Windows.Forms.Control;
using MessageBox = System.Windows.Forms.MessageBox;
using ProjectItem = ICSharpCode.SharpDevelop.Project.ProjectItem;
using SharpSolution = ICSharpCode.SharpDevelop.Project.Solution;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Repository Util methods
	/// </summary>
	public class RepositoryUtil
	{
		/// <summary>
		/// Compared against repository item ids in FixLegacyRepoFpiId: an item carrying this id is
		/// given a freshly generated id and is then made the default repository of its project.
		/// </summary>
		public const string GlobalRepositoryId = "49f0df9c-b88c-4764-aa93-76d5ce30b1a9";

		/// <summary>
		/// Gets the repository code full filename.
		/// </summary>
		/// <param name="ownerFileName">Name of the owner file.</param>
		/// <param name="p">The p.</param>
		/// <returns></returns>
		public static string GetRepositoryCodeFileName(string ownerFileName, IProject p)
		{
			// The message names the owner file as 'repositoryFileName'. Either argument missing
			// throws ArgumentNullException instead of returning null.
			if (p == null || (string.IsNullOrEmpty(ownerFileName)))
			{
				throw new ArgumentNullException("The 'IProject' or 'repositoryFileName' is null");
			}

			// The extension comes from the project's language and already contains its leading
			// dot, since the next lines append it directly.
			string languageExt = CodeGenUtil.MapLanguageToFileExt(p.Language);
			string repoFileFullName;
			// Only the bare file name is produced, because GetFileNameWithoutExtension drops the
			// directory. With a languageExt of ".cs", a repository file "Shop" plus the repository
			// extension becomes "Shop.cs". Any other owner, e.g. "Login.abc", becomes
			// "Login.Repository.cs".
			if (IsRepositoryFile(ownerFileName))
			{
				repoFileFullName = Path.GetFileNameWithoutExtension(ownerFileName) + languageExt;
			}
			else
			{
				repoFileFullName = Path.GetFileNameWithoutExtension(ownerFileName)
				+ "." + "Repository" + languageExt;
			}
			// CodeGenUtil.FixCodeFileName receives the name by ref and may replace it before it is
			// returned.
			CodeGenUtil.FixCodeFileName(p, ref repoFileFullName);
			return repoFileFullName;
		}

		/// <summary>
		/// Gets the repository code file name.
		/// </summary>
		/// <param name="recordTable">The record table.</param>
		/// <param name="p">The p.</param>
		/// <returns></returns>
		public static string GetRepositoryCodeFileName(RecordTable recordTable, IProject p)
		{
			if (p == null)
			{
				return null;
			}
			string codeFileName = null;
			// An embedded repository has no file of its own, so its code name is derived from the
			// recording file and gets the ".Repository" infix. An external one uses the repository
			// file name.
			if (!recordTable.IsRepositoryEmbedded)
			{
				// external repositories
				codeFileName = GetRepositoryCodeFileName(recordTable.Repository.FileName, p);
			}
			else
			{
				// embedded repositories
				codeFileName = GetRepositoryCodeFileName(recordTable.FileName, p);
			}
			return codeFileName;
		}

		/// <summary>
		/// Asks ProjectUtil for the target project and folder, instantiates the repository file
		/// template there and returns the first created item flagged as a repository. It returns
		/// null if no target is available, the template cannot be loaded or no repository item was
		/// created.
		/// </summary>
		public static FileProjectItem AddNewRepositoryItem()
		{
			string destPath;
			IProject p;
			ProjectUtil.GetAddModuleProjectAndDestPath(out p, out destPath);

			if (p == null || destPath == null)
			{
				return null;
			}

			// The template lives under the Templates\Files folder of the directory reported by
			// GetAlvoViaDir.
			string templateFilePath = SharpDevelopHelper.GetAlvoViaDir()
				+ "\\Templates\\Files\\repository.xft";

			FileTemplate template = null;
			try
			{
				template = new FileTemplate(templateFilePath);
			}
			catch (Exception ex)
			{
				MessageService.ShowError("Error loading template file " + templateFilePath + ":\n" + ex.Message);
			}

			if (template == null)
			{
				return null;
			}

			// Every item the template creates is added to the project, but only the first
			// repository item is returned to the caller.
			foreach (FileProjectItem fpi in ProjectUtil.AddNewProjectItems(template, p, destPath))
			{
				if (fpi != null && fpi.IsRepository)
				{
					return fpi;
				}
			}
			return null;
		}

		/// <summary>
		/// An item already registered for the file in this project is returned unchanged, so
		/// repeated calls never add duplicates.
		/// </summary>
		public static FileProjectItem AddRepositoryToProject(string repoFileName, IProject project, DirectoryNode targetNode)
		{
			FileProjectItem repoFpi = project.FindFile(repoFileName);
			if (repoFpi != null)
			{
				return repoFpi;
			}
			// Without a target node the file goes under the project node itself. If that node
			// cannot be found either, null is returned.
			if (targetNode == null)
			{
				targetNode = ProjectUtil.GetProjectNode(project);
			}
			if (targetNode != null)
			{
				// No source project is passed and the link flag is false, so the file is added as
				// a regular item. The boolean result of MoveCopyOrUpdate is not checked here;
				// TargetFpi is returned as it is.
				FileCopyHandler copyHandler = FileCopyHandler.Create(targetNode, repoFileName, null, false, false, true);
				FileCopyHandler.MoveCopyOrUpdate(copyHandler);
				return copyHandler.TargetFpi;
			}
			return null;
		}

		/// <summary>
		/// Prefers the id of a repository held by an open editor, which can differ from the saved
		/// file. Otherwise it reads the id attribute of a "repository" element straight from the
		/// file. Exceptions are logged and give null.
		/// </summary>
		public static string ResolveRepoID(string fileName)
		{
			try
			{
				var openedRepository = GetOpenedRepository(fileName, null);
				if (openedRepository != null)
				{
					return openedRepository.Id.ToString();
				}
				string repoIdWithinFile = XmlTools.PreviewXmlAttribute(fileName,
				new PreviewXmlData("repository", "id"));
				return repoIdWithinFile;
			}
			catch (Exception ex)
			{
				LoggingService.Error(ex);
			}
			return null;
		}

		/// <summary>
		/// Same lookup order as ResolveRepoID, but it yields the root folder id, taken from the
		/// open repository or from the "rootfolder" element's id attribute.
		/// </summary>
		public static string ResolveRootFolderID(string fileName)
		{
			try
			{
				var openedRepository = GetOpenedRepository(fileName, null);
				if (openedRepository != null)
				{
					return openedRepository.RootFolder.Id.ToString();
				}
				string rootFolderIdWithinFile = XmlTools.PreviewXmlAttribute(fileName,
					new PreviewXmlData("rootfolder", "id"));
				return rootFolderIdWithinFile;
			}
			catch (Exception ex)
			{
				LoggingService.Error(ex);
			}
			return null;
		}

		/// <summary>
		/// Ensures the repository FPI identifier consistency.
		/// </summary>
		public static void EnsureRepositoryFpiIdConsistency()
		{
			// Order matters. Ids are normalized first, because the default repository property and
			// the recording bindings resolved afterwards both refer to repository items by id.
			var repoFpis = FpiUtil.FindAllRepoFpis();

			// resolve legacy identifier
			foreach (FileProjectItem repoFpi in repoFpis)
			{
				FixLegacyRepoFpiId(repoFpi);
			}

			UpdateDefaultProjectRepositories();

			// Existing unresolved-reference tasks are removed before every recording in the
			// solution is passed to the resolver again.
			UnresolvedRepoReferenceTask.RemoveAll();

			foreach (FileProjectItem recFpi in FpiUtil.FindAllRecFpis())
			{
				RepositoryReferenceResolver.Instance.TryResolve(recFpi);
			}
		}

		public static ElementRepository GetOrOpenRepository(string fileName)
		{
			try
			{
				// The wasOpen flag is discarded. Anything that escapes the overload is logged and
				// recorded as a file error for this file, and null is returned.
				bool wasOpen;
				return GetOrOpenRepository(fileName, out wasOpen);
			}
			catch (Exception ex)
			{
				FileErrorTask.AddFileError(fileName, "Unable to load repository from file '{0}'.", ex);

				LoggingService.Error(ex);
			}
			return null;
		}

		public static ElementRepository OpenRepositoryFromFile(string repoFileName)
		{
			// Reads only the file on disk and consults no open editor, so unsaved changes in an
			// open view are not included.
			return ElementRepository.CreateFromFile(repoFileName);
		}

		/// <summary>
		/// Gets the or open repository.
		/// </summary>
		/// <param name="fileName">Name of the repo file.</param>
		/// <param name="wasOpen">if set to <c>true</c> [was open].</param>
		/// <returns></returns>
		public static ElementRepository GetOrOpenRepository(string fileName, out bool wasOpen)
		{
			// Only existing files with the repository extension qualify, and only after the
			// workbench has loaded. In every other case the result is null with wasOpen false.
			if (File.Exists(fileName) && IsRepositoryFile(fileName))
			{
				if (WorkbenchSingleton.WorkBenchLoaded)
				{
					try
					{
						ElementRepository repo = null;
						bool wasOpenLocal = false;
						// The view lookup runs through SafeThreadCall on the workbench thread.
						// Results go into locals because C# lambdas cannot capture out parameters.
						WorkbenchSingleton.SafeThreadCall(() =>
						{
							var rpvc = GetOpenedRepositoryViewContent(fileName, null);
							// A view counts as open only if neither the view nor its WinForms
							// control is disposed or disposing. A control that is null or not a
							// Control counts as not disposing.
							if ((rpvc != null) && (!rpvc.IsDisposed && !((rpvc.Control as System.Windows.Forms.Control)?.Disposing ?? false)))
							{
								wasOpenLocal = true;
								repo = rpvc.Repository;
							}
						});
						wasOpen = wasOpenLocal;
						if (wasOpen)
						{
							return repo;
						}
						// When no live view holds the repository, a separate instance is loaded
						// from disk. If loading throws, the error is recorded and execution falls
						// through to the null result below.
						return OpenRepositoryFromFile(fileName);
					}
					catch (Exception ex)
					{
						FileErrorTask.AddFileError(fileName, "Unable to load repository from file '{0}'.", ex);
						LoggingService.Error(ex);
					}
				}
			}
			wasOpen = false;

			return null;
		}

		public static ElementRepository GetOpenedRepository(string fileName, IViewContent caller)
		{
			// Convenience overload that throws away the editor's undo stack.
			UndoStack<ElementRepository, ElementRepository.Memento> _undoStackIgnored = null;
			return GetOpenedRepository(fileName, caller, out _undoStackIgnored);
		}

		/// <summary>
		/// Gets the opened repository.
		/// </summary>
		/// <param name="fileName">Name of the repository file.</param>
		/// <param name="caller">The caller.</param>
		/// <param name="undoStack">The undo stack of the repository editor.</param>
		/// <returns></returns>
		public static ElementRepository GetOpenedRepository(string fileName, IViewContent caller, out UndoStack<ElementRepository, ElementRepository.Memento> undoStack)
		{
			// Both outputs stay null when no view other than the caller has the file open. The
			// undo stack is the one of the view's RepositoryEditor.
			undoStack = null;
			var viewContent = GetOpenedRepositoryViewContent(fileName, caller);
			if (viewContent != null)
			{
				undoStack = viewContent.RepositoryEditor.UndoStack;
				return viewContent.Repository;
			}
			return null;
		}

		/// <summary>
		/// Matches the repository Id of each primary view and returns the view itself, not the
		/// repository. Only primary view contents are searched.
		/// </summary>
		public static AbstractViewContentWithRepository GetOpenedRepository(Guid guid)
		{
			foreach (IViewContent viewContent in WorkbenchSingleton.Workbench.PrimaryViewContents)
			{
				var rpvc = viewContent as AbstractViewContentWithRepository;
				if (rpvc != null && rpvc.Repository.Id == guid)
				{
					return rpvc;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds all associated recording files (FPI).
		/// And gets all opened <see cref="RepositoryViewContent" />.
		/// </summary>
		/// <param name="repo">The repo.</param>
		/// <returns></returns>
		public static List<string> FindAssociatedRecordingFiles(ElementRepository repo)
		{
			List<string> associatedRecFiles = new List<string>();

			// An embedded repository belongs to exactly one recording, the open view's primary
			// file, so only that file is listed.
			var latestRpvc = GetOpenedRepositoryOrRecorderViewContent(repo);

			// embedded repo?
			if (latestRpvc != null && latestRpvc.IsRepositoryEmbedded)
			{
				associatedRecFiles.Add(latestRpvc.PrimaryFileName);
			}
			else if (!repo.IsInternal)
			{
				foreach (FileProjectItem repoFpi in FpiUtil.FindAllFileProjectItems(repo.FileName))
				{
					foreach (FileProjectItem recFpi in FpiUtil.FindAllDependentRecFpis(repoFpi))
					{
						if (recFpi.IsRecording)
						{
							associatedRecFiles.Add(recFpi.FileName);
						}
					}
				}
			}

			return associatedRecFiles;
		}

		public static AbstractViewContentWithRepository GetOpenedRepositoryOrRecorderViewContent(ElementRepository repo)
		{
			// Matches by reference to the given repository instance and skips disposed views. It
			// accepts any AbstractViewContentWithRepository, unlike the overload taking only an
			// ElementRepository further below.
			foreach (IViewContent viewContent in WorkbenchSingleton.Workbench.PrimaryViewContents)
			{
				var rpvc = viewContent as AbstractViewContentWithRepository;
				if (rpvc != null && !rpvc.IsDisposed && rpvc.Repository == repo)
				{
					return rpvc;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the opened repository\
		/// and
		/// Gets the opened <see cref="RepositoryViewContent" />.
		/// </summary>
		/// <param name="fileName">Name of the repository file.</param>
		/// <param name="caller">The caller.</param>
		/// <returns></returns>
		public static AbstractViewContentWithRepository GetOpenedRepositoryViewContent(string fileName, IViewContent caller)
		{
			// returnOnFind is true, so the list holds at most one view, and the first match wins.
			var rpVCList = GetOpenedRepositoryViewContents(fileName, caller, true);
			if (rpVCList.Count > 0)
			{
				return rpVCList[0];
			}
			return null;
		}

		/// <summary>
		/// Gets the opened repository view content.
		/// </summary>
		/// <param name="fileName">Name of the repository file.</param>
		/// <param name="caller">The caller.</param>
		/// <param name="returnOnFind">retrun on next find</param>
		/// <returns></returns>
		public static IList<AbstractViewContentWithRepository> GetOpenedRepositoryViewContents(string fileName, IViewContent caller, bool returnOnFind)
		{
			// An empty list is returned for an empty name, a file that does not exist, or a file
			// that is not open.
			var rpTypeVCList = new List<AbstractViewContentWithRepository>();

			if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
			{
				try
				{
					OpenedFile openedFile = FileService.GetOpenedFile(fileName);
					if (openedFile != null)
					{
						foreach (IViewContent viewContent in openedFile.RegisteredViewContents)
						{
							// The caller's own view is skipped, so a view can look for other views
							// of the same file.
							if (caller == null || viewContent != caller)
							{
								var rpvc = viewContent as AbstractViewContentWithRepository;
								if (rpvc != null)
								{
									rpTypeVCList.Add(rpvc);
									if (returnOnFind)
									{
										break;
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Lookup errors are logged, and whatever was collected so far is still
					// returned.
					LoggingService.Error(ex);
				}
			}

			return rpTypeVCList;
		}

		/// <summary>
		/// Gets the repository by viewing content.
		/// </summary>
		/// <param name="viewContent">Content of the view.</param>
		/// <returns></returns>
		public static RepositoryEditor GetRepositoryByViewContent(IViewContent viewContent)
		{
			// Unlike GetRepositoryEditorByViewContent, this requires the view to be undisposed and
			// its control to exist.
			var rpvc = viewContent as AbstractViewContentWithRepository;
			if (rpvc != null && !rpvc.IsDisposed && rpvc.Control != null)
			{
				return rpvc.RepositoryEditor;
			}
			return null;
		}

		/// <summary>
		/// Gets the repository root identifier.
		/// </summary>
		/// <param name="repoFpi">The repository FPI.</param>
		/// <returns></returns>
		public static string GetRepoRootId(FileProjectItem repoFpi)
		{
			// Only repository items carry "reporootid". Any other item yields an empty string, and
			// the setter below leaves it untouched.
			if (FpiUtil.IsRepoFpi(repoFpi))
			{
				return repoFpi.GetMetadata("reporootid");
			}
			return string.Empty;
		}

		/// <summary>
		/// Sets the repository root identifier.
		/// </summary>
		/// <param name="repoFpi">The repository FPI.</param>
		/// <param name="repoId">The repo identifier.</param>
		public static void SetRepoRootId(FileProjectItem repoFpi, string repoId)
		{
			if (FpiUtil.IsRepoFpi(repoFpi))
			{
				repoFpi.SetMetadata("reporootid", repoId);
			}
		}

		/// <summary>
		/// Gets the repository identifier.
		/// </summary>
		/// <param name="repoFpi">The repository FPI.</param>
		/// <returns></returns>
		public static string GetRepoId(FileProjectItem repoFpi)
		{
			// "repoid" metadata follows the same rule: an empty string for non-repository items,
			// and no change on set.
			if (FpiUtil.IsRepoFpi(repoFpi))
			{
				return repoFpi.GetMetadata("repoid");
			}
			return string.Empty;
		}

		/// <summary>
		/// Sets the repository identifier.
		/// </summary>
		/// <param name="repoFpi">The repository FPI.</param>
		/// <param name="repoId">The repo identifier.</param>
		public static void SetRepoId(FileProjectItem repoFpi, string repoId)
		{
			if (FpiUtil.IsRepoFpi(repoFpi))
			{
				repoFpi.SetMetadata("repoid", repoId);
			}
		}

		/// <summary>
		/// Gets the or add default repository.
		/// </summary>
		/// <param name="prj">The project to search default repository for.</param>
		/// <returns></returns>
		public static FileProjectItem GetOrAddDefaultRepository(IProject prj)
		{
			if (prj == null)
			{
				return null;
			}

			// Uses the stored default, or promotes the only repository of the project. If neither
			// gives an item, a new global repository is created in the project root, because the
			// subfolder is empty.
			var repoFpi = GetOrSetDefaultRepository(prj);
			if (repoFpi == null)
			{
				// we have to create a new one
				repoFpi = CreateAndAddGlobalRepository(prj, "");
			}
			return repoFpi;
		}

		public static bool IsDefaultRepository(FileNode fileNode)
		{
			// Compares file names with FileUtility.IsEqualFileName against the item that the
			// project property points to. A node without a project is never the default.
			if (fileNode != null && fileNode.Project != null)
			{
				var defaultRepoFpi = FindDefaultRepoFpi(fileNode.Project);
				return defaultRepoFpi != null && FileUtility.IsEqualFileName(defaultRepoFpi.FileName, fileNode.FileName);
			}
			return false;
		}

		/// <summary>
		/// Gets the repository editor by viewContent.
		/// </summary>
		/// <param name="viewContent">Content of the view.</param>
		/// <returns></returns>
		public static RepositoryEditor GetRepositoryEditorByViewContent(IViewContent viewContent)
		{
			// Performs no disposal or control check, so it can return the editor of a view that is
			// being torn down.
			var rpvc = viewContent as AbstractViewContentWithRepository;
			if (rpvc != null)
			{
				return rpvc.RepositoryEditor;
			}
			return null;
		}

		/// <summary>
		/// Creates the repository item.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="subFolder">The sub folder.</param>
		/// <returns></returns>
		public static FileProjectItem CreateAndAddGlobalRepository(IProject project, string subFolder)
		{
			// Marshals itself onto the workbench thread and reruns there, because it touches the
			// project browser and project files.
			if (WorkbenchSingleton.InvokeRequired)
			{
				return WorkbenchSingleton.SafeThreadFunction<FileProjectItem>(() =>
				{
					return CreateAndAddGlobalRepository(project, subFolder);
				});
			}

			// The template is read from InternalTemplates\globalrepository.xft under the directory
			// reported by GetAlvoViaDir.
			FileTemplate template = new FileTemplate(Path.Combine(
				SharpDevelopHelper.GetAlvoViaDir(),
				"InternalTemplates",
				"globalrepository.xft"));

			string repoFileFullName;
			// ParseTemlate reports the full file name the template would create, which is checked
			// before anything is written.
			ProjectUtil.ParseTemlate(project, template, subFolder, out repoFileFullName);

			FileProjectItem repoFpi = null;

			// An existing file on disk is registered in the project rather than recreated from the
			// template, so its contents are kept.
			if (File.Exists(repoFileFullName))
			{
				ProjectNode prjNode = ProjectUtil.ProjectBrowserControl.FindProjectNode(project, false);
				// Items can only be added under a node shown in the project browser.
				// FindAndSelectProjectNode makes the node available and also changes the browser
				// selection.
				if (prjNode == null)
				{
					// we have to show project node because we don't have any tools
					// to add items on them initial (after solution load)
					prjNode = ProjectUtil.ProjectBrowserControl.FindAndSelectProjectNode(project);
				}

				repoFpi = AddRepositoryToProject(repoFileFullName, project, prjNode);
			}
			else
			{
				repoFpi = ProjectUtil.CreateAndAddFileToProjFromTemplate(project, template, subFolder);
			}

			// The result becomes the project default in both branches. A null item is ignored by
			// SetRepositoryAsDefault.
			SetRepositoryAsDefault(repoFpi);

			return repoFpi;
		}

		/// <summary>
		/// Resolves the FPI repository identifier.
		/// </summary>
		/// <param name="repoFpi">The repository FPI to resolve.</param>
		/// <returns></returns>
		public static string FixLegacyRepoFpiId(FileProjectItem repoFpi)
		{
			if (repoFpi == null)
			{
				return null;
			}

			if (!repoFpi.IsRepository)
			{
				return null;
			}

			try
			{
				// Stays null unless one of the checks below demands a new id. All the checks
				// assign the same kind of fresh Guid.
				string generateNewId = null;

				// An item whose id is this placeholder literal always receives a generated id.
				if (repoFpi.IdGuid == "{GUID:0}")
				{
					generateNewId = Guid.NewGuid().ToString();
				}

				/*
				 * Mitigating legacy project item format
				 */
				var project = repoFpi.Project;
				// Older items marked themselves default through this metadata. It is removed, and
				// a "true" value is moved to the project-level property.
				string legacyIsDefLocalRepo = repoFpi.GetMetadata("projectdefaultrepository");
				if (!string.IsNullOrEmpty(legacyIsDefLocalRepo))
				{
					repoFpi.RemoveMetadata("projectdefaultrepository");

					if (legacyIsDefLocalRepo == "true")
					{
						SetRepositoryAsDefault(repoFpi);
					}
				}

				//ensure GlobalRepositoryId is unique
				if (repoFpi.IdGuid == GlobalRepositoryId)
				{
					generateNewId = Guid.NewGuid().ToString();
				}

				//ensure ID is unique
				if (generateNewId == null && FpiUtil.FindAllRepoFpisByID(repoFpi.IdGuid).Count > 1)
				{
					generateNewId = Guid.NewGuid().ToString();
				}

				if (generateNewId != null)
				{
					// The id is changed first, because UpDateBoundTo moves every dependent of the
					// old id onto the item's current id. The project is saved only when some
					// dependent actually changed.
					string oldBoundToId = repoFpi.IdGuid;

					repoFpi.IdGuid = generateNewId;
					if (UpDateBoundTo(repoFpi, oldBoundToId))
					{
						repoFpi.Project.Save();
					}
					// An item that held the global constant becomes the default under its new id,
					// because SetRepositoryAsDefault stores the id that is current at that point.
					if (oldBoundToId == GlobalRepositoryId)
					{
						SetRepositoryAsDefault(repoFpi);
					}
				}

				// Project items of repository type can't have a 'DependentUpon' value assigned, so we clear it.
				if (!string.IsNullOrEmpty(repoFpi.DependentUponID))
				{
					repoFpi.DependentUponID = string.Empty;
				}
			}
			catch (Exception ex)
			{
				LoggingService.Error(ex);
			}
			// Returns the id as it stands, including after a logged exception part way through.
			return repoFpi.IdGuid;
		}

		public static bool IsRepositoryFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}
			// Comparison ignores case. Null or empty names are never repository files.
			return Path.GetExtension(fileName).Equals("." + FileExtensions.RepositoryExtension, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Updates the bound to.
		/// </summary>
		/// <param name="repoProjItem">The descendant FPI.</param>
		/// <param name="oldBoundTo">The old bound to.</param>
		public static bool UpDateBoundTo(FileProjectItem repoProjItem, string oldBoundTo)
		{
			// Collects the project items whose DependentUponID equals oldBoundTo and points them
			// at the repository's current IdGuid. It returns true when any item changed, so the
			// caller knows to save. A null item or an exception gives false.
			try
			{
				if (repoProjItem == null)
				{
					return false;
				}
				var project = repoProjItem.Project;

				var dependentProjItems = project.FindDependentUponID(oldBoundTo);

				return UpDateBoundTo(repoProjItem, dependentProjItems, project);
			}
			catch (Exception ex)
			{
				LoggingService.Error(ex);
			}
			return false;
		}

		/// <summary>
		/// Updates the bound to.
		/// </summary>
		/// <param name="repoProjItem">The descendant FPI.</param>
		/// <param name="dependentProjItems">The dependent project items.</param>
		/// <param name="project">The project.</param>
		public static bool UpDateBoundTo(ProjectItem repoProjItem, IList<FileProjectItem> dependentProjItems, IProject project)
		{
			bool upDated = false;
			try
			{
				if (project == null || repoProjItem == null)
				{
					return false;
				}

				// Items already bound to this id and null entries are skipped, so the result
				// reports real changes only.
				string toId = repoProjItem.IdGuid;

				foreach (FileProjectItem fpi in dependentProjItems)
				{
					if (fpi != null && fpi.DependentUponID != toId)
					{
						upDated = true;
						fpi.DependentUponID = toId;
					}
				}
			}
			catch (Exception ex)
			{
				// An exception mid-loop is logged, and items changed before it stay changed with
				// the flag returned.
				LoggingService.Error(ex);
			}

			return upDated;
		}

		/// <summary>
		/// Gets the repository code full filename.
		/// </summary>
		/// <param name="openOwnerRepoView">The open owner repository view.</param>
		/// <param name="prj">The project.</param>
		/// <returns></returns>
		public static string GetRepoCodeFullFileName(AbstractViewContentWithRepository openOwnerRepoView, IProject prj)
		{
			string repositoryCodeFileName = null;
			if (prj != null && openOwnerRepoView != null)
			{
				FileProjectItem repoFpi;
				// For an internal (embedded) repository, the code item hangs off the view's
				// primary file; otherwise it hangs off the repository file. Null is returned if
				// either the project item or its dependent code item is missing.
				if (openOwnerRepoView.Repository.IsInternal)
				{
					repoFpi = prj.FindFile(openOwnerRepoView.PrimaryFileName);
				}
				else
				{
					repoFpi = prj.FindFile(openOwnerRepoView.Repository.FileName);
				}
				var repoCodeFpi = GetRepoCodeFpi(repoFpi);
				if (repoCodeFpi != null)
				{
					repositoryCodeFileName = repoCodeFpi.FileName;
				}
			}
			return repositoryCodeFileName;
		}

		internal static string GetRepoCodeFullFileName(IProject ownerProject, string ownerFileName)
		{
			// Combines the derived bare code file name with the directory logic of
			// CodeGenUtil.GetFullPathForCodeFile.
			var repoCodeFileName = GetRepositoryCodeFileName(ownerFileName, ownerProject);
			return CodeGenUtil.GetFullPathForCodeFile(ownerProject, repoCodeFileName, ownerFileName);
		}

		/// <summary>
		/// The parent item is chosen in this order: the given item, the primary item of an open
		/// primary repository view, then the recording holding an internal repository or the
		/// external repository's own item. The parent then decides which file name the image store
		/// is derived from.
		/// </summary>
		internal static string ResolveImageStoreFile(ElementRepository repo = null, FileProjectItem imageStoreParentFpi = null)
		{
			string imageStoreFileName = null;

			if (repo != null)
			{
				if (imageStoreParentFpi == null)
				{
					var rpVC = GetOpenedRepositoryViewContent(repo);
					if (rpVC != null && rpVC.HasProject)
					{
						imageStoreParentFpi = rpVC.PrimaryFpi;
					}
				}
				if (imageStoreParentFpi == null)
				{
					if (repo.IsInternal)
					{
						imageStoreParentFpi = RepositoryUtil.FindAssociatedRecordingFile(repo);
					}
					else
					{
						imageStoreParentFpi = ProjectService.FindFile(repo.FileName);
					}
				}
			}

			if (imageStoreParentFpi != null)
			{
				var imageStoreFpi = GetRepoImageFpi(imageStoreParentFpi);
				if (imageStoreFpi != null)
				{
					// use existent imagestore
					imageStoreFileName = imageStoreFpi.FileName;
				}
				else if (imageStoreParentFpi.IsRecording)
				{
					// recording dependent exists
					imageStoreFileName = GetRepoCodeFullFileName(imageStoreParentFpi.Project, imageStoreParentFpi.FileName);
				}
				else if (imageStoreParentFpi.IsRepository)
				{
					// repository is known
					imageStoreFileName = imageStoreParentFpi.FileName;
				}
			}

			// repository filename
			if (imageStoreFileName == null && repo != null)
			{
				// Without any parent item, the repository's own file name is the base.
				imageStoreFileName = repo.FileName;
			}
			imageStoreFileName = FixImageStoreFileName(imageStoreFileName);
			// The file and its browser node are set up only when both a name and a parent item are
			// known.
			if (imageStoreFileName != null && imageStoreParentFpi != null)
			{
				UpdateProjectBrowserImageStoreNode(imageStoreParentFpi.FileName, imageStoreFileName);
			}

			return imageStoreFileName;
		}

		internal static FileProjectItem GetRepoImageFpi(FileProjectItem parentFpi)
		{
			// Gives the first item depending on the parent's id that is an image store file, or
			// null. The parent must not be null.
			return ProjectService.FindDependentUponID(parentFpi.IdGuid).FirstOrDefault(depFpi => FpiUtil.IsImageStoreFile(depFpi));
		}

		/// <summary>
		/// Gets the or set default repository.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <returns></returns>
		internal static FileProjectItem GetOrSetDefaultRepository(IProject project)
		{
			// When no default is stored, the only repository in the project is promoted. With zero
			// or several repositories, none is chosen and null is returned.
			var defaultRepoFpi = FindDefaultRepoFpi(project);

			if (defaultRepoFpi == null)
			{
				var repoFpis = FpiUtil.FindAllRepoFpis(project);
				if (repoFpis.Count == 1)
				{
					defaultRepoFpi = repoFpis[0];
					SetRepositoryAsDefault(defaultRepoFpi);
				}
			}

			return defaultRepoFpi;
		}

		/// <summary>
		/// Sets the repository as the default one for the corresponding project.
		/// </summary>
		/// <param name="repoFpi">The repo FPI.</param>
		internal static void SetRepositoryAsDefault(FileProjectItem repoFpi)
		{
			// Clears the bold marker on the previous default's browser node, stores the new item's
			// id in the project property and saves the project, then bolds the new node.
			if (repoFpi != null)
			{
				var oldFpi = FindDefaultRepoFpi(repoFpi.Project);
				if (oldFpi != null)
				{
					var oldDefFileNode = ProjectBrowserPad.Instance.ProjectBrowserControl.GetNodes(oldFpi.FileName, false, oldFpi.Project).FirstOrDefault() as FileNode;
					if (oldDefFileNode != null)
					{
						oldDefFileNode.DrawBold = false;
					}
				}

				((CompilableProject)repoFpi.Project).SetProperty("projectdefaultrepository", repoFpi.IdGuid);

				repoFpi.Project.Save();

				var fileNode = ProjectBrowserPad.Instance.ProjectBrowserControl.GetNodes(repoFpi.FileName, false, repoFpi.Project).FirstOrDefault() as FileNode;
				if (fileNode != null)
				{
					fileNode.DrawBold = true;
				}
			}
		}

		/// <summary>
		/// Finds the default repo identifier.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <returns></returns>
		internal static FileProjectItem FindDefaultRepoFpi(IProject project)
		{
			// The property holds an item id, not a file name, so the item is looked up with
			// FindFileByID. Projects that are not CompilableProject have no default.
			if (project is CompilableProject compProject)
			{
				var defaultRepo = compProject.GetEvaluatedProperty("projectdefaultrepository");
				return compProject.FindFileByID(defaultRepo);
			}
			return null;
		}

		/// <summary>
		/// Gets the opened repository view content.
		/// </summary>
		/// <param name="repo">The repository.</param>
		/// <returns></returns>
		internal static AbstractViewContentWithRepository GetOpenedRepositoryViewContent(ElementRepository repo)
		{
			foreach (IViewContent viewContent in WorkbenchSingleton.Workbench.PrimaryViewContents)
			{
				// Only RepositoryPrimaryViewContent views match here, so other
				// AbstractViewContentWithRepository views holding the same instance are ignored.
				var rpvc = viewContent as RxObjectRepository.RepositoryPrimaryViewContent;

				if (rpvc != null && !rpvc.IsDisposed && rpvc.Repository == repo)
				{
					return rpvc;
				}
			}

			return null;
		}

		/// <summary>
		/// Fixes the name of the image store file.
		/// </summary>
		/// <param name="fileName">Name of the file to derive the image store file name from.</param>
		/// <returns></returns>
		internal static string FixImageStoreFileName(string fileName)
		{
			string result;
			// Example: "C:\p\Main.abc" becomes "C:\p\Main." plus ImageBlobExtension. A name that
			// already has that extension, any case, or a null or empty name is returned unchanged.
			if (!string.IsNullOrEmpty(fileName) && !Path.GetExtension(fileName).Equals("." + FileExtensions.ImageBlobExtension, StringComparison.OrdinalIgnoreCase))
			{
				result = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "." + FileExtensions.ImageBlobExtension);
			}
			else
			{
				result = fileName;
			}
			return result;
		}

		/// <summary>
		/// Updates the project browser image store node.
		/// </summary>
		/// <param name="repoFileName">Name of the repo file.</param>
		/// <param name="imageStoreFileName">Name of the image store file.</param>
		internal static void UpdateProjectBrowserImageStoreNode(string repoFileName, string imageStoreFileName)
		{
			// Both names are required; an empty one throws ArgumentException before any file is
			// touched.
			if (string.IsNullOrEmpty(repoFileName))
			{
				throw new ArgumentException("repoFileName is null or empty");
			}

			if (string.IsNullOrEmpty(imageStoreFileName))
			{
				throw new ArgumentException("imageStoreFileName is null or empty");
			}

			try
			{
				// Opening with OpenOrCreate and closing at once makes sure a missing file exists
				// as an empty file. Creation errors are logged, and the check below then skips the
				// browser update.
				if (!File.Exists(imageStoreFileName))
				{
					using (File.Open(imageStoreFileName, FileMode.OpenOrCreate, FileAccess.Read))
					{
					}
				}
			}
			catch (Exception ex)
			{
				LoggingService.Error("UpdateProjectBrowserImageStoreNode: Failed to create image store file. \n", ex);
			}

			if (!File.Exists(imageStoreFileName))
			{
				return;
			}

			// Each project holding the parent file gets its own image store item. A missing item
			// is added as a dependent of the parent with "imageblob" metadata; an existing one
			// only gets the metadata added.
			foreach (FileProjectItem repoFpi in FpiUtil.FindAllFileProjectItems(repoFileName))
			{
				// setup image store child node in project browser pad
				var imageStoreFpi = repoFpi.Project.FindFile(imageStoreFileName);
				if (imageStoreFpi == null)
				{
					ProjectUtil.AddFileItemToProjectBrowser(repoFpi.Project, imageStoreFileName, repoFpi.FileName, "imageblob", false);
				}
				else if (!imageStoreFpi.HasMetadata("imageblob"))
				{
					imageStoreFpi.SetMetadata("imageblob", "true");
				}
			}
		}

		/// <summary>
		/// Tries to merge/update the target repository.
		/// </summary>
		/// <param name="targetRepo">The target repo.</param>
		internal static bool TryMergeRepository(ElementRepository targetRepo, ElementRepository origRepo, out IDictionary<Guid, Guid> oldIdNewIdMap)
		{
			// The map is assigned first so the out value is valid on every false return.
			oldIdNewIdMap = new Dictionary<Guid, Guid>();
			if (targetRepo == null || (origRepo == null))
			{
				return false;
			}

			RepositoryViewModel targetVM;
			// A merge is possible only through a view model registered for the target repository's
			// id. The merged result is saved to its file, and the view model is deregistered after
			// the merge.
			if (RepositoryViewModelService.Instance.TryGetViewModel(targetRepo.Id, RepositoryViewModelService.Instance, out targetVM))
			{
				var mergedRepo = targetVM.TryMergeRepository(targetRepo, origRepo, out oldIdNewIdMap);
				RepositoryViewModelService.Instance.DeregisterViewModel(targetVM, RepositoryViewModelService.Instance);
				FileService.SafeFileSave(mergedRepo.FileName, mergedRepo.ToXmlDoc(), true);
				return true;
			}
			return false;
		}

		internal static bool IsMergeRequired(string targetRepoFileName, string sourceRepoFileName, out ElementRepository targetRepo, out ElementRepository sourceRepo)
		{
			// Both files go through GetOrOpenRepository, so an open editor's instance is used when
			// available. If either cannot be obtained, no merge is reported.
			targetRepo = GetOrOpenRepository(targetRepoFileName);
			sourceRepo = GetOrOpenRepository(sourceRepoFileName);
			if (targetRepo == null || sourceRepo == null)
			{
				return false;
			}

			// Both root folders are serialized to unformatted XML with screenshots included, and
			// the string hash codes are compared. Equal hashes mean no merge is needed.
			var targetHashcode = targetRepo.RootFolder.GetXmlNode(new XmlNode(XmlNodeType.Element, "repository", null), false, RefScreenshotStoreMode.Include).ToXmlString(XmlFormattingMode.None).GetHashCode();
			var sourceHashcode = sourceRepo.RootFolder.GetXmlNode(new XmlNode(XmlNodeType.Element, "repository", null), false, RefScreenshotStoreMode.Include).ToXmlString(XmlFormattingMode.None).GetHashCode();

			return !(targetHashcode == sourceHashcode);
		}

		/// <summary>
		/// Tries to copy a repository file into the given project.
		/// </summary>
		/// <param name="iProject">The target project.</param>
		/// <param name="sourceProjectId">The identifier of the source project.</param>
		/// <param name="sourceRepofileName">Name of the source repository file.</param>
		/// <param name="resultRepoFpi">The resulting repository FPI.</param>
		internal static bool TryCopyRepository(IProject iProject, string sourceProjectId, string sourceRepofileName, out FileProjectItem resultRepoFpi)
		{
			resultRepoFpi = null;
			if (iProject != null)
			{
				// A null source project id becomes an empty string for the lookup. The copy is
				// made as a regular item, not a link.
				IProject sourceProject = iProject.ParentSolution.FindProjectByIdGuid(sourceProjectId ?? "");
				TryCopyOrLinkRepositoryToProject(iProject, sourceRepofileName, sourceProject, false, out resultRepoFpi);
			}
			return resultRepoFpi != null;
		}

		internal static bool TryLinkRepository(IProject iProject, string sourceRepoFileName, out FileProjectItem resultRepoFpi)
		{
			// Linking passes no source project and sets the link flag.
			return TryCopyOrLinkRepositoryToProject(iProject, sourceRepoFileName, null, true, out resultRepoFpi);
		}

		internal static bool TryEmbedRepository(FileProjectItem recFpi, string targetRepoFileName, RepositoryBindingSwitchOperation switchOperation)
		{
			var repo = GetOrOpenRepository(targetRepoFileName);
			if (repo != null)
			{
				// Embeds an independent copy built from the serialized repository and resets its
				// generated class name to the global default. The result is true once the target
				// repository is loaded, even if no record table is found.
				var repoCopy = ElementRepository.CreateFromXmlNode(repo.ToXmlDoc(true, GlobalDefaults.Repository.RefScreenshotStoreMode, false), true, null, null);
				repoCopy.GeneratedCodeClassName = GlobalDefaults.Repository.GeneratedCodeClassName;

				if (switchOperation != null)
				{
					switchOperation.TryEmbed(repoCopy);
				}
				else
				{
					// Without a switch operation, the copy replaces the recording's repository and
					// the recording file is saved immediately.
					var recorderTable = RecorderUtil.GetOrOpenRecordTable(recFpi.FileName);

					if (recorderTable != null)
					{
						recorderTable.Repository = repoCopy;
						FileService.SafeFileSave(recFpi.FileName, recorderTable.ToXmlDoc(), true);
					}
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the repo code FPI.
		/// </summary>
		/// <param name="repoFpi">The repo FPI.</param>
		/// <returns></returns>
		internal static FileProjectItem GetRepoCodeFpi(FileProjectItem repoFpi)
		{
			FileProjectItem repoCodeFpi = null;
			if (repoFpi != null)
			{
				// Returns the first dependent compile item that is repository code. The loop is
				// the only place a non-null result comes from.
				foreach (FileProjectItem depFpi in ProjectService.FindDependentUponID(repoFpi.IdGuid))
				{
					if (depFpi.ItemType == ItemType.Compile && FpiUtil.IsRepoCodeFpi(depFpi))
					{
						return depFpi;
					}
				}
			}
			return repoCodeFpi;
		}

		internal static FileProjectItem FindAssociatedRecordingFile(ElementRepository repo)
		{
			foreach (var fpi in FpiUtil.FindAllRecFpis())
			{
				// Only recordings that depend on no other item are examined. The repository id
				// read from each recording file is compared with the repository's id, ignoring
				// case.
				if (String.IsNullOrEmpty(fpi.DependentUponID))
				{
					string repoIdInRecFile = ResolveRepoID(fpi.FileName);
					if (repo.Id.ToString().Equals(repoIdInRecFile, StringComparison.OrdinalIgnoreCase))
					{
						return fpi;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the repository editor for ie entity.
		/// </summary>
		/// <param name="member">The member.</param>
		/// <returns></returns>
		internal static RepositoryEditor GetRepositoryEditorForIEntity(IEntity member)
		{
			FileProjectItem repositoryFpi = null;

			// A member without a declaring type, project content, project or compilation unit has
			// no repository to show, so null is returned.
			if (member == null || member.DeclaringType == null || member.DeclaringType.ProjectContent == null ||
				!((member.DeclaringType.ProjectContent.Project as IProject) is IProject prj) || member.DeclaringType.CompilationUnit == null)
			{
				return null;
			}

			// lets find the opened repository and resolve the open recorder
			var repoCodeFpi = prj.FindFile(member.DeclaringType.CompilationUnit.FileName);
			FileProjectItem openRecorderFpi = null;
			var openView = WorkbenchSingleton.Workbench.ActiveViewContent;
			if (repoCodeFpi != null && openView != null)
			{
				// lets get the associated repository fpi
				repositoryFpi = prj.FindFileByID(repoCodeFpi.DependentUponID);
				openRecorderFpi = prj.FindFile((string)openView.PrimaryFileName);
			}

			RepositoryEditor resultEditor = null;
			if (repositoryFpi != null)
			{
				// if only look for repository code fpi
				FileProjectItem fpi = null;
				// When the active view's file depends on another item, that item becomes the
				// target. Otherwise the repository item itself is the target.
				if (openRecorderFpi != null)
				{
					fpi = prj.FindFileByID(openRecorderFpi.DependentUponID);
				}
				var repoView = GetRepoView(repositoryFpi, fpi ?? repositoryFpi);
				if (repoView != null && repoView.RepositoryEditor != null)
				{
					resultEditor = repoView.RepositoryEditor;
					// The editor is focused so the caller's navigation lands in it.
					resultEditor.Focus();
				}
			}
			return resultEditor;
		}

		/// <summary>
		/// Opens the repository view for the given resolve result.
		/// </summary>
		/// <param name="resolveResult">The resolve result.</param>
		/// <returns></returns>
		internal static void OpenRepositoryView(ICSharpCode.SharpDevelop.Dom.ResolveResult resolveResult)
		{
			var repoMemberResolveResult = resolveResult as MemberResolveResult;
			if (repoMemberResolveResult != null)
			{
				var repoEntryGuid = GetRepoEntryId(repoMemberResolveResult);
				// Guid.Empty means the member is not a repository entry, and nothing is opened.
				if (repoEntryGuid != Guid.Empty)
				{
					var context = new RxObjectRepository.RepositoryMemberContext(repoMemberResolveResult, repoEntryGuid);
					context.GoToRepoItem();
				}
			}
		}

		/// <summary>
		/// Gets the repo entry identifier from current caret position.
		/// </summary>
		/// <returns></returns>
		internal static Guid GetRepoEntryIdFromCurrentCaretPosition()
		{
			// Anything at the caret that is not a MemberResolveResult yields Guid.Empty.
			return GetRepoEntryId(RepositoryCodeDomUtil.GetCurrentCaretPositionResolveResult() as MemberResolveResult);
		}

		/// <summary>
		/// Update default repositories for all projects
		/// </summary>
		private static void UpdateDefaultProjectRepositories()
		{
			// Without an open solution there are no projects to update.
			SharpSolution solution = ProjectService.OpenSolution;
			if (solution != null)
			{
				foreach (IProject prj in solution.Projects)
				{
					GetOrSetDefaultRepository(prj);
				}
			}
		}

		private static bool TryCopyOrLinkRepositoryToProject(IProject iProject, string sourceRepoFileName, IProject sourceProject, bool asLink, out FileProjectItem resultRepoFpi)
		{
			// Succeeds only when the project node exists and MoveCopyOrUpdate reports success;
			// otherwise the out item is null.
			var projectNode = ProjectUtil.GetProjectNode(iProject);
			if (projectNode != null)
			{
				FileCopyHandler copyHandler = FileCopyHandler.Create(projectNode, sourceRepoFileName, sourceProject, false, asLink, true);
				if (FileCopyHandler.MoveCopyOrUpdate(copyHandler))
				{
					resultRepoFpi = copyHandler.TargetFpi;
					return true;
				}
			}
			resultRepoFpi = null;
			return false;
		}

		private static AbstractViewContentWithRepository GetRepoView(FileProjectItem repoFpi, FileProjectItem targetFpi)
		{
			AbstractViewContentWithRepository repoView = null;
			if (repoFpi != null && targetFpi != null)
			{
				// A recording that is the repository item itself or depends on it is opened, or
				// brought forward, in its own view.
				if (targetFpi.IsRecording
				&& (targetFpi == repoFpi || targetFpi.DependentUponID == repoFpi.IdGuid))
				{
					return FileService.OpenFile(targetFpi.FileName, true) as AbstractViewContentWithRepository;
				}

				// An already open repository view gets its window selected when it is not the
				// active one; otherwise the repository file is opened.
				repoView = GetOpenedRepositoryViewContent(repoFpi.FileName, null);
				if (repoView != null && repoView.WorkbenchWindow != null)
				{
					if (repoView.WorkbenchWindow != WorkbenchSingleton.Workbench.ActiveWorkbenchWindow)
					{
						repoView.WorkbenchWindow.SelectWindow();
					}
				}
				else
				{
					// open repository file (if it was not already open)
					repoView = FileService.OpenFile(repoFpi.FileName, true) as AbstractViewContentWithRepository;
				}
			}

			return repoView;
		}

		private static Guid GetRepoEntryId(MemberResolveResult memberResult)
		{
			Guid repoEntryGuid = Guid.Empty;
			// Only properties can map to repository entries. The success flag of TryGetRepoEntryId
			// is not used; the out value is returned as set.
			if (memberResult == null || !(memberResult.ResolvedMember is IProperty))
			{
				return repoEntryGuid;
			}

			RepositoryCodeDomUtil.TryGetRepoEntryId(memberResult.ResolvedMember, out repoEntryGuid);

			return repoEntryGuid;
		}
	}
}
