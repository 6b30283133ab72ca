/*
 * Predicates over merge-tree nodes that classify a node by its name, by the name of its tree's
 * root, or by the isrooted attribute of repository folders. The root-based checks walk Parent
 * links up to the topmost node and compare its name, ignoring case, with "testsuitedoc" or
 * "repository". The folder checks compare the node name exactly and the attribute value ignoring
 * case.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;

namespace Ranorex.Tools.Logic.Extensions
{
    internal static class MergeTreeExtensionMethods
    {
        /// <summary>
        /// Both arguments are null-checked; the comparison ignores case, so "TestSuiteDoc" matches
        /// "testsuitedoc".
        /// </summary>
        public static bool NameEquals<T>(this Node<T> node, string name) where T : XmlNode
        {
            node.CheckNotNull(nameof(node));
            name.CheckNotNull(nameof(name));
            return node.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsTestSuiteRootNode<T>(this Node<T> node) where T : XmlNode
        {
            return node.NameEquals("testsuitedoc");
        }

        public static bool IsRepositoryRootNode<T>(this Node<T> node) where T : XmlNode
        {
            return node.NameEquals("repository");
        }

        public static bool IsMemberOfTestSuite<T>(this Node<T> node) where T : XmlNode
        {
            return node.GetRootNode().IsTestSuiteRootNode();
        }

        public static bool IsMemberOfRepository<T>(this Node<T> node) where T : XmlNode
        {
            return node.GetRootNode().IsRepositoryRootNode();
        }

        /// <summary>
        /// The node name must be exactly "folder", but the attribute value ignores case. For
        /// example, isrooted="TRUE" returns true, while a node named "Folder" or one missing the
        /// attribute returns false.
        /// </summary>
        public static bool IsRootedRepoFolder<T>(this Node<T> node) where T : XmlNode
        {
            node.CheckNotNull(nameof(node));
            return node.Name == "folder" &&
                node.Attributes.ContainsKey("isrooted") &&
                node.Attributes["isrooted"].Equals("true", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A folder with no isrooted attribute, or with a value other than true or false, is
        /// neither a rooted nor a simple folder.
        /// </summary>
        public static bool IsSimpleRepoFolder<T>(this Node<T> node) where T : XmlNode
        {
            node.CheckNotNull(nameof(node));

            return node.Name == "folder" &&
                node.Attributes.ContainsKey("isrooted") &&
                node.Attributes["isrooted"].Equals("false", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Follows Parent until it is null and returns the node itself when it has no parent; the
        /// cost grows with the node's depth.
        /// </summary>
        public static Node<T> GetRootNode<T>(this Node<T> currentNode) where T : XmlNode
        {
            currentNode.CheckNotNull(nameof(currentNode));

            Node<T> iterator = currentNode;
            while (null != iterator.Parent)
            {
                iterator = iterator.Parent;
            }

            return iterator;
        }
    }
}
