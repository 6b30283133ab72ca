/*
 * After the user confirms, this tears down the ADO integration of the open solution. It clears the
 * integration state and the ADO solution folder entry, removes the module assembly reference from
 * every project and the module's setup entries from every test suite, and deletes the test map
 * file, the stored credentials and the saved credential key. It then refreshes the project
 * browser. The steps run in that order inside one try block, so an exception thrown directly in
 * Run stops the remaining steps and is shown as an error box. The helpers catch and log their own
 * exceptions, so a failure inside one of them does not stop later steps.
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
  using NLog;
  using Ranorex.Contracts.Credential;
  using Ranorex.Contracts.Integrations;
  using Ranorex.Contracts.Integrations.ADO;
  using Ranorex.Contracts.Integrations.Studio;
  using Ranorex.Controls;
  using Ranorex.Core.Testing;
  using Ranorex.Integrations.ADO.DataStore;
  using Ranorex.Integrations.ADO.Resources;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;
  using Ranorex.Sharpdevelop;

  /// <summary>
  /// Removes a ADO applink connection
  /// </summary>
  public sealed class RemoveAdoCommand : AbstractCommand
  {
    /// <summary>
    /// The item name handed to the solution folder removal.
    /// </summary>
    private const string AdoStoreFileName = "ADO";
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    /// <inheritdoc />
    public override void Run()
    {
      if (MessageService.AskQuestion(
        StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.ADOIntegrationMenu.RemoveConnectionQuestion}"),
        StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.ADOIntegrationMenu.Remove}")))
      {
        try
        {
          // A soft cast: when the service does not resolve to IAdoCommand, the reference and
          // module cleanup is skipped while every other step still runs.
          var adoCommand = ((ServiceContainer)Services.Locator).GetInstance(typeof(IAdoCommand)) as IAdoCommand;
          var integration = Services.Locator.GetInstance<IIntegration>();
          if (integration.IsAnyIntegrated())
          {
            integration.RemoveIntegration();
          }
          var integrationStudioService = Services.Locator.GetInstance<IIntegrationStudioService>();
          integrationStudioService.RemoveFromSolutionFolder(AdoStoreFileName);

          if (adoCommand != null)
          {
            RemoveAdoAssemblyReference(adoCommand.GetAdoModuleAssembly());
            RemoveModuleFromAllProjects(adoCommand.GetAdoModuleName());
          }

          // Remove service files
          var solutionDirectory = Path.GetDirectoryName(ProjectService.OpenSolution?.FileName);
          // The map file is looked for in the directory that contains the solution file.
          RemoveAdoFile(Path.Combine(solutionDirectory, "ado_test_map.json"));

          // Clean up ADO credentials
          var credentialKey = ICSharpCode.Core.PropertyService.Get<string>(AdoDataStore.AdoPropertyName, null);
          // A null key means no credential key was recorded, so the credential store is left
          // alone.
          if (credentialKey != null)
          {
            var credentialStore = (ICredentialsService)Services.Locator.GetInstance(typeof(ICredentialsService));
            credentialStore.DeleteCredentials(credentialKey);
          }

          // Clean up ADO properties
          ICSharpCode.Core.PropertyService.Set<string>(AdoDataStore.AdoPropertyName, string.Empty);

          // The browser is refreshed once, after all file and project changes.
          ProjectBrowserPad.RefreshViewCoalescedAsync();
          MessageService.ShowMessage(ADOIntegrationResources.ADOIntegrationRemovalConfirmation,
            ADOIntegrationResources.ADOIntegrationRemoved);
        }
        catch (Exception ex)
        {
          MessageService.ShowError(ex.Message, ADOIntegrationResources.Error);
        }
      }
    }

    /// <summary>
    /// Each project is saved only when a reference was actually removed. Because the catch wraps
    /// the whole loop, an exception on one project skips all projects after it.
    /// </summary>
    private static void RemoveAdoAssemblyReference(Assembly asm)
    {
      try
      {
        foreach (var project in ProjectService.OpenSolution.Projects)
        {
          if (MsBuildProjectUtil.EnsureAssemblyReferenceRemoved(project, asm))
          {
            project.Save();
          }
        }
      }
      catch (Exception ex)
      {
        logger.Error("Error removing ADO assembly reference: " + ex.Message);
      }
    }

    /// <summary>
    /// A missing file is ignored, and deletion errors are logged at debug level and not rethrown.
    /// </summary>
    private static void RemoveAdoFile(string filePath)
    {
      try
      {
        if (File.Exists(filePath))
        {
          File.Delete(filePath);
          logger.Debug("Removed ADO file: " + filePath);
        }
      }
      catch (Exception ex)
      {
        logger.Debug("Error removing file " + filePath + ": " + ex.Message);
      }
    }

    private static void RemoveModuleFromAllProjects(string moduleName)
    {
      try
      {
        // Takes the first module browser node whose tag is a module node with exactly this name,
        // compared case-sensitively. When none matches, no test suite is touched.
        var adoModule = SharpDevelopHelper.TestModuleBrowser.TvTestModuleBrowser.AllNodes
          .Select(n => n.Tag)
          .FirstOrDefault(n => n is ModuleBrowserModuleNode tn && tn.Name.Equals(moduleName)) as ModuleBrowserModuleNode;

        if (adoModule == null)
        {
          return;
        }

        RemoveModuleNodeFromAllTestSuites(adoModule);
      }
      catch (Exception ex)
      {
        logger.Debug("Error removing module from projects: " + ex.Message);
      }
    }

    private static void RemoveModuleNodeFromAllTestSuites(ModuleBrowserModuleNode moduleBrowserNode)
    {
      try
      {
        // Gathers the test suite file names of every project in the open solution; suites that
        // fail to load are skipped below.
        var testSuitsFile = ProjectService.OpenSolution.Projects.SelectMany(p => p.GetTestSuites().Select(ts => ts.FileName));
        foreach (var fileName in testSuitsFile)
        {
          var testSuite = RxTestingUtil.GetTestSuiteByFileName(fileName);

          if (testSuite != null)
          {
            var tsContainer = testSuite.TestCaseNodeEntry;
            // This ensures SetupNode is non-null before it is searched. The suite file is saved
            // only when an entry was removed.
            tsContainer.CreateSetupNodeIfNull();
            // Only the first setup child with the module's name is removed, and the setup node is
            // kept even if it ends up empty.
            var tsEntry = tsContainer.SetupNode.Children.FirstOrDefault(c => c.Name == moduleBrowserNode.Name);

            if (tsEntry != null)
            {
              tsContainer.SetupNode.RemoveChildInternal(tsEntry);
              FileService.SafeFileSave(fileName, testSuite.ToXmlDoc(), true);
            }
          }
        }
      }
      catch (Exception ex)
      {
        logger.Error("Error removing module from test suites: " + ex.Message);
      }
    }
  }
}
