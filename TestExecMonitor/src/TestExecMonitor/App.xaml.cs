/*
 * Shows a progress monitor window for a replay process given on the command line, then exits.
 * StartUp parses the arguments into ProviderParams and exits at once with code 1 if they are
 * invalid. Otherwise ShowProgressDialog picks the window type from the mode, binds it to a view
 * model that watches the parent process, and blocks in ShowDialog until the view model closes it.
 * Any failure while setting up the dialog is only logged, so the process still exits with code 0.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Threading;

using Ranorex.Common.Extensions;
using static Ranorex.Core.Controls.TestProgressProvider;
using TestExecMonitor.ViewModels;

namespace TestExecMonitor
{
    public partial class App : Application
    {
        private static class ExitCodes
        {
            public static readonly int Success = 0;

            public static readonly int InvalidInput = 1;
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private static void ShowProgressDialog(ProviderParams providerParams)
        {
            try
            {
                // GetProcessById throws when no process with that id is running; the catch below
                // logs it and the app then exits with Success.
                var parentProcess = Process.GetProcessById(providerParams.ParentProcessId);

                Window dialog;
                switch (providerParams.Mode)
                {
                    case ProgressMode.TestSuite:
                        dialog = new ProgressDialog();
                        break;

                    case ProgressMode.Module:
                        dialog = new ModuleProgressDialog();
                        break;

                    default:
                        throw new ArgumentException("Invalid mode of dialog.");
                }

                // The view model runs this close action on the UI synchronization context once
                // tracking ends, which ends ShowDialog.
                var viewModel = new ProgressDialogViewModel(parentProcess, () => dialog.Close());

                dialog.DataContext = viewModel;

                // Tracking must start before ShowDialog, because ShowDialog blocks until the
                // window is closed.
                viewModel.StartTracking();

                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Failed to init the progress dialog."); ;
            }
        }

        private void StartUp(object sender, StartupEventArgs e)
        {
            if (!ProviderParams.TryCreateParamsFromArgs(e.Args, out ProviderParams providerParams))
            {
                var logStringBuilder = new StringBuilder("TestExecMonitor has been started with invalid parameters:");
                // Every raw argument is logged, so a bad launch can be diagnosed from the log.
                e.Args.ForAll(arg => logStringBuilder.Append(" " + arg));
                logger.Info(logStringBuilder.ToString());

                Current.Shutdown(ExitCodes.InvalidInput);
                return;
            }

            ShowProgressDialog(providerParams);

            Current.Shutdown(ExitCodes.Success);
        }
    }
}
