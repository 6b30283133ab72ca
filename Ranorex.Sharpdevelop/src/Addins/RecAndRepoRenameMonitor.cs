/*
 * Keeps generated class names in step when project files are renamed. Run hooks solution load and
 * close, which attach and detach HandleFileRenamed on the file service's rename event. Each rename
 * is moved to the workbench thread and handled inside a DisableContext, so renames and
 * refactorings that the handler starts are not handled again. For recordings and repositories,
 * code is regenerated and the new class name is written into their settings. For plain compile
 * files, a class named after the old file is renamed through refactoring.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Sharpdevelop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Ranorex.Addins;

internal class RecAndRepoRenameMonitor : AbstractCommand
{
	/// <summary>
	/// This is a process-wide, reference-counted suppression flag. Each instance raises the static
	/// count and Dispose lowers it. Nested contexts keep Active true until the outermost one is
	/// disposed, so each instance must be disposed exactly once.
	/// </summary>
	internal class DisableContext : IDisposable
	{
		private static int refCount;

		internal static bool Active => DisableContext.refCount > 0;

		internal DisableContext()
		{
			DisableContext.refCount++;
		}

		public void Dispose()
		{
			DisableContext.refCount--;
		}
	}

	private static readonly RecRepoCodeGenerator recRepoCodeGenerator = RecRepoCodeGenerator.Instance;

	public static IDisposable EnterDisableContext()
	{
		return new DisableContext();
	}

	public override void Run()
	{
		ProjectService.SolutionLoaded += ProjectService_SolutionLoaded;
		ProjectService.SolutionClosed += ProjectService_SolutionClosed;
	}

	/// <summary>
	/// Applies newClassName according to the file kind. For a recording, it updates the record
	/// table's code-gen settings, refreshes the view only if that reports a change, and requeues
	/// generation. For a repository, it saves the file with the new GeneratedCodeClassName and
	/// requeues it. For a compile file that depends on no other item, or any compile file when
	/// allowBehindFiles is set, it renames the class matching oldClassName under a wait dialog.
	/// Files not found in the project are ignored.
	/// </summary>
	internal static void SetNewClassName(string fileName, string oldClassName, string newClassName, bool allowBehindFiles = false)
	{
		FileProjectItem fileProjectItem = ProjectService.FindFile(fileName);
		if (fileProjectItem is { })
		{
			if (fileProjectItem.IsRecording)
			{
				RecordTable recordTable = RecorderUtil.GetOrOpenRecordTable(fileName);
				if (RecorderUtil.UpdateCodeGenConfig(fileName, newClassName, recordTable, true))
				{
					RecorderUtil.UpdateRecorderView(recordTable);
				}
				Ranorex.Sharpdevelop.RecRepoCodeGenerator.Instance.Enqueue(fileProjectItem, false, true, default(bool?));
			}
			else if (fileProjectItem.IsRepository)
			{
				ElementRepository elementRepository = ElementRepository.CreateFromFile(fileName);
				elementRepository.GeneratedCodeClassName = newClassName;
				ICSharpCode.SharpDevelop.FileService.SafeFileSave(fileName, elementRepository.ToXmlDoc(), false);
				CodeGenMonitor.EnqueueRepository(fileProjectItem.Project, elementRepository, fileName, false, true);
			}
			else if (allowBehindFiles || string.IsNullOrEmpty(fileProjectItem.DependentUpon))
			{
				if (fileProjectItem.ItemType == ItemType.Compile)
				{
					using AsynchronousWaitDialog asynchronousWaitDialog = AsynchronousWaitDialog.ShowWaitDialog("Updating Class Name", true);
					asynchronousWaitDialog.TaskName = "Updating Class References";
					ParseInformation parseInformation = ParserService.GetParseInformation(fileName);
					if (parseInformation is { })
					{
						// The match ignores case, and if nothing matches the code stays untouched.
						IClass currentClass = FindClass(oldClassName, parseInformation.CompilationUnit.Classes);
						if (currentClass is { })
						{
							FindReferencesAndRenameHelper.RenameClass(currentClass, newClassName, false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true only for a recording whose table's generated class name equals oldClassName
	/// exactly. A missing table is logged and gives false.
	/// </summary>
	internal static bool IsRecordingRenameNeeded(string oldClassName, FileProjectItem fpi)
	{
		if (fpi is FileProjectItem { IsRecording: true })
		{
			RecordTable recordTable = RecorderUtil.GetOrOpenRecordTable(fpi.FileName);
			if (recordTable == null)
			{
				LoggingService.Error((object)("Can not find record table for file '" + fpi.FileName + "'."));
			}
			else if (recordTable.GeneratedCodeClassName == oldClassName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks whether a code file tied to fpi declares a class named after sourceFileName without
	/// its extension, ignoring case. Recordings and repositories scan their related compile files,
	/// while a compile item scans itself. For example, renaming Login.cs to Logon.cs looks in
	/// Logon.cs for a class Login. A null fpi or any other item type gives false.
	/// </summary>
	internal static bool IsClassCodeRenameNeeded(string sourceFileName, FileProjectItem fpi)
	{
		List<string> list = new List<string>();
		if (fpi is FileProjectItem)
		{
			string className = Path.GetFileNameWithoutExtension(sourceFileName);
			if (fpi.IsRecording || fpi.IsRepository)
			{
				List<ProjectItem> sourceProjectItems = new List<ProjectItem>();
				ProjectService.GetAllRelatedCodeFiles(fpi.FileName, sourceProjectItems);
				list.AddRange(from f in sourceProjectItems
					where f.ItemType == ItemType.Compile
					select f.FileName);
			}
			else if (fpi.ItemType == ItemType.Compile)
			{
				list.Add(fpi.FileName);
			}
			foreach (string item in list)
			{
				ParseInformation parseInformation = ParserService.GetParseInformation(item);
				if (parseInformation is { CompilationUnit: not null } && FindClass(className, parseInformation.CompilationUnit.Classes) is { })
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns early when a context is already active. It checks again on the workbench thread
	/// because the flag can change before the delegate runs. The context spans the whole handling,
	/// so renames caused by it are skipped.
	/// </summary>
	internal static void HandleFileRenamed(object sender, ICSharpCode.SharpDevelop.FileRenameEventArgs e)
	{
		if (DisableContext.Active)
		{
			return;
		}
		WorkbenchSingleton.SafeThreadCall((Action)delegate
		{
			if (!DisableContext.Active)
			{
				using (EnterDisableContext())
				{
					RecAndRepoRenameMonitor.HandleFileRenamed(e);
				}
			}
		});
	}

	internal static void HandleFileRenamed(ICSharpCode.SharpDevelop.FileRenameEventArgs e)
	{
		if (ProjectService.OpenSolution == null)
		{
			return;
		}
		// An identical file name means only the folder changed. The class name stays and the item
		// is only requeued.
		if (Path.GetFileName(e.SourceFile).Equals(Path.GetFileName(e.TargetFile), StringComparison.InvariantCulture))
		{
			recRepoCodeGenerator.Enqueue(ProjectService.FindFile(e.TargetFile), false, true, default(bool?));
			return;
		}
		FileProjectItem recordingItem = null;
		bool repository = false;
		FileProjectItem renamedItem = ProjectService.FindFile(e.TargetFile);
		if (renamedItem is null)
		{
			return;
		}
		// A rename is refused and logged while an open repository view still holds the file.
		if (!AssertViewClosed(renamedItem.FileName))
		{
			LoggingService.ErrorFormatted("Failed to update class name the view for the file is open. Filename [{0}]", new object[1] { renamedItem.FileName });
			return;
		}
		if (renamedItem.IsRecording)
		{
			recordingItem = renamedItem;
		}
		else if (renamedItem.IsRepository)
		{
			repository = true;
			// Items linked to the same repository id are pointed at the new path, and their code
			// files are renamed before the code-gen checks below.
			UpdateLinkedRepositoryItems(e);
		}
		bool isCodeGenItem = recordingItem != null | repository;
		if (isCodeGenItem)
		{
			FileProjectItem codeGenItem = (repository ? renamedItem : recordingItem);
			// A recording must resolve its repository references first. If it cannot, it falls
			// through to a plain requeue without any class rename.
			if ((recordingItem is null) || RepositoryReferenceResolver.Instance.TryResolve(recordingItem, true) == Ranorex.Sharpdevelop.ResolveResult.OK)
			{
				if (IsClassCodeRenameNeeded(e.SourceFile, codeGenItem))
				{
					// If generation is out of date, the class name is set only after the queued
					// generation completes. The one-shot handler unsubscribes itself before
					// acting, so it fires once. If generation is current, the name is set at once.
					if (CodeGenTracker.Instance.IsUpdateRequiredForFileProjectItem(codeGenItem, default(GuidHash?), false) != UpdateRequiredResult.No)
					{
						EventHandler<CodeGenCompleteArgs> codeGenComplete = null;
						codeGenComplete = delegate
						{
							recRepoCodeGenerator.CodeGenComplete -= codeGenComplete;
							SetNewClassName(codeGenItem.FileName, e);
						};
						recRepoCodeGenerator.CodeGenComplete += codeGenComplete;
						recRepoCodeGenerator.Enqueue(codeGenItem, false, true, default(bool?));
					}
					else
					{
						SetNewClassName(codeGenItem.FileName, e);
					}
					// Returning here skips the plain requeue below.
					return;
				}
			}
			// When no class rename is needed, the item is only requeued. For a repository, every
			// project item at its path is queued.
			if (repository)
			{
				recRepoCodeGenerator.Enqueue(FpiUtil.FindAllFileProjectItems(renamedItem.FileName).ToArray<FileProjectItem>(), false, false, default(bool?));
			}
			else
			{
				recRepoCodeGenerator.Enqueue(recordingItem, false, false, default(bool?));
			}
		}
		else if (string.IsNullOrEmpty(renamedItem.DependentUponID) && renamedItem.ItemType == ItemType.Compile)
		{
			// Reached for compile items that depend on no other item. The rename happens only if
			// the file parses, declares at least one class, and one of those classes is named
			// after the old file.
			ParseInformation parseInformation = ParserService.GetParseInformation(renamedItem.FileName);
			if (parseInformation is { })
			{
				ICompilationUnit compilationUnit = parseInformation.CompilationUnit;
				if (compilationUnit is { } && compilationUnit.Classes.Count > 0 && IsClassCodeRenameNeeded(e.SourceFile, renamedItem))
				{
					SetNewClassName(renamedItem.FileName, e);
				}
			}
		}
	}

	private static void ProjectService_SolutionClosed(object sender, EventArgs e)
	{
		ICSharpCode.SharpDevelop.FileService.FileRenamed -= HandleFileRenamed;
	}

	private static void ProjectService_SolutionLoaded(object sender, SolutionEventArgs e)
	{
		// Removing the handler before adding it keeps a single subscription if load fires again
		// without a close.
		ICSharpCode.SharpDevelop.FileService.FileRenamed -= HandleFileRenamed;
		ICSharpCode.SharpDevelop.FileService.FileRenamed += HandleFileRenamed;
	}

	/// <summary>
	/// The old name is the source file name without extension. The new name is the new file name
	/// without extension, passed through UpCaseFirst.
	/// </summary>
	private static void SetNewClassName(string fileName, ICSharpCode.SharpDevelop.FileRenameEventArgs e)
	{
		SetNewClassName(fileName, Path.GetFileNameWithoutExtension(e.SourceFile), StringTools2.UpCaseFirst(Path.GetFileNameWithoutExtension(fileName)), false);
	}

	/// <summary>
	/// First throws when no class matches, and the catch turns that into a null result.
	/// </summary>
	private static IClass FindClass(string oldClassName, IList<IClass> classes)
	{
		IClass result = null;
		try
		{
			result = classes.First((IClass c) => c.Name.Equals(oldClassName, StringComparison.OrdinalIgnoreCase));
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Returns true when no repository view has the file open, or when the open view is already
	/// being disposed.
	/// </summary>
	private static bool AssertViewClosed(string newFileName)
	{
		AbstractViewContentWithRepository openedRepositoryViewContent = RepositoryUtil.GetOpenedRepositoryViewContent(newFileName, null);
		return openedRepositoryViewContent is null || openedRepositoryViewContent.DisposedOrDisposing;
	}

	private static void UpdateLinkedRepositoryItems(ICSharpCode.SharpDevelop.FileRenameEventArgs e)
	{
		string repoId = RepositoryUtil.GetRepoId(ProjectService.FindFile(e.TargetFile));
		foreach (FileProjectItem linkedItem in FpiUtil.FindAllLinkedRepositoryItems(repoId))
		{
			if (linkedItem.Project is null)
			{
				continue;
			}
			// Related code files are collected while the linked item still carries its old path.
			List<ProjectItem> sourceProjectItems = new List<ProjectItem>();
			ProjectService.GetRelatedCodeFiles(linkedItem.Project, linkedItem.FileName, sourceProjectItems);
			if (linkedItem.FileName != e.TargetFile)
			{
				linkedItem.FileName = e.TargetFile;
				LoggingService.Warn((object)"UpdateLinkedRepositoryItems: updated file project item directly.");
			}
			foreach (ProjectItem item in sourceProjectItems)
			{
				if (item is FileProjectItem codeItem)
				{
					string repositoryCodeFileName = RepositoryUtil.GetRepositoryCodeFileName(e.TargetFile, linkedItem.Project);
					// This keeps the code file's folder and extension but takes its base name from
					// the repository code file name. For example, repository code file NewRepo.cs
					// and code file sub/OldRepo.cs give sub/NewRepo.cs.
					string newCodeFileName = Path.Combine(Path.GetDirectoryName(codeItem.FileName), Path.GetFileNameWithoutExtension(repositoryCodeFileName) + Path.GetExtension(codeItem.FileName));
					codeItem.DependentUpon = Path.GetFileName(e.TargetFile);
					if (!codeItem.IsLink && File.Exists(codeItem.FileName))
					{
						// The return value of this call is discarded.
						CodeGenUtil.GetFullPathForCodeFile(linkedItem.Project, repositoryCodeFileName, e.TargetFile);
						ICSharpCode.SharpDevelop.FileService.RenameFile(codeItem.FileName, newCodeFileName, false);
					}
				}
			}
		}
	}
}
