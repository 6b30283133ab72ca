using Ranorex.Mvvm.Trees;

namespace Ranorex.Mvvm.Extensions
{
    /// <summary>
    /// Extension methods for helping to deal with expension state
    /// </summary>
    public static class ExpansionStateExtensions
    {
        /// <summary>
        /// Extension method for storing current expansion state of a node.
        /// Simply returns new instance of ExpansionState&lt;TRecord&gt; with given node.
        /// </summary>
        /// <typeparam name="T">Type of the underlaying record</typeparam>
        /// <param name="node">The tree node for which the state needs to be stored</param>
        /// <returns>Tree expansion state</returns>
        public static ExpansionState<T> StoreCurrentExpansionState<T>(this TreeNodeViewModel<T> node)
        {
            // Creates a fresh state object on every call; nothing is stored on the node, so the
            // caller owns the returned snapshot.
            return new ExpansionState<T>(node);
        }
    }
}
