using System.Collections.Generic;

namespace Ranorex.Controls
{
    /// <summary>
    /// node used in ModuleBrowser
    /// </summary>
    public class ModuleBrowserNode : RanorexTreeNode
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ModuleBrowserNode(string text) : base(text)
        {
        }

        /// <summary>
        /// Id for node
        /// </summary>
        public Ranorex.Core.CaseInsensitiveString RefId { get; set; }

        /// <summary>
        /// flag for indicating if node is for extern reference only
        /// </summary>
        public bool IsExternRefNode { get; set; }

        /// <summary>
        /// File where node is defined
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Returns either current node or the first ancestor of current node of the given type
        /// </summary>
        /// <typeparam name="T">Type of seeked node</typeparam>
        /// <returns>current node when exists otherwise null</returns>
        public static T GetCurrentOrAncestorNode<T>(ModuleBrowserNode node)
            where T : ModuleBrowserNode
        {
            while ( node != null )
            {
                T castNode = node as T;
                if ( castNode != null )
                {
                    return castNode;
                }
                node = (ModuleBrowserNode)node.Parent;
            }
            return null;
        }

        /// <summary>
        /// returns the descendant nodes of the specific Node
        /// </summary>
        /// <param name="node">Source node</param>
        public static IList<T> GetDescendantNodes<T>(ModuleBrowserNode node)
            where T : ModuleBrowserNode
        {
            var allNodes = new List<T>();
            GetDescendantNodesRecursive(node, allNodes);
            return allNodes;
        }

        /// <summary>
        /// returns the descendant nodes of the specific Node
        /// use GetType() instead of isinstance
        /// </summary>
        /// <param name="node">Source node</param>
        public static IList<T> GetDescendantNodesGetType<T>(ModuleBrowserNode node)
            where T : ModuleBrowserNode
        {
            IList<T> allNodes = new List<T>();
            GetDescendantNodesGetTypeRecursive(node, allNodes);
            return allNodes;
        }

        /// <summary>
        /// helper for GetDescendantNodes method
        /// </summary>
        private static void GetDescendantNodesRecursive<T>(ModuleBrowserNode node, IList<T> allNodes)
            where T : ModuleBrowserNode
        {
            //use current node
            if ( node is T )
            {
                allNodes.Add((T)node);
            }
            //run through child nodes
            foreach ( var childNode in node.Nodes )
            {
                GetDescendantNodesRecursive((ModuleBrowserNode)childNode, allNodes);
            }
        }

        /// <summary>
        /// helper for GetDescendantNodesGetType method
        /// </summary>
        private static void GetDescendantNodesGetTypeRecursive<T>(ModuleBrowserNode node, IList<T> allNodes)
            where T : ModuleBrowserNode
        {
            //use current node
            if ( node.GetType() == typeof(T) )
            {
                allNodes.Add((T)node);
            }
            //run through child nodes
            foreach ( var childNode in node.Nodes )
            {
                GetDescendantNodesGetTypeRecursive((ModuleBrowserNode)childNode, allNodes);
            }
        }
    }
}
