/*
 * Disposable page view model holding the agent container entries; it also implements
 * IHideHomeButton.
 */
using System;
using System.Collections.Generic;
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IAgentListViewModel : IHideHomeButton, IPageViewModel, IDisposable
    {
        ICollection<IAgentContainerViewModel> AgentContainers { get; }
    }
}
