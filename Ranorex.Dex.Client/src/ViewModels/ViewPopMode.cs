namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// How a pushed page treats the navigation history.
    /// </summary>
    public enum ViewPopMode
    {
        /// <summary>Going back removes only this page.</summary>
        RemoveSelf,

        /// <summary>Going back from this page removes all pages.</summary>
        RemoveAll,

        /// <summary>The history is cleared before this page is pushed.</summary>
        ClearHistoryAndPush
    }
}
