namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    /// <summary>
    /// Search and sort state of the user-code method browser.
    /// </summary>
    internal interface IMethodViewModel
    {
        CurrentSearchOptionEnum CurrentSearchOption { get; set; }

        ElementSortOptionEnum CurrentElementSortOption { get; set; }

        AlphabeticalSortOptionEnum CurrentAlphabeticalSortOption { get; set; }
    }
}
