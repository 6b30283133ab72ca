/*
 * Contract for the agent management page: configured and discovered endpoint lists, commands to
 * finish, remove, add a discovered agent or add one manually, a Done event, and InitAsync, which
 * ManageAgentsViewModel uses to start discovery.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IManageAgentsViewModel : IPageViewModel
    {
        ICollection<IManageEndpointViewModel> Agents { get; }
        ICollection<IManageEndpointViewModel> DiscoveredAgents { get; }

        ICommand CommandDone { get; }
        ICommand CommandRemove { get; }
        ICommand CommandAdd { get; }
        ICommand CommandAddManually { get; }

        event EventHandler Done;

        Task InitAsync();
    }
}
