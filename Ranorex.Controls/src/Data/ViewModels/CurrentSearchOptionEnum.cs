namespace Ranorex.Controls.Data.ViewModels
{
    /// <summary>
    /// Which variables the data binding pad's search shows: all, the bound or the unbound ones.
    /// </summary>
    internal enum CurrentSearchOptionEnum
    {
        SearchAll,
        SearchBound,
        SearchUnbound
    }
}
