/*
 * Supplies the Aga tree view with nodes built from Element objects, starting from one root element
 * and loading each node's children only when the view asks for them. An optional filter, set with
 * SetFilterList, keeps the chosen elements plus all their ancestors and hides other branches down
 * to the deepest chosen element's depth. The two filter dictionaries and that depth are the shared
 * state GetChildren reads. Each node caches its label, icon, visibility, validity and leaf status
 * when built, and IsLeaf answers from that cache. GetAllSubNodes walks a subtree through
 * GetChildren and collects its elements into one reused list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;
using System.Drawing;
using static Ranorex.Core.Util;
using Aga.Controls.Tree;
using Ranorex.Controls.Utils;

namespace Ranorex.Controls
{
    /// <summary>
    /// Element tree model
    /// </summary>
    public class ElementTreeModel : ITreeModel
    {
        /// <summary>
        /// Element shown as the single top-level node; set once in the constructor.
        /// </summary>
        private readonly Element currentRoot;
        /// <summary>
        /// Filter elements plus every ancestor of each; null means no filter, and an empty
        /// dictionary hides all children. Only the keys are used, the values are always true.
        /// </summary>
        private Dictionary<Element, bool> filterList;
        /// <summary>
        /// The elements passed to SetFilterList themselves, without ancestors; membership marks a
        /// node as highlighted.
        /// </summary>
        private Dictionary<Element, bool> filterLeafList;
        /// <summary>
        /// Reused result buffer of GetAllSubNodes; the same instance is handed to callers, so
        /// clearing it also empties lists they hold.
        /// </summary>
        private readonly List<Element> currentAndSubItems = new List<Element>();
        /// <summary>
        /// Number of ancestors of the deepest filter element; children deeper than this are shown
        /// even when they are not in the filter.
        /// </summary>
        private int maxFilterDepth;
        
        /// <summary>
        /// initialize element tree model
        /// </summary>
        public ElementTreeModel(Element root, ElementTreeModel oldVersion)
        {
            currentRoot = root;
            if(oldVersion != null)
            {
                // The dictionaries are taken by reference, so old and new model share them, and a
                // later SetFilterList with a non-null list on either one clears and refills the
                // shared contents.
                filterList = oldVersion.filterList;
                filterLeafList = oldVersion.filterLeafList;
            }
            // maxFilterDepth is not copied and is recomputed here; measuring all keys gives the
            // same maximum as measuring only the leaves, since ancestors are always shallower.
            if(filterList != null)
            {
                UpdateFilterDepth(filterList.Keys);
            }
        }
        
        /// <summary>
        /// Element filter list
        /// </summary>
        public IDictionary<Element, bool> FilterList
        {
            get {return filterList;}
        }
        
        /// <summary>
        /// Element filter leaf list
        /// </summary>
        public ICollection<Element> FilterLeafList
        {
            get {return filterLeafList.Keys;}
        }

        /// <summary>
        /// Sets the filter list.
        /// </summary>
        /// <param name="elements">Elements.</param>
        public void SetFilterList(IList<Element> elements)
        {
            // A null list turns filtering off, so GetChildren shows every child.
            if(elements == null)
            {
                filterList = null;
                filterLeafList = null;
                return;
            }
            // Existing dictionaries are cleared rather than replaced, which keeps references
            // shared with another model pointing at the current contents.
            if(filterList == null) {
                filterList = new Dictionary<Element, bool>();
            } else {
                filterList.Clear();
            }
            if(filterLeafList == null) {
                filterLeafList = new Dictionary<Element, bool>();
            } else {
                filterLeafList.Clear();
            }
            var aborted = false;
            foreach(var e in elements)
            {
                // Each element walks up to the root, adding itself and every ancestor; e.g. an
                // element C under B under root A adds C, B and A to filterList but only C to
                // filterLeafList.
                filterLeafList[e] = true;
                var curr = e;
                do {
                    filterList[curr] = true;
                    curr = curr.Parent;
                    // The abort check runs once per ancestor step, so a long build over many
                    // elements can be cancelled through the abort scope.
                    if(Utils.KeyboardAbortScope.IsScopeAborted)
                    {
                        aborted = true;
                        break;
                    }
                } while(curr != null);
                if(aborted)
                    break;
            }
            // An aborted build drops both dictionaries, so a partly built filter is never applied
            // and the tree shows everything.
            if(aborted)
            {
                filterList = null;
                filterLeafList = null;
            }
            else
            {
                // Only the passed elements are measured, as they are the deepest points of the
                // filter.
                UpdateFilterDepth(elements);
            }
        }

        /// <summary>
        /// Determines whether the specified tree path is leaf.
        /// </summary>
        /// <param name="treePath">Tree path.</param>
        public bool IsLeaf(TreePath treePath)
        {
            // Reads the value stored by GetChildren; a node whose children were never fetched
            // reports the default false.
            return (treePath.LastNode as ElementTreeNode).CachedLeaf;
        }

        /// <summary>
        /// returns the children of the Node
        /// </summary>
        /// <param name="treePath"></param>
        /// <returns></returns>
        public System.Collections.IEnumerable GetChildren(TreePath treePath)
        {
            List<ElementTreeNode> list = null;
            var rootElem = currentRoot;
            // An empty path asks for the top level, which is always just the root node, whatever
            // the filter holds.
            if (treePath.IsEmpty())
            {
                list = new List<ElementTreeNode>();
                // The second argument of CreateNodeFromElement is the highlight flag, so
                // highlighting means being a filter leaf; the root is always marked as in the
                // filter.
                var leaf = (filterLeafList != null) ? 
                        filterLeafList.ContainsKey(rootElem) : false;
                list.Add(CreateNodeFromElement(rootElem, leaf, true));
                return list;
            }
            
            // this is a slow operation, because children of each node are fetched until some results come through.
            using(treePath.FullPath.Length < 2 ? null : new CursorContext(Cursors.WaitCursor))
            {
                // The wait cursor above is only shown for paths of two or more nodes; a null
                // resource in a using statement disposes nothing.
                var node = treePath.LastNode as ElementTreeNode;
                // An empty but non-null filter means no element was chosen, so every expanded node
                // stays empty.
                if (filterList != null && filterList.Count == 0)
                {
                    return new List<ElementTreeNode>();
                }
                if(node != null && node.Tag is Element)
                {
                    using(new CacheSessionContext(false))
                    {
                        list = new List<ElementTreeNode>();
                    
                        try
                        {
                            var children = (node.Tag as Element).Children;
                            // cache element's leaf info, in order to avoid Query
                            // calls during later calls to "IsLeaf"
                            node.CachedLeaf = (children.Count == 0);
                        
                            foreach(var curr in children)
                            {
                                // drawHighlight means the child lies on a filter path, leaf means
                                // it is a filter element itself; both are false without a filter.
                                var drawHighlight = (filterList != null) ? 
                                    filterList.ContainsKey(curr) : false;
                                var leaf = (filterLeafList != null) ? 
                                    filterLeafList.ContainsKey(curr) : false;
                                // A child is kept with no filter, when it lies on a filter path,
                                // or when it is deeper than every filter element; e.g. with
                                // maxFilterDepth 3 an unlisted child at depth 2 is hidden while
                                // any child at depth 4 is shown.
                                if (filterList == null || drawHighlight
                                    || GetDepth(curr) > maxFilterDepth)
                                    list.Add(CreateNodeFromElement(curr, leaf, drawHighlight));
                            }
                    
                            return list;
                        }
                        catch (IOException)
                        {
                            // A read failure yields null rather than a list; GetCurrentAndSubNodes
                            // treats that as no children.
                            return null;
                        }
                    }
                }
            }

            // Reached when the last node is not an element node, so list is still null.
            return list;
        }
        
        /// <summary>
		///  Gets the nodes with all subnodes of the rootNode.
		/// </summary>
		/// <param name="root">The root node.</param>
        public IList<Element> GetAllSubNodes(TreeNodeAdv root)
        {
            return GetCurrentAndSubNodes(root);
        }
        
        /// <summary>
		///  Clears the sub nodes list.
		/// </summary>
        public void ClearSubNodesList()
        {
            // Empties the same list instance that GetAllSubNodes returned.
            currentAndSubItems.Clear();
        }
        
        public event EventHandler<TreeModelEventArgs> NodesChanged;
        internal void OnNodesChanged(Node item)
        {
            if (NodesChanged != null)
            {
                // The path names the item's parent and the item travels as the changed child.
                TreePath path = GetPath(item.Parent);
                NodesChanged(this, new TreeModelEventArgs(path, new object[] { item }));
            }
        }

        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;

        /// <summary>
        /// Called when [structure changed].
        /// </summary>
        /// <param name="args">Arguments.</param>
        public void OnStructureChanged(TreePathEventArgs args)
        {
            StructureChanged?.Invoke(this, args);
        }

        private static TreePath GetPath(Node item)
        {
            if (item == null)
                return TreePath.Empty;
            else
            {
                // Pushing from the node up to the root and reading the stack gives root-first
                // order: C under B under A is pushed C, B, A and ToArray returns A, B, C.
                Stack<object> stack = new Stack<object>();
                while (item != null)
                {
                    stack.Push(item);
                    item = item.Parent;
                }
                return new TreePath(stack.ToArray());
            }
        }

        private void UpdateFilterDepth(ICollection<Element> elements)
        {
            // Reset first, so an empty collection leaves a depth of 0.
            maxFilterDepth = 0;
            foreach(var curr in elements)
            {
                var pos = GetDepth(curr);
                if(maxFilterDepth < pos)
                    maxFilterDepth = pos;
            }
        }
        
        /// <summary>
        /// Tree node holding element state captured when it is built; CachedLeaf is the one field
        /// that is not read-only, and GetChildren sets it.
        /// </summary>
        internal class ElementTreeNode : Node
        {
            public readonly bool CachedVisible;
            public readonly bool CachedValid;
            public readonly bool IsHighlighted;
            public bool CachedLeaf;
            private string _path = "";

            public ElementTreeNode(string name, bool cachedVis, bool cachedValid, bool hilite, bool infilter)
                :base(name)
            {
                CachedValid = cachedValid;
                CachedVisible = cachedVis;
                IsHighlighted = hilite;
                IsInFilterList = infilter;
            }

            public string ItemPath { get=> _path; set=>_path=value;}

            public override bool IsLeaf => CachedLeaf;

            public bool IsInFilterList { get; set; }
        }

        private static ElementTreeNode CreateNodeFromElement(Element elem, bool highlightNode, bool infilter)
        {
            // create node content
            var name = elem.PreferredCapability.ShortDisplayName;
            var valid = elem.Valid;
            var elemLabel = StringTools.BuildElementLabel(elem, false);
            // Labels longer than 100 characters are cut to 100 and given an ellipsis, so a
            // 150-character label becomes 103 characters.
            if (elemLabel.Length > 100)
                elemLabel = elemLabel.Substring(0, 100) + "...";
            // An empty label leaves just the short display name; otherwise the text reads like
            // Button 'OK', with " (invalid)" appended for invalid elements.
            if (elemLabel.Length > 0)
                name += " '" + elemLabel + "'";
            if (!valid)
                name += " (invalid)";
            var newNode = new ElementTreeNode(name, elem.Visible, valid, highlightNode, infilter)
                          {
                              Image = CreateImageFromElement(elem),
                              Tag = elem,
                          };
            return newNode;
        }

        /// <summary>
        /// Form elements try their application icon first, other elements use the capability icon;
        /// any element with limitations gets a warning icon in front.
        /// </summary>
        private static Image CreateImageFromElement(Element elem)
        {
            Image elemIcon = null;
            // try to get the app icon of a form instead
            // this will provide unique icons for different applications
            try
            {
                Icon appIcon = null;
                if (elem.Role == Role.Form)
                {
                    appIcon = elem.GetAttributeValue("appicon") as System.Drawing.Icon;
                }
                if(appIcon != null)
                {
                    // Icons wider than 16 pixels are scaled to 16 by 16 and the intermediate
                    // bitmap is disposed by the using block; smaller ones are used as converted.
                    var iconBmp = appIcon.ToBitmap();
                    // resize icon, if it's too big
                    if(iconBmp.Width > 16)
                    {
                        using(iconBmp)
                        {
                            elemIcon = Imaging.Resize(iconBmp, 16,16);
                        }
                    }
                    else
                        elemIcon = iconBmp;
                }
            }
            catch (Exception)
            {
                // something went wrong, ignore exception, nothing to do
            }

            // Also reached when the icon lookup threw, because the catch leaves elemIcon null.
            if(elemIcon == null)
            {
                // default to the element's icon
                elemIcon = elem.PreferredCapability.Icon;
            }

            // The warning image comes before the element icon in a horizontal merge.
            if (elem.Limitations.Count > 0)
            {
                elemIcon = ImageUtils.Merge(ImageUtils.MergeMode.Horizontal, new List<Image> {Images.Recorder_StatusWarning16, elemIcon}, 2);
            }

            return elemIcon;
        }

        /// <summary>
        /// Counts ancestors, so the root element has depth 0 and its direct children depth 1.
        /// </summary>
        private static int GetDepth(Element elem)
        {
            var ret = 0;

            var curr = elem.Parent;
            while(curr != null)
            {
                ret++;
                curr = curr.Parent;
            }

            return ret;
        }

        /// <summary>
        /// Returns null for a null node; otherwise refills and returns the shared
        /// currentAndSubItems list.
        /// </summary>
        private List<Element> GetCurrentAndSubNodes(TreeNodeAdv rootNode)
        {
            if (rootNode == null)
                return null;
            var rootElement = rootNode.Tag as ElementTreeNode;
            // Cleared before each walk so results of an earlier call do not accumulate.
            currentAndSubItems.Clear();
            GetCurrentAndSubNodes(rootElement, 0);

            return currentAndSubItems;
        }

        /// <summary>
        /// Recursive walk: level 0 handles only the start node, deeper levels fetch theNode's
        /// children. Each node's descendants are added before the node itself, so A with leaf
        /// children B and C yields B, C, A.
        /// </summary>
        private void GetCurrentAndSubNodes(ElementTreeNode theNode, int level)
        {
            List<ElementTreeNode> tmpNodes = new List<ElementTreeNode>();

            if (level == 0)
            {
                tmpNodes.Add(theNode);
            }
            else
            {
                // A null result from GetChildren becomes an empty list, so a failed read ends this
                // branch.
                tmpNodes = GetChildren(GetPath(theNode)) as List<ElementTreeNode> ?? new List<ElementTreeNode>();
            }

            for (int i = 0; i < tmpNodes.Count; i++)
            {
                ElementTreeNode currentNode = tmpNodes[i];
                // Children are fetched here only to count them and fetched again inside the
                // recursive call; the filter applies, so hidden children are not counted.
                int subItemCount = (GetChildren(GetPath(currentNode)) as List<ElementTreeNode>)?.Count ?? 0;
                if (subItemCount > 0 )
                {
                    GetCurrentAndSubNodes(currentNode, level + 1);
                }
                // Tag holds the Element set in CreateNodeFromElement.
                currentAndSubItems.Add(currentNode.Tag as Element);
            }
        }
    }
}
