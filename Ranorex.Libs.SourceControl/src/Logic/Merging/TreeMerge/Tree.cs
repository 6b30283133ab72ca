using System;
using System.Collections.Generic;
using System.Text;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// A generic element node of a tree.
    /// </summary>
    /// <typeparam name="T">The type of the tree items to be rendererd into and built from.</typeparam>
    public class Tree<T> : Node<T>
    {
        /// <summary>
        /// Cache of the tree's nodes by their identity.
        /// </summary>
        private readonly Dictionary<string, Node<T>> nodesByIdentity = new Dictionary<string, Node<T>>(StringComparer.Ordinal);

        /// <summary>
        /// Initializes a tree.
        /// </summary>
        public Tree(ITreeMapper<T> mapper, ITreeRenderer<T> renderer, ITreeFormatter<T> formatter) : base(null)
        {
            // The root owning itself lets descendants copy Owner from their parent and reach the
            // identity cache.
            this.Owner = this; // tree roots refer to themselves
            this.Mapper = mapper;
            this.Renderer = renderer;
            this.Formatter = formatter;
        }

        /// <summary>
        /// Gets the tree's attached mapper object.
        /// </summary>
        public ITreeMapper<T> Mapper { get; }

        /// <summary>
        /// Gets the tree's attached renderer object.
        /// </summary>
        public ITreeRenderer<T> Renderer { get; }

        /// <summary>
        /// Gets the tree's attached formatter object.
        /// </summary>
        public ITreeFormatter<T> Formatter { get; }

        /// <summary>
        /// Makes a deep clone of the current tree.
        /// </summary>
        public Tree<T> DeepClone()
        {
            // The factory ignores its parent argument because the tree root is cloned with a null
            // parent.
            var clone = DeepClone(null, p => new Tree<T>(Mapper, Renderer, Formatter)) as Tree<T>;
            // Cloned nodes were never registered through OnNodeAdded, so the clone's identity
            // cache must be rebuilt here.
            clone.CheckAndCacheNodeIdentities();
            return clone;
        }

        /// <summary>
        /// Formats the tree nodes using a passed formatter callback, generating a tree-like formatted text.
        /// </summary>
        /// <remarks>Specify -1 to print the whole subtree.</remarks>
        public string Format(Func<Node<T>, string> formatter, int maxLevel = -1)
        {
            var treeText = new StringBuilder();    

            void buildTree(Node<T> node, bool last, string prefix, int level)
            {
                var thisElem = formatter(node) ?? "";
                var brn = last ? new[] { "└─", "   " } : new[] { "├─", "│  " };
                // Each prefix level is three characters, so dropping the first three removes the
                // root's own level from the indentation.
                var name = (!string.IsNullOrEmpty(prefix) ? prefix.Substring(3) + brn[0] + (thisElem != null ? " " : "─┐") : "") + thisElem + "\n";
                treeText.Append(name);

                if (maxLevel == -1 || level < maxLevel)
                {
                    var children = node.Children;
                    var maxIndex = children.Count - 1;
                    var childPrefix = prefix + brn[1];
                    foreach (var child in children)
                    {
                        // Last-child detection relies on ChildIndex being current for every child.
                        buildTree(child, child.ChildIndex == maxIndex, childPrefix, level + 1);
                    }
                }
            }

            // The root has an empty prefix, so it prints without branch characters.
            buildTree(this, false, "", 0);

            return treeText.ToString();
        }

        /// <summary>
        /// Renders a copy of the tree (corresponding roughly to the <see cref="DeepClone"/> operation and mapping results back to a root item.
        /// </summary>
        public new T Render()
        {
            return Render(this.Renderer, this, true);
        }

        /// <summary>
        /// Gets a node of the tree by ID.
        /// </summary>
        public Node<T> FindNodeByIdentity(string id)
        {
            // Throws ArgumentNullException for a null id; an unknown id returns null.
            this.nodesByIdentity.TryGetValue(id, out var ret);

            return ret;
        }

        internal void OnNodeDeleted(Node<T> node)
        {
            this.nodesByIdentity.Remove(node.Identity);
        }

        internal void OnNodeAdded(Node<T> node)
        {
            // Identities must stay unique within a tree, so adding a node whose identity is
            // already present throws.
            if (nodesByIdentity.ContainsKey(node.Identity)) throw new TreeException("Duplicate node identity on add: " + node.Identity);

            this.nodesByIdentity[node.Identity] = node;
        }

        internal void CheckAndCacheNodeIdentities()
        {
            var idSeen = new HashSet<string>(StringComparer.Ordinal);
                        
            this.Visit(node =>
            {
                var id = node.Identity;
                // Null or empty identities are neither checked nor cached, so such nodes cannot be
                // found by FindNodeByIdentity.
                if (!string.IsNullOrEmpty(id))
                {
                    if (idSeen.Contains(id)) throw new TreeException("Duplicate identity '" + id + "'");
                    idSeen.Add(id);

                    // cache node identity in tree indexer
                    this.nodesByIdentity[id] = node;
                }
                return true;
            });
        }
    }
}
