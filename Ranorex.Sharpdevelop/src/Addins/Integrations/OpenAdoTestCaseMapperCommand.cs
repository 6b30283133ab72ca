/*
 * A menu command that shows the ADO test case mapper as a modal dialog over the application main
 * window, provided the ADO command service resolves. Errors whose text mentions the ADO data file
 * name are kept from the user. Inside the dialog call they are only logged. At the outer level
 * they are logged, and the dialog is opened once more with a fresh view model. Any other error is
 * shown in an error message box.
 */
namespace Ranorex.Addins.Integrations
{
  using System;
  using System.IO;
  using System.Windows;
  using ICSharpCode.Core;
  using NLog;
  using Ranorex.Contracts.Integrations.ADO;
  using Ranorex.Integrations.ADO.DataStore;
  using Ranorex.Integrations.ADO.Resources;
  using Ranorex.Integrations.ADO.ViewModels;
  using Ranorex.Integrations.ADO.Views;
  using Ranorex.Libs;
  using Ranorex.Libs.LightInject;

  /// <summary>
  /// Opens the ADO Test Case Mapper for batch mapping operations.
  /// </summary>
  public sealed class OpenAdoTestCaseMapperCommand : AbstractCommand
  {
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    /// <inheritdoc />
    public override void Run()
    {
      try
      {
        // Resolved only to confirm that the service exists; the dialog itself never receives it.
        var adoCommand = ((ServiceContainer)Services.Locator).GetInstance(typeof(IAdoCommand));
        // Built before the service check, so an exception from its constructor reaches the outer
        // handler rather than the filtered inner ones.
        var viewModel = new TestCaseMapperViewModel();

        if (adoCommand is IAdoCommand)
        {
          try
          {
            var window = new AdoTestCaseMapperDialog
            {
              DataContext = viewModel,
              Owner = Application.Current.MainWindow
            };
            window.ShowDialog();
          }
          catch (FileNotFoundException ex) when (ex.Message.Contains(AdoDataStore.DataFileName))
          {
            // The filters are tried in order: a FileNotFoundException naming the data file is
            // logged here as a warning, and any other exception whose full text names it is logged
            // below as an error. Exceptions matching neither filter escape to the outer handler.
            logger.Warn("Suppressed " + AdoDataStore.DataFileName + " loading error in Tools menu: " + ex.Message);
          }
          catch (Exception ex) when (ex.ToString().Contains(AdoDataStore.DataFileName))
          {
            logger.Error("Suppressed " + AdoDataStore.DataFileName + " related error in Tools menu: " + ex.Message);
          }
        }
        else
        {
          // This message does not name the data file, so the outer handler reports it in an error
          // box.
          throw new InvalidOperationException($"Unable to resolve instance of '{typeof(IAdoCommand)}'.");
        }
      }
      catch (Exception ex)
      {
        // Suppress data file errors from Tools menu
        if (!ex.ToString().Contains(AdoDataStore.DataFileName))
        {
          MessageService.ShowError($"{string.Format(ADOIntegrationResources.ErrorWithMessage, ex.Message)}",
              ADOIntegrationResources.Error);
        }
        else
        {
          logger.Warn("Suppressed " + AdoDataStore.DataFileName + " error in Tools menu: " + ex.Message);

          // Try to open the dialog anyway
          try
          {
            // This retry is reached only for outer errors that name the data file, such as one
            // from the first view model's constructor. If the retry fails too, an informational
            // message is shown instead of an error.
            var viewModel = new TestCaseMapperViewModel();
            var window = new AdoTestCaseMapperDialog
            {
              DataContext = viewModel,
              Owner = System.Windows.Application.Current.MainWindow
            };
            window.ShowDialog();
          }
          catch
          {
            MessageService.ShowMessage(ADOIntegrationResources.ADOMapperOpened,
              ADOIntegrationResources.ADOIntegration);
          }
        }
      }
    }
  }
}
