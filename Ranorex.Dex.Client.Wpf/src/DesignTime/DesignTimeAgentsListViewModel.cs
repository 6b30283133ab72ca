/*
 * Builds a fixed list of two sample agent containers for the designer. It exposes that list both
 * as a plain collection and through a CollectionViewSource view over the same list.
 */
using System.Collections.Generic;
using System.Windows.Data;

using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
    internal sealed class DesignTimeAgentsListViewModel : ViewModel, IAgentListViewModel, IHideHomeButton
    {
        private readonly List<IAgentContainerViewModel> vms = new List<IAgentContainerViewModel>();
        private readonly CollectionViewSource           agentsViewSource = new CollectionViewSource();

        public DesignTimeAgentsListViewModel()
        {
            vms.Add(new DesignTimeAgentContainerViewModel(new DesignTimeAgentViewModel()));
            vms.Add(new DesignTimeAgentContainerViewModel(new DesignTimeAgentViewModel()));
            // The view source wraps the same list that AgentContainers returns. List<T> raises no
            // change notifications, so later additions reach the view only after it is refreshed.
            agentsViewSource.Source = vms;
        }

        public ICollection<IAgentContainerViewModel> AgentContainers
        {
            get { return vms; }
        }

        public System.ComponentModel.ICollectionView AgentsCollectionView
        {
            get { return agentsViewSource.View; }
        }

        public string Title
        {
            get { return Localization.Panel.AgentsTitle; }
        }

        public void Dispose()
        {
        }
    }
}
