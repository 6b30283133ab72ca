/*
 * Exposes the command bound to downloading an agent.
 */
using System.Windows.Input;
using Ranorex.Dex.Common.Extensions;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IDownloadAgentViewModel
    {
        ICommand CommandDownloadAgent { get; }
    }
}
