/*
 * Page that holds the local agent view model, an initializing flag and the last error message; it
 * is disposable.
 */
using System;

using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface ILocalAgentContainerViewModel : IPageViewModel, IDisposable
    {
        ILocalAgentViewModel Agent { get; set; }
        bool IsInitializing { get;set; }
        string LastErrorMessage { get; set; }
    }
}
