namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// A page shown by a PageNavigationViewModel.
    /// </summary>
    public interface IPageViewModel
    {
        string Title { get; }
    }
}
