/*
 * After the user confirms, this removes the Jira integration from the open solution. It removes
 * the store file from the solution items and from disk, drops the module's entry from the setup of
 * every test suite, and removes the module assembly reference from every project, then refreshes
 * the project browser. None of these steps catches exceptions, so a failure stops the steps after
 * it and propagates out of Run.
 */
namespace Ranorex.Addins.Integrations
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using ICSharpCode.Core;
  using ICSharpCode.SharpDevelop;
  using ICSharpCode.SharpDevelop.Project;
  using Ranorex.Contracts.Integrations.Jira;
  using Ranorex.Controls;
  using Ranorex.Core.Testing;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;
  using Ranorex.Sharpdevelop;

  /// <summary>
  /// Removes a Jira applink connection
  /// </summary>
  public sealed class RemoveJiraCommand : AbstractCommand
  {
    /// <inheritdoc />
    public override void Run()
    {
      if (MessageService.AskQuestion(
        StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.JiraIntegrationMenu.RemoveConnectionQuestion}"),
        StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.JiraIntegrationMenu.Remove}")))
      {
        // The service is resolved only after confirmation, so declining the question does nothing
        // even when the service is missing.
        var jiraCommand = ((ServiceContainer)Services.Locator).GetInstance(typeof(IJiraCommand)) as IJiraCommand;
        if (jiraCommand != null)
        {
          RemoveJiraFile(jiraCommand.GetStoreFilePath().Value);
          RemoveModuleFromAllProjects(jiraCommand.GetJiraModuleName());
          RemoveJiraAssemblyReference(jiraCommand.GetJiraModuleAssembly());

          ProjectBrowserPad.RefreshViewCoalescedAsync();
        }
        else
        {
          throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IJiraCommand)}'.");
        }
      }
    }

    private static void RemoveJiraAssemblyReference(Assembly asm)
    {
      foreach (var project in ProjectService.OpenSolution.Projects)
      {
        if (MsBuildProjectUtil.EnsureAssemblyReferenceRemoved(project, asm))
        {
          project.Save();
        }
      }
    }

    private static void RemoveJiraFile(string filePath)
    {
      var jiraFileName = Path.GetFileName(filePath);

      var rootNode = ProjectBrowserPad.Instance.ProjectBrowserControl.RootNode as ISolutionFolderNode;
      // The first solution item whose location contains the bare file name, as a substring, is
      // taken as the store file's entry.
      var item = rootNode.Container.SolutionItems.Items.FirstOrDefault(it => it.Location.Contains(jiraFileName));

      if (item != null)
      {
        rootNode.Container.SolutionItems.Items.Remove(item);
      }

      // The file is removed without a refresh, since Run refreshes the browser after all steps.
      // The solution is saved so that the dropped item persists.
      FileService.RemoveFile(filePath, refresh: false);
      rootNode.Solution.Save();
    }

    private static void RemoveModuleFromAllProjects(string moduleName)
    {
      // Exact, case-sensitive name match against the module browser nodes. If no node matches, the
      // test suites are left unchanged.
      var jiraModule = SharpDevelopHelper.TestModuleBrowser.TvTestModuleBrowser.AllNodes
        .Select(n => n.Tag)
        .FirstOrDefault(n => n is ModuleBrowserModuleNode tn && tn.Name.Equals(moduleName)) as ModuleBrowserModuleNode;

      if (jiraModule == null)
      {
        return;
      }

      RemoveModuleNodeFromAllTestSuites(jiraModule);
    }

    private static void RemoveModuleNodeFromAllTestSuites(ModuleBrowserModuleNode moduleBrowserNode)
    {
      var testSuitsFile = ProjectService.OpenSolution.Projects.SelectMany(p => p.GetTestSuites().Select(ts => ts.FileName));
      foreach (var fileName in testSuitsFile)
      {
        var testSuite = RxTestingUtil.GetTestSuiteByFileName(fileName);

        if (testSuite != null)
        {
          var tsContainer = testSuite.TestCaseNodeEntry;

          // Suites without a setup node are skipped, so none is created just to search it.
          if (tsContainer.HasSetupNode())
          {
            var tsEntry = tsContainer.SetupNode.Children.FirstOrDefault(c => c.Name == moduleBrowserNode.Name);

            if (tsEntry != null)
            {
              tsContainer.SetupNode.RemoveChildInternal(tsEntry);

              // When no setup children remain, the setup node itself is dropped by removing the
              // container's child at index 0, the position this code takes the setup node to hold.
              if (!tsContainer.SetupNode.Children.Any())
              {
                tsContainer.RemoveChildInternal(0);
              }

              // A suite file is saved only when an entry was removed from it.
              FileService.SafeFileSave(fileName, testSuite.ToXmlDoc(), true);
            }
          }
        }
      }
    }
  }
}
