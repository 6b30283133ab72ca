/*
 * Converts a test suite tree between the form it is stored in and a form that tree merging can
 * handle. In the stored form, structure sits under childhierarchy and node content sits in a
 * separate flatlistofchildren list, keyed by id. ProcessBeforeMerge works on a clone: it folds
 * into each hierarchy node the flat-list entry with the same id, then drops the flat list.
 * ProcessAfterMerge first repairs test case nesting. It then builds a new flat list, sorted by id,
 * from the hierarchy content, and strips hierarchy nodes down to id, name and hierarchy children.
 * Both methods return a fresh tree built with the input tree's mapper, renderer and formatter.
 */
using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Processes <see cref="TestSuite"/> to allow it being merge-able with the
    /// <see cref="TreeMerge"/> approach.
    /// </summary>
    public static class TestSuiteProcessor
    {
        /// <summary>
        /// Names of nodes examined during the pre/post processing.
        /// </summary>
        private const string ChildHierarchyNodeName = "childhierarchy";
        private const string FlatListOfChildrenNodeName = "flatlistofchildren";
        private const string TestSuiteEntryHierarchyNodeName = "testsuiteentryhierarchy";

        private const string TestSuiteNodeName = "testsuite";
        private const string TestCaseNodeName = "testcase";
        private const string SmartFolderNodeName = "smartfoldernode";
        private const string TestModuleNodeName = "testmodule";
        private const string ModuleGroupNodeName = "modulegroup";

        /// <summary>
        /// Names of attributes examined during the pre/post processing.
        /// </summary>
        private const string IdAttributeName = "id";
        private const string NameAttributeName = "name";

        /// <summary>
        /// These nodes are considered as possible parents of the leading flatlist node.
        /// </summary>
        private static readonly HashSet<string> HierarchyNodes =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                TestSuiteNodeName,
                SmartFolderNodeName,
                TestCaseNodeName,
                ModuleGroupNodeName,
                TestModuleNodeName,
                "setup",
                "teardown"
            };

        /// <summary>
        /// Processes the tree before the merge.
        /// </summary>
        public static Tree<XmlNode> ProcessBeforeMerge(Tree<XmlNode> tree)
        {
            try
            {
                // The work happens on a deep clone, so the caller's tree is not changed even when
                // a later step throws.
                var cloned = tree.DeepClone();

                // The map is built before the flat list node is deleted below, so its entries stay
                // reachable for merging afterwards; ids are matched case-insensitively and
                // duplicate ids make ToDictionary throw.
                var flatListMap = GetFlatlistMap(cloned);
                var hierarchyNode = GetHierarchyNode(cloned);
                var flatListNode = GetFlatListNode(cloned);

                flatListNode.Parent.DeleteNodeAt(flatListNode.ChildIndex);

                foreach (var node in hierarchyNode.GetDescendantsAndSelf())
                {
                    // The childhierarchy container has no flat-list entry of its own, but every
                    // other node beneath it, at any depth, must have one.
                    if (node.Name == ChildHierarchyNodeName)
                    {
                        continue;
                    }

                    // A missing id becomes the empty key; an id with no flat-list entry makes the
                    // indexer throw, which surfaces as the InvalidOperationException below.
                    var nodeId = node.Attributes.GetOrDefault(IdAttributeName, string.Empty);
                    MergeNodes(flatListMap[nodeId], node);
                }

                // The edited clone is rendered back to XML and rebuilt into a new tree rather than
                // returned directly.
                var treeBuilder = new TreeBuilder<XmlNode>(tree.Mapper, tree.Renderer, tree.Formatter);
                return treeBuilder.Build(cloned.Render());
            }
            catch(Exception e)
            {
                // Any failure here, such as a missing section, a duplicate flat-list id or a node
                // without a flat-list entry, is rethrown keeping only its message inside the
                // localized text.
                throw new InvalidOperationException(string.Format(SourceControl.Resources.Localization.TestSuiteMergerPreprocessFailed1A, e.Message));
            }
        }

        /// <summary>
        /// Processes the tree after the merge.
        /// </summary>
        public static Tree<XmlNode> ProcessAfterMerge(Tree<XmlNode> tree)
        {
            // Takes the first child of the #childhierarchy node and then that child's first child;
            // if that second child is absent, the repair loop below does nothing.
            var rootChild = tree.FindNodeByIdentity("#childhierarchy").Children.First().Children.FirstOrDefault();

            // Visits nodes in the reverse of GetDescendantsAndSelf order, so later and deeper
            // nodes are handled first; the root child only anchors the walk and is not repaired
            // itself.
            foreach (var current in rootChild?.GetDescendantsAndSelf().Reverse() ?? Enumerable.Empty<Node<XmlNode>>())
            {
                if (current == rootChild)
                {
                    continue;
                }

                // Builds the chain examined for current: the reversed ancestors from the first
                // testsuite node onward, skipping that node and the one after it, and then current
                // appended at the end.
                var testSuiteAncestors = current.GetAncestors().Reverse().SkipWhile(n => n.Name != TestSuiteNodeName).Skip(2).ToList();
                testSuiteAncestors.Add(current);

                // Walking the chain, a testcase below an earlier testcase is renamed to
                // smartfoldernode. A testmodule or modulegroup right after a smartfoldernode, with
                // no testcase above it, turns its parent into a testcase. For example, the chain
                // testcase, testcase, testmodule demotes the second testcase, and the chain
                // smartfoldernode, testmodule promotes the smartfoldernode.
                bool testCaseAlreadyMet = false, parentCanBecomeTestCase = false;

                foreach (var node in testSuiteAncestors)
                {
                    switch (node.Name)
                    {
                        case TestCaseNodeName when testCaseAlreadyMet:
                            node.SetName(SmartFolderNodeName);
                            break;
                        case TestCaseNodeName:
                            testCaseAlreadyMet = true;
                            break;

                        default:
                            if (parentCanBecomeTestCase && !testCaseAlreadyMet)
                            {
                                if (node.Name == TestModuleNodeName || node.Name == ModuleGroupNodeName)
                                {
                                    node.Parent.SetName(TestCaseNodeName);
                                    testCaseAlreadyMet = true;
                                }
                            }
                            
                            break;
                    }

                    // This is read after any rename, so a testcase just demoted to smartfoldernode
                    // also sets it; testCaseAlreadyMet is already true by then, so nothing more
                    // happens.
                    parentCanBecomeTestCase = node.Name == SmartFolderNodeName;
                }
            }

            // From here on, the work is done on the rendered XmlNode tree instead of the merge
            // tree.
            var treeNode = tree.Render();

            // The new flat list is inserted as the first child of testsuiteentryhierarchy.
            var flatNode = new XmlNode(FlatListOfChildrenNodeName);
            var hierarchyNode = treeNode.Child(TestSuiteEntryHierarchyNodeName);
            hierarchyNode.Children.Insert(0, flatNode);

            // Holds every node below childhierarchy in pre-order, without childhierarchy itself.
            var descendants = GetDescendants(hierarchyNode.Child(ChildHierarchyNodeName));

            // Only hierarchy nodes that have an id get a flat-list entry: a parentless copy
            // holding their non-hierarchy children, ordered by id. The query is lazy and runs in
            // the foreach below, which must come before the stripping loop, or the content would
            // already be gone.
            var children = descendants
                           .Where(n => HierarchyNodes.Contains(n.Name) && n.Attributes.ContainsKey(IdAttributeName))
                           .Select(n => CloneForFlatList(n))
                           .OrderBy(n => n.Attributes?[IdAttributeName]);

            foreach (var child in children)
            {
                RemoveUnwantedChildren(child, keepHierarchyNodes: false);
                flatNode.AddChild(child);
            }

            // Reverses the list in place; each hierarchy node is then cut down to its id and name
            // and to its hierarchy children only.
            descendants.Reverse();
            foreach (var hierarchyChild in descendants)
            {
                if (hierarchyChild.Attributes != null)
                {
                    // Attributes are rebuilt in ordinal order, and anything other than id and name
                    // is dropped, because it now lives in the flat-list copy.
                    var cleaned = new SortedList<string, string>(StringComparer.Ordinal);
                    if (hierarchyChild.Attributes.TryGetValue(IdAttributeName, out var id))
                    {
                        cleaned[IdAttributeName] = id;
                    }
                    if (hierarchyChild.Attributes.TryGetValue(NameAttributeName, out var name))
                    {
                        cleaned[NameAttributeName] = name;
                    }

                    hierarchyChild.Attributes = cleaned;
                }

                RemoveUnwantedChildren(hierarchyChild, keepHierarchyNodes: true);
            }
            
            var treeBuilder = new TreeBuilder<XmlNode>(tree.Mapper, tree.Renderer, tree.Formatter);
            return treeBuilder.Build(treeNode);
        }

        /// <summary>
        /// Remove/trim the unwanted child nodes.
        /// </summary>
        private static void RemoveUnwantedChildren(XmlNode node, bool keepHierarchyNodes)
        {
            // With keepHierarchyNodes true, the XOR removes children whose names are not in
            // HierarchyNodes; with false, it removes those whose names are. Iterating backwards
            // stops RemoveAt from shifting indices that have not been visited yet.
            if (node.Children is null) return;

            for (var i = node.Children.Count - 1; i >= 0; i--)
            {
                if (keepHierarchyNodes ^ HierarchyNodes.Contains(node.Children[i].Name))
                {
                    node.Children.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Clone the node for flat list merging.
        /// </summary>
        private static XmlNode CloneForFlatList(XmlNode node)
        {
            // The copy has no parent and keeps attributes in ordinal order; hierarchy children are
            // left out, and every other child is cloned under it.
            var shallowClone = ShallowClone(node);

            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    if (!HierarchyNodes.Contains(child.Name))
                    {
                        var clonedChild = child.Clone();
                        shallowClone.AddChild(clonedChild);
                    }
                }
            }

            return shallowClone;
        }

        /// <summary>
        /// Creates a shallow clone from the supplied node.
        /// </summary>
        private static XmlNode ShallowClone(XmlNode node) =>
            new XmlNode(node.NodeType, node.Name, null, node.NodeType != XmlNodeType.Element ? node.InnerText : null)
            {
                Attributes = node.Attributes != null
                    ? new SortedList<string, string>(node.Attributes, StringComparer.Ordinal)
                    : null,
            };

        /// <summary>
        /// Copies attributes and children from source, to target node.
        /// </summary>
        private static void MergeNodes(Node<XmlNode> source, Node<XmlNode> target)
        {
            // Attributes of the flat-list entry are set on the hierarchy node, and its children
            // are appended after the target's existing children.
            foreach (var keyValuePair in source.Attributes)
            {
                target.SetAttribute(keyValuePair.Key, keyValuePair.Value);
            }

            foreach (var node in source.Children)
            {
                target.InsertNodeAt(target.Children.Count, node, true);
            }
        }

        /// <summary>
        /// Creates a flat dictionary of flat list child node.
        /// </summary>
        private static Dictionary<string, Node<XmlNode>> GetFlatlistMap(Tree<XmlNode> tree) =>
            GetFlatListNode(tree).Children.ToDictionary(n => n.Attributes.GetOrDefault(IdAttributeName, string.Empty), StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets first hierarchy node child.
        /// </summary>
        private static Node<XmlNode> GetHierarchyNode(Tree<XmlNode> tree) =>
            tree.Children.First(c => c.Name == TestSuiteEntryHierarchyNodeName).Children.First(c => c.Name == ChildHierarchyNodeName);

        /// <summary>
        /// Returns flat list child node.
        /// </summary>
        private static Node<XmlNode> GetFlatListNode(Tree<XmlNode> tree) =>
            tree.Children.First(c => c.Name == TestSuiteEntryHierarchyNodeName).Children.First(c => c.Name == FlatListOfChildrenNodeName);

        /// <summary>
        /// Gets descendants for given testsuite root node.
        /// </summary>
        private static List<XmlNode> GetDescendants(XmlNode root)
        {
            // A recursive pre-order walk that leaves out root: for a root whose children are A
            // (containing B) and C, the result is A, B, C. Nodes with null Children end the
            // recursion.
            var nodes = new List<XmlNode>();

            void getDescendantsInternal(XmlNode parent)
            {
                if (parent.Children is null) return;
                foreach (var child in parent.Children)
                {
                    nodes.Add(child);
                    getDescendantsInternal(child);
                }
            }

            getDescendantsInternal(root);
            return nodes;
        }
    }
}
