/*
 * After the user confirms, this removes the TestRail integration. It clears any existing
 * integration state, drops the TestRail entry from the solution folder, and deletes the TestRail
 * store and YAML files found in the solution directory.
 */
namespace Ranorex.Addins.Integrations
{
  using System.IO;
  using ICSharpCode.Core;
  using ICSharpCode.SharpDevelop;
  using ICSharpCode.SharpDevelop.Project;
  using Ranorex.Contracts.Integrations;
  using Ranorex.Contracts.Integrations.Studio;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;

  /// <summary>
  /// Removes TestRail Integration from Studio.
  /// </summary>
  public sealed class RemoveTestRailCommand : AbstractCommand
  {
    /// <summary>
    /// These names locate the solution folder item and the two files in the solution directory.
    /// </summary>
    private const string TestRailSolutionItemName = "TestRail";
    private const string TestRailStoreFileNameWithExtension = "TestRail.trsd";
    private const string TestRailYamlFileName = "TestRail.yaml";

    /// <inheritdoc cref="AbstractCommand.Run"/>
    public override void Run()
    {
      if (MessageService.AskQuestion(
        StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.TestRailIntegrationMenu.RemoveConnectionQuestion}"),
        StringParser.Parse("${res:Ranorex.Workbench.MainMenu.Tools.TestRailIntegrationMenu.Remove}")))
      {
        var integration = Services.Locator.GetInstance<IIntegration>();
        if (integration.IsAnyIntegrated())
        {
          integration.RemoveIntegration();
        }

        var integrationStudioService = Services.Locator.GetInstance<IIntegrationStudioService>();
        integrationStudioService.RemoveFromSolutionFolder(TestRailSolutionItemName);

        // With no open solution or an empty directory, only file deletion is skipped; the
        // integration and solution folder steps have already run.
        var projectDirectory = ProjectService.OpenSolution?.Directory;
        if (!string.IsNullOrEmpty(projectDirectory))
        {
          var testRailFileName = Path.Combine(projectDirectory, TestRailStoreFileNameWithExtension);
          if (File.Exists(testRailFileName))
          {
            // Each file is removed only if it exists, without a refresh, and this command requests
            // no browser refresh afterwards.
            FileService.RemoveFile(testRailFileName, refresh: false);
          }
          var testRailYamlFileName = Path.Combine(projectDirectory, TestRailYamlFileName);
          if (File.Exists(testRailYamlFileName))
          {
            FileService.RemoveFile(testRailYamlFileName, refresh: false);
          }
        }
      }
    }
  }
}
