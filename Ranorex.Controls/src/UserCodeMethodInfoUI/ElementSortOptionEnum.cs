namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    /// <summary>
    /// What the user-code methods are sorted by.
    /// </summary>
    internal enum ElementSortOptionEnum
    {
        SortByMethodName,
        SortByNamespace
    }
}
