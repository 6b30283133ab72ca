/*
 * Runs the ADO integration wizard. When the wizard reports success, it wires the ADO module into
 * the open solution: every project references the module assembly, the module is placed first in
 * the setup section of every test suite, and then the project browser is refreshed. A wizard that
 * returns false leaves the solution untouched.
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
  using Ranorex.Contracts.Credential;
  using Ranorex.Contracts.Integrations.ADO;
  using Ranorex.Controls;
  using Ranorex.Core.Testing;
  using Ranorex.Integrations.ADO.DataStore;
  using Ranorex.Integrations.ADO.Resources;
  using Ranorex.Integrations.ADO.ViewModels;
  using Ranorex.Integrations.ADO.Views;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;
  using Ranorex.Sharpdevelop;

  /// <summary>
  /// Start the ADO Integration creation wizard.
  /// </summary>
  public sealed class StartAdoIntegrationCommand : AbstractCommand
  {
    /// <inheritdoc />
    public override void Run()
    {
      var adoCommand = ((ServiceContainer)Services.Locator).GetInstance(typeof(IAdoCommand)) as IAdoCommand;
      if (adoCommand != null)
      {
        if (adoCommand.StartWizard(WorkbenchSingleton.MainWindow))
        {
          AddAdoAssemblyReference(adoCommand.GetAdoModuleAssembly());
          AddModuleToAllProjects(adoCommand.GetAdoModuleName());
          ProjectBrowserPad.RefreshViewCoalescedAsync();
        }
      }
      else
      {
        throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IAdoCommand)}'.");
      }
    }

    private static void AddModuleNodeToAllTestSuites(ModuleBrowserModuleNode moduleBrowserNode)
    {
      var testSuiteFiles = ProjectService.OpenSolution.Projects.SelectMany(p => p.GetTestSuites().Select(ts => ts.FileName));
      foreach (var fileName in testSuiteFiles)
      {
        var testSuite = RxTestingUtil.GetTestSuiteByFileName(fileName);

        if (testSuite != null)
        {
          var tsContainer = testSuite.TestCaseNodeEntry;
          // A missing setup node is created, so every loaded suite gets a place for the module.
          // Such a suite is saved together with its new setup node.
          tsContainer.CreateSetupNodeIfNull();

          // Adding is idempotent by name: a suite whose setup already holds a child with the
          // module's name is neither changed nor saved. Otherwise the module goes in at index 0,
          // so setup children [A, B] become [M, A, B].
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

    private static void AddAdoAssemblyReference(Assembly asm)
    {
      foreach (var project in ProjectService.OpenSolution.Projects)
      {
        // A project is saved only when the reference was newly added, so repeated runs leave
        // unchanged projects alone.
        if (MsBuildProjectUtil.EnsureAssemblyReferenceAdded(project, asm))
        {
          project.Save();
        }
      }
    }

    private static void AddModuleToAllProjects(string moduleName)
    {
      // Looks up the module browser node with exactly this name. If the module isn't listed, no
      // test suite is changed.
      var adoModule = SharpDevelopHelper.TestModuleBrowser.TvTestModuleBrowser.AllNodes
        .Select(n => n.Tag)
        .FirstOrDefault(n => n is ModuleBrowserModuleNode tn && tn.Name.Equals(moduleName)) as ModuleBrowserModuleNode;

      if (adoModule == null)
      {
        return;
      }

      AddModuleNodeToAllTestSuites(adoModule);
    }
  }
}
