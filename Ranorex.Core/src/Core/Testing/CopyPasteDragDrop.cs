using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Testing
{
    sealed class CopyPasteDragDrop
    {
        public static string SerializeNodes(IEnumerable<TestSuiteEntry> nodes)
        {
            nodes.CheckNotNullOrEmpty("nodes").CheckNotContainsNull("nodes");
            var tsEntryRoot = nodes.First().Root;
            return GetXmlTree(nodes, tsEntryRoot);
        }

        public static List<TestSuiteEntry> DeSerializeNodes(string s, TestSuiteEntryContainer targetParent = null, bool updateGroupBindings = false)
        {
            s.CheckNotNull("s").CheckNotEmpty("s");
            return DeSerializeNodes(XmlDoc.CreateFromString(s), targetParent, updateGroupBindings);
        }

        public static List<TestSuiteEntry> DeSerializeNodes(XmlDoc doc, TestSuiteEntryContainer targetParent = null, bool updateGroupBindings = false)
        {
            doc.CheckNotNull("doc");

            var nodeChildren = doc.Children;
            nodeChildren.CheckNotNullOrEmpty("nodeChildren");
            var res = new List<TestSuiteEntry>();
            foreach (var child in nodeChildren)
            {
                var child2 = new TestSuiteEntryDeSerializer(true, targetParent == null ? null : targetParent.Root, false, updateGroupBindings).Create(child, targetParent);
                if (targetParent != null)
                    targetParent.RemoveChildInternal(child2);
                res.Add(child2);
            }
            if (targetParent != null)
                res = ConvertModuleGroupToModuleGroupLeafIfNeeded(targetParent.Root, res);
            return res;
        }

        public static bool IsPasteOnSelf(string clipboardString, List<TestSuiteEntry> selectedEntries)
        {
            selectedEntries.CheckNotNullOrEmpty("selectedEntries");
            var pastedNodes = DeSerializeNodes(clipboardString);
            if (selectedEntries.Count != pastedNodes.Count)
            {
                return false;
            }

            var selectedNodeIds = (from x in selectedEntries orderby x.Id select x.Id);
            var pastedIds = (from x in pastedNodes orderby x.Id select x.Id);
            return selectedNodeIds.SequenceEqual(pastedIds);
        }

        public static IChildAllowedResult IsPasteAllowed(TestSuiteEntryContainer parent,
            IList<TestSuiteEntry> children, IList<int> indices)
        {
            parent.CheckNotNull("parent");
            children.CheckNotNullOrEmpty("children");

            for (var i = 0; i < children.Count; i++)
            {
                IChildAllowedResult allowed =  IsPasteAllowed(parent, children[i], indices[i]);
                if (!allowed.IsAllowed)
                {
                    return allowed;
                }
            }
            
            return ChildAllowedResult.True();
        }

        public static IChildAllowedResult IsPasteAllowed(TestSuiteEntryContainer parent, TestSuiteEntry child, int insertionIndex)
        {
            parent.CheckNotNull("parent");
            child.CheckNotNull("child");
            return parent.IsInsertChildHierarchyAllowed(child, insertionIndex);
        }

        /// <summary>
        /// A module group can only be added to a suite or folder. If the DTO is module group and the target root is suite
        /// then convert it to module group leaf.
        /// </summary>
        /// <param name="targetOwner">Target owner</param>
        /// <param name="children">The child nodes that are to be added as children of the parent</param>
        /// <returns>List of children entries</returns>
        public static List<TestSuiteEntry> ConvertModuleGroupToModuleGroupLeafIfNeeded(ITestSuiteEntryRoot targetOwner, List<TestSuiteEntry> children)
        {
            for (var i = 0; i < children.Count; i++)
            {
                var child = children[i];

                if (targetOwner is TestSuite && child is ModuleGroupNode)
                {
                    var moduleGroupLeaf = new ModuleGroupLeaf { NameInternal = child.Name, ModuleGuid = child.Id };
                    children[i] = moduleGroupLeaf;
                    continue;
                }
            }

            return children;
        }

        /// <summary>
        /// All the entries are passed in 'selectedEntries' could be from the same suite(owner). 
        /// However, our serialization method requires the suite reference to obtain all the data bindings.
        /// Because all the 'selectedEntries' are from the same suite (owner) we only need to obtain 'owner' reference from
        /// set of 'selectedEntries'.
        /// </summary>
        /// <param name="selectedEntries">Set selected suite entries</param>
        /// <returns>Prepared xml string</returns>
        private static string GetXmlTree(IEnumerable<TestSuiteEntry> selectedEntries,
                                                        ITestSuiteEntryRoot targetOwner)
        {
            var root = new XmlDoc("root");
            foreach (var selectedEntry in selectedEntries)
            {
                //we should check if owner id is added to avoid unneccessary caching
                if (!root.HasAttribute(XmlAttributeNames.OwnerId) && targetOwner != null)
                {
                    root.AddAttribute(XmlAttributeNames.OwnerId, GetId(targetOwner).ToString());
                }
                var xmlTree = TestSuiteEntrySerializer.SerializeCurrentAndDescendantsForCopy(selectedEntry);
                root.AddChild(xmlTree);
            }
            return root.ToXmlString(XmlFormattingMode.Multiline);
        }

        static CaseInsensitiveString GetId(ITestSuiteEntryRoot owner)
        {
            //sometimes we serialize entry that is not added to a suite (e.g. when creating new binding or folder and data is requested from template)
            if (owner.TestSuiteEntry == null)
            {
                return (CaseInsensitiveString)string.Empty;
            }
            return owner.TestSuiteEntry.Id;
        }

        internal class InsertionIndices
        {
            public IList<int> IndividualUnfixedInsertionIndices { get; }

            public IList<int> CombinedFixedInsertionIndices
            {
                get
                {
                    var res = new List<int>(IndividualUnfixedInsertionIndices);
                    for (var i = 0; i < res.Count - 1; i++)
                    {
                        for (var j = i + 1; j < res.Count; j++)
                        {
                            if (res[i] <= res[j])
                            {
                                res[j]++;
                            }
                        }
                    }

                    return res;
                }
            }

            public InsertionIndices(TestSuiteEntryContainer targetEntry, IList<TestSuiteEntry> nodesToInsert, int? preferredStartingIndex = null)
            {
                targetEntry.CheckNotNull("targetEntry");
                nodesToInsert.CheckNotNullOrEmpty("nodesToInsert");

                var pI = preferredStartingIndex != null ? preferredStartingIndex.Value : nodesToInsert.Count;
                var eI = new List<int>(nodesToInsert.Select(n => targetEntry.GetInsertionIndex(n, pI)));

                IndividualUnfixedInsertionIndices = new List<int>(eI);
            }
        }

        [Conditional("DEBUG")]
        static void VerifyIndexCorrect(TestSuiteEntryContainer parent, TestSuiteEntry child, int idx)
        {
            if (parent.GetInsertionIndex(child, idx) != idx)
            {
                throw new InvalidOperationException("Index computation screwed up!");
            }
        }
    }
}
