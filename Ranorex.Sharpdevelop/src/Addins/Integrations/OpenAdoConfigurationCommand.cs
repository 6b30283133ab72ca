/*
 * A menu command that resolves the ADO command service from the service container and asks it to
 * show its log-in view, owned by the workbench main window.
 */
namespace Ranorex.Addins.Integrations
{
  using System;
  using ICSharpCode.Core;
  using ICSharpCode.SharpDevelop;
  using ICSharpCode.SharpDevelop.Gui;
  using Ranorex.Contracts.Integrations.ADO;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;

  /// <summary>
  /// Opens the ADO Integration log-in view.
  /// </summary>
  public sealed class OpenAdoConfigurationCommand : AbstractCommand
  {
    /// <inheritdoc />
    public override void Run()
    {
      // Any lookup result that is not an IAdoCommand, including null, leads to the exception below
      // instead of opening the view.
      if (((ServiceContainer)Services.Locator).GetInstance(typeof(IAdoCommand)) is IAdoCommand adoCommand)
      {
        adoCommand.StartLogInView(WorkbenchSingleton.MainWindow);
      }
      else
      {
        throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IAdoCommand)}'.");
      }
    }
  }
}
