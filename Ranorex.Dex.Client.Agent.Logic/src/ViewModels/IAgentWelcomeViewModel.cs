using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    /// <summary>
    /// First page of the first run wizard.
    /// </summary>
    public interface IAgentWelcomeViewModel : ICanGoNext
    {
    }
}
