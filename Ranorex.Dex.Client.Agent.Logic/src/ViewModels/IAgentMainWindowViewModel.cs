/*
 * Main window contract that exposes only a read-only title string.
 */
namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IAgentMainWindowViewModel
    {
        string Title { get; }
    }
}
