using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.Core.WinForms;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project.Commands;
using ICSharpCode.SharpDevelop.Services;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.Win32;
using Ranorex.Core;
using System.Linq;

namespace Ranorex.Sharpdevelop
{
  /// <summary>
  /// Class to remember changes in Rec/repo-FPIs.
  /// This is a singleton
  /// </summary>
  public class RecRepoFpiChanges
  {
    private RecRepoFpiChanges()
    {
      ProjectService.SolutionLoading += ProjectService_SolutionLoading;
      ProjectService.ProjectItemAdded += ProjectService_ProjectItemAdded;
      ProjectService.ProjectItemRemoved += ProjectService_ProjectItemRemoved;
      ProjectService.ProjectItemCopied += ProjectService_ProjectItemCopied;
      ProjectService.ProjectItemMoved += ProjectService_ProjectItemMoved;
      FileService.FileCopied += FileService_FileCopied;
      Reset();
    }
    static readonly RecRepoFpiChanges instance = new RecRepoFpiChanges();

    /// <summary>
    /// Singleton access.
    /// </summary>
    public static RecRepoFpiChanges Instance { get { return instance; } }

    /// <summary>
    /// Returns a list of FPIs that were added
    /// </summary>
    public RecRepoFpiList AddedFpis { get; private set; }

    /// <summary>
    /// Returns a list of FPIs that were copied
    /// </summary>
    public ProjectItemCopyEventArgsList CopiedFpis { get; private set; }

    /// <summary>
    /// Returns a list of FPIs that were moved
    /// </summary>
    public ProjectItemCopyEventArgsList MovedFpis { get; private set; }

    /// <summary>
    /// Returns a list of copied target files
    /// </summary>
    public Dictionary<string, FileRenameEventArgs> CopiedTargetFiles { get; private set; }

    /// <summary>
    /// Returns the copy info entry of a target file
    /// </summary>
    /// <param name="fileName">File name of copied target file</param>
    /// <returns></returns>
    public FileRenameEventArgs FindCopiedTargetFile(string fileName)
    {
      return FindCopiedFile(kvp => kvp.Value.TargetFile == fileName);
    }

    /// <summary>
    /// Returns the copy info entry of a source file
    /// </summary>
    /// <param name="fileName">File name of copied source file</param>
    /// <returns></returns>
    public FileRenameEventArgs FindSourceTargetFile(string fileName)
    {
      return FindCopiedFile(kvp => kvp.Value.SourceFile == fileName);
    }

