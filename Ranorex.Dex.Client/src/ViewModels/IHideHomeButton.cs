namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Marks a page on which the navigation hides its home button.
    /// </summary>
    public interface IHideHomeButton
    {
    }
}
