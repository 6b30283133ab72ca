/*
 * Builds the deployment panel control around a view model from ViewModelsFactory, and creates run
 * configuration readers for a test suite file.
 */
using System.Windows;
using System.Windows.Controls;

using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Client.Panel.Views;
using Ranorex.Dex.Client;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Client.Wpf
{
    public static class DeploymentService
    {
        public static Control CreateDeploymentControl(IIDEService ideService)
        {
            // Each call installs a new WebIO in the shared BaseServices before the view model is
            // created.
            BaseServices.WebIO = new WebIO();

            IRemotePanelViewModel viewModel = ViewModelsFactory.CreateRemotePanelViewModel(ideService);
            // Setting DataContext lets the view's bindings resolve against this view model.
            return new RemotePanelView { DataContext = viewModel };
        }

        public static IRunConfigReader CreateRunConfigReader(AbsoluteFilePath testSuiteFile)
        {
            return new RunConfigReader(testSuiteFile, new FileSystemService());
        }
    }
}