    /// <summary>
    /// Reset.
    /// </summary>
    public void Reset()
    {
      AddedFpis = new RecRepoFpiList();
      CopiedFpis = new ProjectItemCopyEventArgsList();
      MovedFpis = new ProjectItemCopyEventArgsList();
      CopiedTargetFiles = new Dictionary<string, FileRenameEventArgs>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Sets a new guid for the given Rec/repo-FPI. If the RecRepoFPI is opened, a new guid is set.
    /// Otherwise, the new guid is set in the rec/repo, and the file is saved
    /// </summary>
    /// <param name="fileProjectItem"></param>
    private static void SetRxRecOrRepoGuid(FileProjectItem fileProjectItem)
    {
      ElementRepository repo = null;
      RecordTable recTable = null;
      if (fileProjectItem != null)
      {
        if (fileProjectItem.IsRepository)
        {
          if ((repo = RepositoryUtil.GetOrOpenRepository(fileProjectItem.FileName)) != null)
          {
            // set new id.
            repo.Id = Guid.NewGuid();

            // Set new repository Id in FPI
            RepositoryUtil.SetRepoId(fileProjectItem, repo.Id.ToString());
            RepositoryUtil.SetRepoRootId(fileProjectItem, repo.RootFolder.Id.ToString());

            if (!FileService.IsOpened(fileProjectItem.FileName))
            {
              FileService.SafeFileSave(fileProjectItem.FileName, repo.ToXmlDoc(), false);
            }
          }
        }

        if (repo == null && fileProjectItem.IsRecording)
        {
          if ((recTable = RecorderUtil.GetOrOpenRecordTable(fileProjectItem.FileName)) != null)
          {
            // Set new record table id
            recTable.SetNewId(Guid.NewGuid());
            if (!FileService.IsOpened(fileProjectItem.FileName))
            {
              FileService.SafeFileSave(fileProjectItem.FileName, recTable.ToXmlDoc(), false);
            }
          }
        }

        if (recTable != null || repo != null)
        {
          if (FileService.IsOpened(fileProjectItem.FileName))
          {
            var openedFile = FileService.GetOpenedFile(fileProjectItem.FileName);
            openedFile.MakeDirty();
            SaveFile.Save(openedFile);
          }
        }
      }
    }

    private void FileService_FileCopied(object sender, FileRenameEventArgs e)
    {
      if (RecorderUtil.IsRecordingFile(e.TargetFile) ||
        RepositoryUtil.IsRepositoryFile(e.TargetFile) ||
        e.IsDirectory
        /* e.IsDirectory is needed for copying Rec/repo directory from other projects,
         * because RecRepoFPIs are added per file when using copy/paste*/)
      {
        CopiedTargetFiles[FileUtility.NormalizePath(e.TargetFile)] = e;
      }
    }

    private void ProjectService_ProjectItemCopied(object sender, ProjectItemCopyEventArgs e)
    {
      if (e.SourceItem.IsRecOrRepoFpi())
      {
        CopiedFpis.Add(e);
        RemoveCopied(e);
      }
    }

    private void ProjectService_ProjectItemMoved(object sender, ProjectItemCopyEventArgs e)
    {
      if (e.SourceItem.IsRecOrRepoFpi())
      {
        MovedFpis.Add(e);
        RemoveCopied(e);
      }
    }

    private void RemoveCopied(ProjectItemCopyEventArgs e)
    {
      AddedFpis.Remove((FileProjectItem)e.TargetItem);
      CopiedTargetFiles.Remove(FileUtility.NormalizePath(e.TargetItem.FileName));
    }

    private FileRenameEventArgs FindCopiedFile(Predicate<KeyValuePair<string, FileRenameEventArgs>> predicate)
    {
      FileRenameEventArgs targetFile = null;
      foreach (var copiedFileKvp in CopiedTargetFiles)
      {
        // take last entry
        if (predicate(copiedFileKvp))
        {
          targetFile = copiedFileKvp.Value;
        }
      }
      // check target file
      if (targetFile != null)
      {
        if (File.Exists(targetFile.TargetFile) || Directory.Exists(targetFile.TargetFile))
        {
          return targetFile;
        }
      }
      return null;
    }

    private void ProjectService_ProjectItemRemoved(object sender, ProjectItemEventArgs e)
    {
      var fpi = e.ProjectItem as FileProjectItem;
      if (fpi.IsRecOrRepoFpi())
      {
        AddedFpis.Remove(fpi);
        CopiedFpis.Remove(fpi);
      }
    }

    private void ProjectService_ProjectItemAdded(object sender, ProjectItemEventArgs e)
    {
      if (e.ProjectItem.IsRecOrRepoFpi())
      {
        var fpi = (FileProjectItem)e.ProjectItem;
        AddedFpis.Add(fpi);
        if (e.Reason == ProjectItemEventArgs.ReasonType.Add ||
            e.Reason == ProjectItemEventArgs.ReasonType.AddCopy)
        {
          // first, look for directly copied file/dir
          var copiedFile = FindCopiedTargetFile(fpi.FileName);
          if (copiedFile == null)
          {
            // if not found, look for it in parent directory
              copiedFile = FindCopiedTargetFile(Path.GetDirectoryName(fpi.FileName));
          }

          if (copiedFile != null)
          {
            if (File.Exists(copiedFile.SourceFile) || Directory.Exists(copiedFile.SourceFile))
            {
              // copied inside solution, set new rec/repo guid
              SetRxRecOrRepoGuid(fpi);

              return;
            }
          }

          //copied outside solution
          string nameOfNode = fpi.IsRecording ? XmlNodeNames.RecordTable.RecordTableDoc :
            XmlNodeNames.ElementRepository.Repository;
          string id = XmlTools.PreviewXmlAttribute(fpi.FileName, new PreviewXmlData(nameOfNode, "id"));
          // normal case
          if (!string.IsNullOrEmpty(id))
          {
            if ((fpi.IsRecording && FpiUtil.FindAllRecFpis().Any(recFpi => recFpi.FileName != fpi.FileName && RecorderUtil.GetRecordTableId(recFpi) == id)) ||
                (fpi.IsRepository && FpiUtil.FindAllRepoFpis().Any(repoFpi => repoFpi.FileName != fpi.FileName && RepositoryUtil.GetRepoId(repoFpi) == id)))

            {
              // Copied outside of solution, but another Rec/repo FPI already uses the same id
              // set new rec/repo guid
              SetRxRecOrRepoGuid(fpi);
            }
          }
        }
      }
    }

    private void ProjectService_SolutionLoading(object sender, EventArgs e)
    {
      Reset();
    }
  }

