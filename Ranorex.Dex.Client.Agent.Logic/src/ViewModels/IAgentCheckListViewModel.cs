/*
 * A checklist page in the wizard that exposes its entries as a list of strings.
 */
using System.Collections.Generic;

using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IAgentCheckListViewModel : ICanGoNext
    {
        List<string> ChecklistEntries { get; }
    }
}
