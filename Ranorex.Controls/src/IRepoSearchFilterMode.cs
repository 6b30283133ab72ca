namespace Ranorex.Controls
{
    /// <summary>
    /// A repository tree model that the search filters by names, paths or both.
    /// </summary>
    internal interface IRepoSearchFilterMode
    {
        RepositoryTreeModel.SearchFilterMode FilterMode { get; set; }
    }
}
