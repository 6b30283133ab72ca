namespace Ranorex.Controls.Repository
{
    /// <summary>
    /// Why a repository changed.
    /// </summary>
    public enum RepositoryChangeReason
    {
        Unknown,
        Loaded,
        Undo,
        Redo,
        Replaced
    }
}