  /// <summary>
  /// This encapsulates an FPI list of Rec/repo-FPIs, which offers some convenience functions.
  /// </summary>
  public class RecRepoFpiList : List<FileProjectItem>
  {
    /// <summary>
    /// Removes the given FPI
    /// </summary>
    /// <param name="fpi"></param>
    /// <returns></returns>
    public bool Remove(FileProjectItem fpi)
    {
      if (fpi != null)
      {
        return Remove(fpi.IdGuid);
      }

      return true;
    }

    /// <summary>
    /// Adds an FPI
    /// </summary>
    /// <param name="fpi"></param>
    public new void Add(FileProjectItem fpi)
    {
      if (fpi != null)
      {
        Remove(fpi.IdGuid);
        base.Add(fpi);
      }
    }

    /// <summary>
    /// Removes the FPI with the given id
    /// </summary>
    /// <param name="idGuid"></param>
    /// <returns></returns>
    public bool Remove(string idGuid)
    {
      FileProjectItem fpi;
      if ((fpi = FindByID(idGuid)) != null)
      {
        return base.Remove(fpi);
      }

      return true;
    }

    /// <summary>
    /// Finds all Rec-FPIs
    /// </summary>
    /// <returns></returns>
    public List<FileProjectItem> FindAllRecFpis()
    {
      return FpiUtil.FindAllFpis(this, fpi => fpi.IsRecFpi());
    }

    /// <summary>
    /// Finds all Rec-FPIs
    /// </summary>
    /// <param name="p">Project to be searched</param>
    /// <returns></returns>
    public List<FileProjectItem> FindAllRecFpis(IProject p)
    {
      return FpiUtil.FindAllFpis(this, FpiUtil.IsRecFpi, p);
    }

    /// <summary>
    /// Finds all repo-FPIs
    /// </summary>
    /// <returns></returns>
    public List<FileProjectItem> FindAllRepoFpis()
    {
      return FpiUtil.FindAllFpis(this, fpi => fpi.IsRepoFpi());
    }

    /// <summary>
    /// Finds all repo-FPIs
    /// </summary>
    /// <param name="p">Project to be searched</param>
    /// <returns></returns>
    public List<FileProjectItem> FindAllRepoFpis(IProject p)
    {
      return FpiUtil.FindAllFpis(this, FpiUtil.IsRepoFpi, p);
    }

    /// <summary>
    /// Finds Rec/repo-FPI by "dependent upon" id
    /// </summary>
    /// <param name="idGuid"></param>
    /// <returns></returns>
    public FileProjectItem FindByDependentUponID(string idGuid)
    {
      return FpiUtil.FindFpi(this, fpi => fpi != null && fpi.DependentUponID == idGuid);
    }

    /// <summary>
    /// Finds Rec/repo-FPI by "id"
    /// </summary>
    /// <param name="idGuid"></param>
    /// <returns></returns>
    public FileProjectItem FindByID(string idGuid)
    {
        return FpiUtil.FindFpi(this, fpi => fpi != null && fpi.IdGuid == idGuid);
    }

    /// <summary>
    /// Finds Rec/repo-FPI by the file name.
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public FileProjectItem FindByFileName(string fileName)
    {
      return FpiUtil.FindFpi(this, fpi => !string.IsNullOrEmpty(fpi.FileName) && FileUtility.IsEqualFileName(fpi.FileName, fileName));
    }
  }
}
