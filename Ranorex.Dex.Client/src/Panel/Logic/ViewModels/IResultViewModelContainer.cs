/*
 * Page listing agent names, the selected name, and the results view model for the selected agent.
 */
using System.Collections.Generic;
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IResultViewModelContainer : IPageViewModel
    {
        IList<string> Agents { get; }
        string SelectedAgent { get; set; }
        IResultsViewModel SelectedResults { get; }
    }
}
