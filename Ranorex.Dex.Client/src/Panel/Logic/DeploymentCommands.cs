/*
 * Holds static commands shared across the panel. The four delegate commands run empty actions and
 * are not readonly, so other code can assign different commands. CommandRefresh is a readonly
 * composite built with CanExecuteWhen.AtLeastOne.
 */
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using System.Windows.Input;

namespace Ranorex.Dex.Client.Panel.Logic
{
    public static class DeploymentCommands
    {
        public static ICommand CommandAddAgent =
            new DelegateCommand(() => { });

        public static ICommand CommandDownloadAgent =
            new DelegateCommand(() => { });

        public static readonly CompositeCommand CommandRefresh =
            new CompositeCommand(CompositeCommand.CanExecuteWhen.AtLeastOne);

        public static ICommand CommandOpenResults =
            new DelegateCommand<IAgentViewModel>(_ => { });

        public static ICommand CommandNavigateToPage = new DelegateCommand(() => { });
    }
}
