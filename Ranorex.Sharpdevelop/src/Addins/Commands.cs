using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;
using Ranorex.Common.Validation;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
  /// <summary>
  /// Removes version control for the current solution.
  /// </summary>
  class RemoveBindingCommand : SourceControlCommand
  {
    internal static void RemoveBinding()
    {
      Solution openSolution = ProjectService.OpenSolution;
      openSolution.CheckNotNull("openSolution");
      SCCProviderUtil.ClearSCCProviderProperties(openSolution);

      // make solution items and project files writeable
      foreach (string fileName in SourceControlUtil.GetFileProjectItemsFileName(openSolution))
      {
        SourceControlUtil.TryMakeSaveable(fileName, true);
      }

      SCCProvider sourceControl = SourceControlService.CurrentSourceControl as SCCProvider;
      if (sourceControl != null)
        sourceControl.OfflineMode = true;

      SourceControlService.CurrentSourceControl = null;

      // force a full reload of the solution
      ProjectUtil.ReloadSolution();
    }

    protected override void Run(string[] fileNames)
    {
      RemoveBinding();
    }
  }

  /// <summary>
  /// Shows a dialog for adding version control for the current solution.
  /// </summary>
  class AddBindingCommand : SourceControlCommand
  {
    protected override void Run(string[] fileNames)
    {
      if (SCCProviderService.AvailableProviderInfos.Count > 0)
      {
        // show wait dialog
        using (RxAsyncWaitDialog.ShowWaitDialog(@"Search for Source Control binding", false, true))
        {
          TrySccBind();
        }
      }
    }

    static void TrySccBind()
    {
      foreach (SCCProviderInfo providerInfo in SCCProviderService.AvailableProviderInfos)
      {
        try
        {
          Addins.SCCProvider sccProvider = SCCProviderService.GetOrCreateSCCProvider(providerInfo);
          var projectInfo = new SCCProviderProjectInfo(ProjectService.OpenSolution,
                                                       String.Empty,
                                                       providerInfo);
          if (sccProvider.TryBindProject(projectInfo))
          {
            SourceControlService.CurrentSourceControl = sccProvider;
            SCCProviderUtil.SetSCCProviderProperties(projectInfo);
            // force a full reload of the solution
            ProjectUtil.ReloadSolution();
            break;
          }
        }
        catch (Exception ex)
        {
          MessageService.ShowError("Error while searching for Source Control binding:\n\n" + ex.Message, "");
        }
      }
    }
  }

  /// <summary>
  /// Evaluates to true if the target solution is under scc control by our provider.
  /// </summary>
  class IsSccProviderControlled : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      var sccProvider = SourceControlService.CurrentSourceControl;
      return (sccProvider != null) && (sccProvider is SCCProvider);
    }
  }

  /// <summary>
  /// Evaluates to true if there are files in the selected solution which can be checked in.
  /// Refers to the selected tree view nodes.
  /// </summary>
  class IsSccCheckinVisible : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return SCCProviderUtil.SelectedNodesContainsFileState(new[] { StatusKind.LocalModification,
                                                                    StatusKind.LocalModificationNotModified,
                                                                    StatusKind.Added,
                                                                    StatusKind.Deleted});
    }
  }

  /// <summary>
  /// Evaluates to true if the currently selected item(s) in the project explorer can be compared.
  /// </summary>
  class IsSccCompareVisible : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return SCCProviderUtil.SelectedNodeContainsFileState(new[] { StatusKind.LocalModification,
                                                                   StatusKind.LocalModificationNotModified } );
    }
  }

  /// <summary>
  /// Evaluates to true if there are files in the selected solution whose changes can be undone.
  /// </summary>
  class IsSccUndoChangesVisible : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return SCCProviderUtil.SelectedNodesContainsFileState(new[]{ StatusKind.LocalModification,
                                                                   StatusKind.LocalModificationNotModified,
                                                                   StatusKind.Modified});
    }
  }

  /// <summary>
  /// Evaluates to true if there are files in the selected solution which are stored in the VCS,
  /// but are not checked out.
  /// </summary>
  class IsSccCheckoutVisible : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return SCCProviderUtil.SelectedNodeContainsFileState(new[] { StatusKind.ReadOnly });
    }
  }

  /// <summary>
  /// Evaluates to true if there are files in the selected solution which are stored in the VCS,
  /// but are not checked out and more than one file is selected.
  /// </summary>
  class IsSccCheckoutRecursiveVisible : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      SCCProvider sccProvider = SourceControlService.CurrentSourceControl as SCCProvider;

      if (sccProvider != null && !sccProvider.OfflineMode)
      {
        string[] selectedNodeFileNames = SourceControlUtil.GetSelectedNodeFileNames();

        if (selectedNodeFileNames.Length > 1)
          return SCCProviderUtil.ContainsFileStates(sccProvider, selectedNodeFileNames,
                                                 new[] { StatusKind.ReadOnly });
      }

      return false;
    }
  }

  /// <summary>
  /// Evaluates to true if there are files in the selected solution which are stored in the VCS,
  /// but are currently checked out.
  /// </summary>
  class IsSccUncheckoutVisible : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return !new IsSccUndoChangesVisible().IsValid(null, null) &&
             SCCProviderUtil.SelectedNodesContainsFileState(new[] { StatusKind.Updated });
    }
  }

  /// <summary>
  /// Evaluates to true if there are files in the selected solution which are not under version control.
  /// </summary>
  class IsAddFilesToSourceControlVisible : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return SCCProviderUtil.SelectedNodesContainsFileState(new[] { StatusKind.Unknown })
        && ProjectUtil.IsNodeInProject(ProjectBrowserPad.Instance.SelectedNode);
    }
  }

  /// <summary>
  /// Evaluates to true if there are files in the selected solution 
  /// which are under version control.
  /// </summary>
  class AreSelectedSccFilesUnderSourceControl : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return SCCProviderUtil.SelectedNodesContainsFileState(new[] { StatusKind.LocalModification,
                                                                    StatusKind.LocalModificationNotModified,
                                                                    StatusKind.Updated,
                                                                    StatusKind.ReadOnly,
                                                                    StatusKind.Deleted });
    }
  }

  /// <summary>
  /// Evaluates to true if there are scc providers on the system
  /// </summary>
  class HasAvailableSccProvider : IConditionEvaluator
  {
    public bool IsValid(object caller, Condition condition)
    {
      return SCCProviderService.AvailableProviderInfos.Count > 0;
    }
  }
}
