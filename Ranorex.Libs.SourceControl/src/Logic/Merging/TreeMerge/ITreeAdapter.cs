namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Maps, renders and formats the nodes of one kind of tree, so a <see cref="TreeBuilder{T}"/> can be built from it alone.
    /// </summary>
    /// <typeparam name="T">The type of the data records in the tree.</typeparam>
    public interface ITreeAdapter<T> : ITreeMapper<T>, ITreeRenderer<T>, ITreeFormatter<T>
    {
    }
}
