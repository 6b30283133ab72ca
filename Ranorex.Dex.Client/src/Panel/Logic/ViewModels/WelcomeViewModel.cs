using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    /// <summary>
    /// Page shown while no agent is configured.
    /// </summary>
    public sealed class WelcomeViewModel : PageViewModel, IHideHomeButton
    {
        public WelcomeViewModel()
        {
            Title = Localization.Panel.AgentsTitle;
        }
    }
}
