namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed partial class FirstRunWizardViewModel
    {
        /// <summary>
        /// The server selection pages are not part of this build, so ChangeQuota adds no page.
        /// </summary>
        partial void BuildSelectServerNavigation();
    }
}
