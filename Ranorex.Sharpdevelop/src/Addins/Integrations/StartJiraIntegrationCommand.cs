/*
 * Runs the Jira integration wizard. When the wizard reports success, the integration's store file
 * is opened in the workbench, every project gets the module assembly reference, the module is
 * placed first in the setup section of every test suite, and the project browser is refreshed. A
 * wizard that returns false leaves the solution untouched.
 */
namespace Ranorex.Addins.Integrations
{
  using System;
  using System.Linq;
  using System.Reflection;
  using ICSharpCode.Core;
  using ICSharpCode.SharpDevelop;
  using ICSharpCode.SharpDevelop.Gui;
  using ICSharpCode.SharpDevelop.Project;
  using Ranorex.Contracts.Integrations.Jira;
  using Ranorex.Controls;
  using Ranorex.Core.Testing;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;
  using Ranorex.Sharpdevelop;

  /// <summary>
  /// Start the Jira Integration creation wizard.
  /// </summary>
  public sealed class StartJiraIntegrationCommand : AbstractCommand
  {
    /// <inheritdoc />
    public override void Run()
    {
      var jiraCommand = ((ServiceContainer)Services.Locator).GetInstance(typeof(IJiraCommand)) as IJiraCommand;
      if (jiraCommand != null)
      {
        if (jiraCommand.StartWizard(WorkbenchSingleton.MainWindow))
        {
          // The store file is opened before any project or test suite is changed.
          FileService.OpenFile(jiraCommand.GetStoreFilePath().Value, true);
          AddJiraAssemblyReference(jiraCommand.GetJiraModuleAssembly());
          AddModuleToAllProjects(jiraCommand.GetJiraModuleName());
          ProjectBrowserPad.RefreshViewCoalescedAsync();
        }
      }
      else
      {
        throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IJiraCommand)}'.");
      }
    }

    private static void AddModuleNodeToAllTestSuites(ModuleBrowserModuleNode moduleBrowserNode)
    {
      var testSuitsFile = ProjectService.OpenSolution.Projects.SelectMany(p => p.GetTestSuites().Select(ts => ts.FileName));
      foreach (var fileName in testSuitsFile)
      {
        var testSuite = RxTestingUtil.GetTestSuiteByFileName(fileName);

        if (testSuite != null)
        {
          var tsContainer = testSuite.TestCaseNodeEntry;
          // A missing setup node is created, so the module always has a place; such a suite is
          // saved with its new setup node.
          tsContainer.CreateSetupNodeIfNull();

          // A suite whose setup already holds a child with the module's name is left unchanged and
          // unsaved. Otherwise the module is inserted first, so [A, B] becomes [M, A, B].
          if (tsContainer.SetupNode.Children.All(c => c.Name != moduleBrowserNode.Name))
          {
            TestSuiteEntry tsEntry;
            TestModuleBrowser.TryConvertNodeToEntry(moduleBrowserNode, out tsEntry);
            tsContainer.SetupNode.InsertChildInternal(tsEntry, 0);
            FileService.SafeFileSave(fileName, testSuite.ToXmlDoc(), true);
          }
        }
      }
    }

    private static void AddJiraAssemblyReference(Assembly asm)
    {
      foreach (var project in ProjectService.OpenSolution.Projects)
      {
        // A project is saved only when the reference was newly added.
        if (MsBuildProjectUtil.EnsureAssemblyReferenceAdded(project, asm))
        {
          project.Save();
        }
      }
    }

    private static void AddModuleToAllProjects(string moduleName)
    {
      // Looks up the module browser node with exactly this name, compared case-sensitively. If the
      // module is missing, the test suites stay as they are.
      var jiraModule = SharpDevelopHelper.TestModuleBrowser.TvTestModuleBrowser.AllNodes
        .Select(n => n.Tag)
        .FirstOrDefault(n => n is ModuleBrowserModuleNode tn && tn.Name.Equals(moduleName)) as ModuleBrowserModuleNode;

      if (jiraModule == null)
      {
        return;
      }

      AddModuleNodeToAllTestSuites(jiraModule);
    }
  }
}
