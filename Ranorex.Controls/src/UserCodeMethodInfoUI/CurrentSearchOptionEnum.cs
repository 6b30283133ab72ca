namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    /// <summary>
    /// Where the search term of the user-code method browser is looked for.
    /// </summary>
    internal enum CurrentSearchOptionEnum
    {
        SearchInAll,
        SearchInName,
        SearchInNamespace,
        SearchInDescription
    }
}
