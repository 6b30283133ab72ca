/*
 * Window that hosts the wizard. The constructor binds the view model, sets the owner, subscribes
 * to WizardFinished and closes the window on Escape. When the wizard finishes successfully, the
 * window closes and offers to open AdoTestCaseMapperDialog with a new TestCaseMapperViewModel.
 * Errors whose text mentions AdoDataStore.DataFileName are shown under the ErrorLoadingFile title,
 * and other errors under ErrorOpeningMapper.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Validation;
using Ranorex.Integrations.ADO.DataStore;
using Ranorex.Integrations.ADO.Resources;
using Ranorex.Integrations.ADO.ViewModels;

namespace Ranorex.Integrations.ADO.Views;

internal partial class WizardView : Window
{
    private readonly WizardViewModel viewModel;

    public WizardView(WizardViewModel viewModel, Window owner)
    {
        InitializeComponent();
        this.viewModel = viewModel;
        DataContext = viewModel;
        // This subscription is the only path to the mapper prompt; the handler acts only when
        // FinishedSuccessfully is true.
        viewModel.WizardFinished += HandleWizardViewModelFinished;
        Owner = owner;
        // PreviewKeyDown tunnels, so this window sees Escape before its child controls do; closing
        // this way does not change FinishedSuccessfully.
        PreviewKeyDown += HandleEscPressed;
    }

    private void HandleEscPressed(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
            Close();
    }

    private void Help_Click(object sender, RoutedEventArgs e)
    {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://support.example/help/map-tests-to-test-cases") { UseShellExecute = true });

    }

    private void HandleWizardViewModelFinished(object sender, EventArgs args)
    {
        // When the wizard finishes unsuccessfully, nothing happens and the window stays open.
        if (viewModel.FinishedSuccessfully)
        {
            // The wizard closes before the prompt appears, so neither the prompt nor the mapper is
            // shown on top of it.
            Close();
            try
            {
                if (MessageBox.Show(ADOIntegrationResources.ADOConnectedSuccess +
                                    Environment.NewLine
                                    + ADOIntegrationResources.OpenMapperConfirmation
                        ,
                        ADOIntegrationResources.ADOConnected,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Information) ==
                    MessageBoxResult.Yes)
                {
                    try
                    {
                        // open a data grid window and populate it using the TestCaseMapperViewModel
                        var mapperViewModel = new TestCaseMapperViewModel();

                        // The mapper is owned by the application's main window because the wizard,
                        // its former owner, has already closed.
                        var dataGridWindow = new AdoTestCaseMapperDialog
                        {
                            DataContext = mapperViewModel,
                            Owner = Application.Current.MainWindow,
                            WindowState = WindowState.Normal,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            ShowInTaskbar = true,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                        };
                        dataGridWindow.ShowDialog();
                    }
                    catch (FileNotFoundException ex) when (ex.Message.Contains(AdoDataStore.DataFileName))
                    {
                        MessageBox.Show(ex.Message,
                            ADOIntegrationResources.ErrorLoadingFile, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    catch (Exception ex) when (ex.ToString().Contains(AdoDataStore.DataFileName))
                    {
                        MessageBox.Show(ex.Message, ADOIntegrationResources.ErrorLoadingFile, MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors whose text names the data file are dropped without a message here; for
                // example, an unrelated error with message "X" is shown through ErrorWithMessage
                // with "X" filled in.
                if (!ex.ToString().Contains(AdoDataStore.DataFileName))
                    MessageBox.Show(string.Format(ADOIntegrationResources.ErrorWithMessage, ex.Message),
                        ADOIntegrationResources.ErrorOpeningMapper, MessageBoxButton.OK, MessageBoxImage.Error);


            }
        }
    }
}
