namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Marks a page on which the navigation hides its manage-agents button.
    /// </summary>
    public interface IHideManageAgentsButton
    {
    }
}
