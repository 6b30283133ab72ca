/*
 * Looks up the Jira command in the shared service container when run, and opens that command's
 * store file path through the file service.
 */
namespace Ranorex.Addins.Integrations
{
  using ICSharpCode.Core;
  using ICSharpCode.SharpDevelop;
  using Ranorex.Contracts.Integrations.Jira;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;

  /// <summary>
  /// Opens the Jira Integration configuration file.
  /// </summary>
  public sealed class OpenJiraConfigurationCommand : AbstractCommand
  {
    /// <inheritdoc />
    public override void Run()
    {
      // A null or non-IJiraCommand lookup result fails the pattern match, so nothing is opened.
      if (((ServiceContainer)Services.Locator).GetInstance(typeof(IJiraCommand)) is IJiraCommand jiraCommand)
      {
        FileService.OpenFile(jiraCommand.GetStoreFilePath().Value, true);
      }
    }
  }
}
