using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// A generic element node of a tree.
    /// </summary>
    /// <typeparam name="T">The type of the tree items to render into after modifications.</typeparam>
    public class Node<T>
    {
        /// <summary>
        /// The collection of child nodes.
        /// </summary>
        protected List<Node<T>> childCollection;

        /// <summary>
        /// The collection of attributes mapping.
        /// </summary>
        protected Dictionary<string, string> attributeCollection;

        /// <summary>
        /// The element specific scope of the node.
        /// </summary>
        protected string elementScope;

        /// <summary>
        /// Gets the node's owning tree representative.
        /// </summary>
        public Tree<T> Owner { get; protected set; }

        /// <summary>
        /// Gets the node parent.
        /// </summary>
        public Node<T> Parent { get; protected set; }

        /// <summary>
        /// Gets the child nodes of this node.
        /// </summary>
        public IReadOnlyList<Node<T>> Children => this.childCollection;

        /// <summary>
        /// Gets the node's readonly attributes mapping.
        /// </summary>
        public IReadOnlyDictionary<string, string> Attributes => this.attributeCollection;

        /// <summary>
        /// Gets the node's identity.
        /// </summary>
        public string Identity { get; protected set; }

        /// <summary>
        /// Gets the name of this node.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets the node's index in its parent's child list.
        /// </summary>
        public int ChildIndex { get; protected set; }

        /// <summary>
        /// Gets the node scope.
        /// </summary>
        public string Scope => this.elementScope ?? this.Parent?.Scope;

        /// <summary>
        /// Gets the child odering strategy of this node's children.
        /// </summary>
        public NodeChildOrdering ChildOrdering { get; protected set; }

        /// <summary>
        /// When true: for a node that this node merge algorithm cannot attempt to merge children, e.g. scripts and conditions.
        /// </summary>
        public bool IsContentOpaque { get; protected set; }

        /// <summary>
        /// Chekcs whether this node is a root node.
        /// </summary>
        public bool IsRoot => this.Parent == null;

        /// <summary>
        /// Initializes a node base type.
        /// </summary>
        public Node(Node<T> parent, bool init = true)
        {
            // With init false the child and attribute collections stay null; callers such as
            // DeepClone and Build must assign both before the node is used.
            this.Parent = parent;

            if (init)
            {
                this.childCollection = new List<Node<T>>(5);
                // Attribute names compare case-insensitively, so names differing only in case
                // share one entry.
                this.attributeCollection = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Returns itself and all its descendants in pre-order.
        /// </summary>
        public IList<Node<T>> GetDescendantsAndSelf()
        {
            var nodes = new List<Node<T>>();
            Visit(node =>
            {
                nodes.Add(node);
                return true;
            });
            return nodes;
        }

        /// <summary>
        /// Performs a pre-order recersive visit over this node and all of it's descendants.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <returns>True if the visiting is completed.</returns>
        public bool Visit(Func<Node<T>, bool> visitor)
        {
            // A false return from the visitor stops the whole traversal, not only the current
            // subtree, and the false propagates up through every ancestor call.
            if (!visitor(this)) return false;
            foreach (var child in Children)
            {
                if(!child.Visit(visitor)) return false;
            }
            return true;
        }

        /// <summary>
        /// Zero means "not yet computed"; a real hash that happens to be zero is simply recomputed
        /// on every call.
        /// </summary>
        long hash;

        /// <summary>
        /// Return a calculated tree merkle hash of this node and its descendants.
        /// </summary>
        public long GetTreeHash()
        {
            // The cached hash stays valid only because every mutator clears it on this node and
            // all its ancestors through InvalidateLineageHash.
            if (this.hash == 0)
            {
                // xor of node name hash with attribute hashes
                long xorChildrenHash = HashHelper.HashStrings("###" + this.Name);
                // XOR makes the attribute part independent of dictionary order, and the distinct
                // prefixes keep a name string from colliding with a key or value of the same text.
                foreach (var kvp in this.Attributes)
                {
                    long attributeOwnHash = HashHelper.HashStrings("$$" + kvp.Key, "%%%%" + kvp.Value);
                    xorChildrenHash ^= attributeOwnHash;
                }

                // own hash is the combined hash of all direct children hashes
                var childHashes = this.Children.Select(c => c.GetTreeHash()).ToArray();
                // Child hashes are combined in child order, so reordering children changes the
                // parent hash while reordering attributes does not.
                this.hash = HashHelper.HashLongs(xorChildrenHash, HashHelper.HashLongs(childHashes));
            }
            return this.hash;
        }

        /// <summary>
        /// Gets the previous sibling node of this node.
        /// </summary>
        public Node<T> GetPrecedingSibling(Predicate<Node<T>> acceptPredicate = null)
        {
            var siblings = this.Parent?.Children;
            // Relies on ChildIndex matching the position in the parent's list, which
            // RecalculateChildIndices restores after every structural edit.
            var prev = this.ChildIndex > 0
                ? siblings?[this.ChildIndex - 1]
                : null;

            // Rejected siblings are skipped recursively, so the result is the nearest preceding
            // sibling the predicate accepts, or null.
            if (prev != null && acceptPredicate != null && !acceptPredicate(prev)) return prev.GetPrecedingSibling(acceptPredicate);

            return prev;
        }

        /// <summary>
        /// Gets the next sibling node of this node.
        /// </summary>
        public Node<T> GetFollowingSibling(Predicate<Node<T>> acceptPredicate = null)
        {
            var siblings = this.Parent?.Children;
            var next = siblings?.Count > (this.ChildIndex + 1)
                ? siblings[this.ChildIndex + 1]
                : null;

            if (next != null && acceptPredicate != null && !acceptPredicate(next)) return next.GetFollowingSibling(acceptPredicate);

            return next;
        }

        /// <summary>
        /// Returns true if this node has the specified node as an ancestor anywhere up on the tree.
        /// </summary>
        public bool HasAncestor(Node<T> node)
        {
            if (this.Parent == null) return false;
            // Ancestry is decided by ordinal identity comparison, so a node from a different tree
            // with the same identity also counts as an ancestor.
            if (StringComparer.Ordinal.Equals(this.Parent.Identity, node.Identity)) return true;
            return this.Parent.HasAncestor(node);
        }

        /// <summary>
        /// Returns the list of ancestor nodes up until the root node (inclusive) from this one.
        /// </summary>
        public IList<Node<T>> GetAncestors()
        {
            var a = new List<Node<T>>();
            var x = this.Parent;
            while (x != null)
            {
                a.Add(x);
                x = x.Parent;
            }
            return a;
        }

        /// <summary>
        /// Searches for an immediate child node by its identity.
        /// </summary>
        public Tuple<Node<T>, int> FindChildNodeById(string id)
        {
            // -2 marks a null id, -1 an id not found, so callers can tell the two cases apart.
            if (id == null) return Tuple.Create((Node<T>)null, -2);

            // linear search among immediate children
            var cmp = StringComparer.Ordinal;
            var children = this.Children;
            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                if (child.Identity != null)
                {
                    if (cmp.Equals(id, child.Identity)) return Tuple.Create(child, i);
                }
            }
            return Tuple.Create((Node<T>)null, -1);
        }

        /// <summary>
        /// Adds new child node at the specified index.
        /// </summary>
        public void InsertNodeAt(int index, Node<T> node, bool withSubnodes)
        {
            // The inserted node is a deep clone re-parented to this node, so the caller's node is
            // never attached; identities are copied, so inserting a node whose identity is already
            // in the tree throws in OnNodeAdded.
            node = node.DeepClone(this);
            // Without subnodes, only the clone's children are dropped, so only the node itself is
            // registered with the tree.
            if(!withSubnodes) node.childCollection.Clear();
            this.childCollection.Insert(index, node);

            // recursively notify parent tree object
            foreach(var descendant in node.GetDescendantsAndSelf()) this.Owner?.OnNodeAdded(descendant);

            // Hash is invalidated before indices are renumbered; both are needed for later hashing
            // and sibling lookup to match the new structure.
            InvalidateLineageHash();
            RecalculateChildIndices();
        }

        /// <summary>
        /// Removs the child node at the specified index.
        /// </summary>
        public void DeleteNodeAt(int index)
        {
            var child = this.childCollection[index];
            // Removal also unregisters every descendant's identity from the owning tree, so those
            // nodes can no longer be found by identity.
            this.childCollection.RemoveAt(index);
            
            // recursively notify parent tree object
            foreach (var node in child.GetDescendantsAndSelf()) this.Owner?.OnNodeDeleted(node);

            InvalidateLineageHash();
            RecalculateChildIndices();
        }

        /// <summary>
        /// Modifies the position of the child node at the specified index.
        /// </summary>
        public void MoveNode(int index, int targetIndex)
        {
            var c = this.childCollection[index];
            this.childCollection.Insert(targetIndex, c);
            // Inserting before the original shifts it one place right; e.g. moving index 3 to 1
            // inserts at 1, then removes the old copy at 4.
            this.childCollection.RemoveAt(index + (targetIndex <= index ? 1 : 0));

            InvalidateLineageHash();
            RecalculateChildIndices();
        }

        /// <summary>
        /// Sets the specified attribute.
        /// </summary>
        public void SetAttribute(string name, string value)
        {
            var curr = this.attributeCollection.GetOrDefault(name, null);
            if (value != curr)
            {
                // Assigning null removes the attribute, so "absent" and "null" are the same state.
                if (value != null) this.attributeCollection[name] = value;
                else this.attributeCollection.Remove(name);

                InvalidateLineageHash();
            }
        }

        /// <summary>
        /// Sets the node name.
        /// </summary>
        public void SetName(string changedName)
        {
            // The identity is not updated here, so a renamed node keeps its old identity.
            this.Name = changedName;

            InvalidateLineageHash();
        }

        /// <summary>
        /// Deep-clones the current node.
        /// </summary>
        /// <returns></returns>
        public Node<T> DeepClone(Node<T> newParent, Func<Node<T>, Node<T>> ctor = null)
        {
            ctor = ctor ?? (p => new Node<T>(p, false));

            var clone = ctor(newParent);
            // ChildIndex is copied from the source; InsertNodeAt renumbers afterwards, so the
            // copied value only holds while positions match.
            clone.ChildIndex = this.ChildIndex;
            clone.ChildOrdering = this.ChildOrdering;
            clone.Identity = this.Identity;
            clone.Name = this.Name;
            clone.elementScope = this.elementScope;
            clone.IsContentOpaque = this.IsContentOpaque;
            // A clone without a parent owns itself only when the factory created a Tree; otherwise
            // its Owner is null and tree notifications are skipped.
            clone.Owner = newParent?.Owner ?? clone as Tree<T>;
            clone.attributeCollection = new Dictionary<string, string>(this.Attributes as IDictionary<string, string>, StringComparer.OrdinalIgnoreCase);
            clone.childCollection = new List<Node<T>>(this.Children.Select(c => c.DeepClone(clone)));
            return clone;
        }

        /// <summary>
        /// Renders the tree into a new out-of-the-tree node item item.
        /// </summary>
        public T Render()
        {
            return Render(this.Owner.Renderer, this, false);
        }

        internal void InvalidateLineageHash()
        {
            Node<T> node = this;

            // Clears the cache up to the root, since every ancestor's hash includes this subtree.
            do
            {
                node.hash = 0;
                node = node.Parent;
            }
            while (node != null);
        }
        
        internal void RecalculateChildIndices()
        {
            for(int i = 0; i < this.childCollection.Count; i++) this.childCollection[i].ChildIndex = i;
        }

        /// <summary>
        /// Initializes a <see cref="Node{T}"/> from a tree item.
        /// </summary>
        internal static Tree<T> Build(ITreeMapper<T> mapper, ITreeRenderer<T> renderer, ITreeFormatter<T> formatter, T root)
        {
            void build(Node<T> node, T item)
            {
                // Children are taken in mapper order; ChildIndex and derived identities depend on
                // that order.
                var children = mapper.GetChildren(item); // raw retrieve, i.e. no reordering allowed by IConflictSorter
                node.childCollection = new List<Node<T>>(children?.Count ?? 5);
                if (children != null)
                {
                    var nodeNameCounter = new BucketCounter<string>();
                    foreach (var childItem in children)
                    {
                        var child = new Node<T>(node, false);
                        child.ChildIndex = node.Children.Count;
                        // The child is added before initializing so that its parent's identity is
                        // already set when a derived identity is built from it.
                        node.childCollection.Add(child);

                        initializeNode(child, childItem, nodeNameCounter);
                        child.Owner = node.Owner;

                        build(child, childItem);
                    }
                }
            }

            void initializeNode(Node<T> node, T item, BucketCounter<string> nodeNameCounter)
            {
                var attributes = mapper.GetAttributes(item);
                node.attributeCollection = attributes != null
                    ? new Dictionary<string, string>(attributes as IDictionary<string, string>, StringComparer.OrdinalIgnoreCase)
                    : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                node.Name = mapper.GetName(item);
                node.ChildOrdering = mapper.GetChildOrdering(item);
                node.IsContentOpaque = mapper.IsNodeContentOpaque(item);
                // Identity is built after Name, since both derived and unique-by-name identities
                // use the name.
                node.Identity = BuildIdentity(node, item, mapper, nodeNameCounter);
                node.elementScope = mapper.GetScopeId(item);
            }

            var tree = new Tree<T>(mapper, renderer, formatter);
            initializeNode(tree, root, new BucketCounter<string>());
            build(tree, root);
            // Duplicate identities in the source document make Build throw instead of returning a
            // tree.
            tree.CheckAndCacheNodeIdentities();
            return tree;
        }

        internal static string BuildIdentity(Node<T> node, T item, ITreeMapper<T> mapper, BucketCounter<string> nodeNameCounter)
        {
            var identity = mapper.GetIdentity(item);
            if (identity == null) throw new TreeException("Node identities must not be null: " + node.GetPath());

            // multiple derived occurences are differentiated by increasing numbers
            // the identity id mut be generated here so that the tree is initiallly valid-
            // otherwise identity checks may fail later in mutation operations
            var ndIndex = nodeNameCounter.Increment(node.Name);
            // Derived identities nest the parent identity, so they change whenever a derived
            // ancestor's name or same-name position changes.
            if (object.Equals(identity, NodeIdentity.Derived)) return $"{node.Parent?.Identity}/{node.Name}[{ndIndex}]";
            // Unique-by-name identities are checked only for uniqueness across the whole tree, not
            // just among siblings, so equal names elsewhere collide.
            if (object.Equals(identity, NodeIdentity.UniqueByName)) return "#" + node.Name;
            return identity;
        }

        internal string GetPath()
        {
            return $"{Parent?.GetPath()}/{Name}@{ChildIndex}";
        }

        /// <summary>
        /// Renders a root node.
        /// </summary>
        internal static T Render(ITreeRenderer<T> renderer, Node<T> root, bool isDocumentRoot)
        {
            void render(Node<T> source, T item)
            {
                foreach (var node in source.Children)
                {
                    // Only name and attributes are handed to the renderer; identity, scope,
                    // ordering and opacity are not rendered.
                    var cloned = renderer.CreateNode(node.Name, node.Attributes, item, isDocumentRoot: false);
                    renderer.AppendChildNode(item, cloned);
                    render(node, cloned);
                }
            }

            // A node that is not a tree root is rendered without a parent item and not as a
            // document root.
            var newRoot = renderer.CreateNode(root.Name, root.Attributes, default(T), isDocumentRoot);
            render(root, newRoot);
            return newRoot;
        }
    }
}
