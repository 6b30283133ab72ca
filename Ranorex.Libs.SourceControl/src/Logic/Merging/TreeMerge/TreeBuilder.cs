namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Initializes a generic element tree from an arbitrary object graph.
    /// </summary>
    /// <typeparam name="T">The type of the data records in the tree, storing the nodes content.</typeparam>
    public class TreeBuilder<T>
    {
        private readonly ITreeMapper<T> mapper;
        private readonly ITreeRenderer<T> renderer;
        private readonly ITreeFormatter<T> formatter;

        /// <summary>
        /// Initializes a new <see cref="TreeBuilder{T}"/>.
        /// </summary>
        public TreeBuilder(ITreeMapper<T> mapper, ITreeRenderer<T> renderer, ITreeFormatter<T> formatter)
        {
            this.mapper = mapper;
            this.renderer = renderer;
            this.formatter = formatter;
        }

        /// <summary>
        /// Initializes a new <see cref="TreeBuilder{T}"/> from an adapter object.
        /// </summary>
        public TreeBuilder(ITreeAdapter<T> adapter)
        {
            // The adapter serves as mapper, renderer and formatter together.
            this.mapper = adapter;
            this.renderer = adapter;
            this.formatter = adapter;
        }

        /// <summary>
        /// Builds a tree from the specified root node and mappging services.
        /// </summary>
        public Tree<T> Build(T root) => Node<T>.Build(this.mapper, this.renderer, this.formatter, root);
    }
}
