namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    /// <summary>
    /// The page that shows a selection tree; told when a check box of the tree changes.
    /// </summary>
    internal interface ITreeViewHost
    {
        void TreeViewHasChanged();
    }
}
