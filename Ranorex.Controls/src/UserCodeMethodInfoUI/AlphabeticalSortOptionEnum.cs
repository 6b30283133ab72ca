namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    /// <summary>
    /// Sort direction of the user-code methods.
    /// </summary>
    internal enum AlphabeticalSortOptionEnum
    {
        SortAscending,
        SortDescending
    }
}
