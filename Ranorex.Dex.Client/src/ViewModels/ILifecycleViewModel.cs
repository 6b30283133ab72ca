namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Page told when it becomes the current page and when it stops being it.
    /// </summary>
    public interface ILifecycleViewModel
    {
        void OnActive();

        void OnPause();
    }
}
