/*
 * Decides how a smart folder can be turned into a test case, then performs the change on a
 * serialized copy by renaming XML elements between testcase and smartfoldernode. The decision
 * looks at the non-root test case nodes among the folder's descendants and ancestors. Callers must
 * call IsConversionAllowed first and pass its result to Convert, because ConversionNotPossible
 * makes Convert throw. Each handler serializes a subtree with
 * SerializeCurrentAndDescendantsForCopy and edits only that XML, matching elements to entries by
 * id.
 */
using System;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    internal static class ConvertSmartFolderToTestCaseViaXml
    {
        /// <summary>
        /// Each value except ConversionNotPossible selects exactly one handler in Convert.
        /// </summary>
        internal enum ConversionScenarious
        {
            ConversionNotPossible,
            NoDescendantOrAncestorAreTestCase,
            DescendantsAreTestCases,
            ParentIsTestCase,
        }

        /// <summary>
        /// A null entry yields ConversionNotPossible instead of throwing.
        /// </summary>
        public static ConversionScenarious IsConversionAllowed(SmartFolderNode entry)
        {
            return IsConversionAllowedImpl(entry);
        }

        /// <summary>
        /// Serializes the <paramref name="nodeToConvert"/> and all its descendants and converts the serialized nodes
        /// according to the given <paramref name="conversionScenario"/>.
        /// </summary>
        public static XmlNode Convert(SmartFolderNode nodeToConvert, ConversionScenarious conversionScenario)
        {
            switch (conversionScenario)
            {
                case ConversionScenarious.NoDescendantOrAncestorAreTestCase:
                    return HandleNoDescendantOrAncestorAreTestCase(nodeToConvert);
                case ConversionScenarious.DescendantsAreTestCases:
                    return HandleDescendantsAreTestCases(nodeToConvert);
                case ConversionScenarious.ParentIsTestCase:
                    return HandleParentIsTestCase(nodeToConvert);
                // An undefined enum value also lands here and throws.
                case ConversionScenarious.ConversionNotPossible:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        ///<summary>
        /// Determines which conversion scenario applies to <paramref name="entry"/> when using <see cref="Convert"/>.
        ///</summary>
        private static ConversionScenarious IsConversionAllowedImpl(TestSuiteEntry entry)
        {
            if (entry == null) { return ConversionScenarious.ConversionNotPossible; }

            // Root test cases are left out on both sides, so a folder directly under a root test
            // case counts as having no test case ancestor. Both queries are deferred LINQ and are
            // evaluated again by each IsEmpty or Any check below.
            var descendantTestCaseNodes =
                TestSuiteEntryHierarchy
                    .GetDescendants(entry)
                    .OfExactType<TestCaseNode>()
                    .Where(t => !t.IsRootTestCase);

            var ancestorTestCaseNodes =
                TestSuiteEntryHierarchy
                    .GetAncestors(entry)
                    .OfExactType<TestCaseNode>()
                    .Where(t => !t.IsRootTestCase);

            // Decision table: no test case on either side gives a plain rename; test cases only
            // below give a swap; a test case only above may allow a parent swap; test cases on
            // both sides fall through to ConversionNotPossible.
            if (descendantTestCaseNodes.IsEmpty() && ancestorTestCaseNodes.IsEmpty())
            {
                return ConversionScenarious.NoDescendantOrAncestorAreTestCase;
            }

            if (descendantTestCaseNodes.Any() && ancestorTestCaseNodes.IsEmpty())
            {
                return ConversionScenarious.DescendantsAreTestCases;
            }

            if (descendantTestCaseNodes.IsEmpty() && ancestorTestCaseNodes.Any())
            {
                // Single throws if there is more than one non-root test case ancestor.
                var parentNode = ancestorTestCaseNodes.Single();

                // The only test case ancestor must be the direct parent; a folder two levels below
                // it gives ConversionNotPossible.
                if (entry.Parent != parentNode) { return ConversionScenarious.ConversionNotPossible; }

                // If the parent test case directly holds any TestModuleLeaf, the parent swap is
                // refused.
                if (entry.Parent.Children.OfType<TestModuleLeaf>().Any())
                {
                    return ConversionScenarious.ConversionNotPossible;
                }

                return ConversionScenarious.ParentIsTestCase;
            }

            return ConversionScenarious.ConversionNotPossible;
        }

        /// <summary>
        /// Renames only the folder's own element, matched by name and id, from smartfoldernode to
        /// testcase.
        /// </summary>
        private static XmlNode HandleNoDescendantOrAncestorAreTestCase(SmartFolderNode entryToConvert)
        {
            entryToConvert.CheckNotNull("entryToConvert");

            var serializationResult =
                TestSuiteEntrySerializer.SerializeCurrentAndDescendantsForCopy(entryToConvert);

            ConvertToTestCase(serializationResult, entryToConvert);

            return serializationResult;
        }

        /// <summary>
        /// In the copy, the folder becomes a test case and every testcase element below it becomes
        /// a smart folder.
        /// </summary>
        private static XmlNode HandleDescendantsAreTestCases(SmartFolderNode entryToConvert)
        {
            entryToConvert.CheckNotNull("entryToConvert");

            var serializationResult =
                TestSuiteEntrySerializer.SerializeCurrentAndDescendantsForCopy(entryToConvert);

            // The folder's element is still named smartfoldernode, so only the id check lets it
            // through; the body tests the id first so that element goes to testcase and every
            // other match goes to smartfoldernode.
            foreach (var n in serializationResult
                .Traverse()
                .Where(n => n.IsTestSuiteEntry() && (ConvertViaXmlUtil.IsTestCase(n) || ConvertViaXmlUtil.MatchesId(n, entryToConvert))))
            {
                if (ConvertViaXmlUtil.MatchesId(n, entryToConvert))
                {
                    ConvertViaXmlUtil.ConvertToTestCase(n);
                }
                else
                {
                    ConvertViaXmlUtil.ConvertToSmartFolder(n);
                }
            }

            return serializationResult;
        }

        /// <summary>
        /// Serializes the parent test case rather than the folder, so the copy also holds the
        /// folder's siblings. The folder becomes a test case, the parent becomes a smart folder,
        /// and every other smart folder directly under the parent becomes a test case in both the
        /// child hierarchy and the flat list.
        /// </summary>
        private static XmlNode HandleParentIsTestCase(SmartFolderNode smartFolderToConvert)
        {
            smartFolderToConvert.CheckNotNull("smartFolderToConvert");

            //Parent of smartFolderToConvert has to be a TestCaseNode
            var testCaseNodeToConvert = (TestCaseNode) smartFolderToConvert.Parent;

            var serializationResult =
                TestSuiteEntrySerializer.SerializeCurrentAndDescendantsForCopy(testCaseNodeToConvert);

            //Convert smartFolderToConvert into test case and its 'test case parent node' into smart folder
            ConvertToTestCase(serializationResult, smartFolderToConvert);
            // The match needs both the testcase name and the parent's id.
            ConvertToSmartFolder(serializationResult, testCaseNodeToConvert);

            //Get all nested smart folders connected to child hierarchy without smartFolderToConvert
            var nestedSmartFolders = serializationResult
                .Child(XmlNodeNames.TestSuite.ChildHierarchy)
                .Children.Single()
                .Children
                .Where(n => ConvertViaXmlUtil.IsSmartFolder(n) && !ConvertViaXmlUtil.MatchesId(n, smartFolderToConvert))
                .ToList();

            //Get child xml flat list node container containing all test suite entries
            var serializationResultChildFlatList =
                serializationResult.Child(XmlNodeNames.TestSuite.FlatListOfChildren).Children;

            //Convert all found smart folders into test cases, connected to child hierarchy and child flat list
            foreach (var xmlNode in nestedSmartFolders)
            {
                // This renames the entry's element in the child hierarchy only; the flat-list
                // element with the same id is renamed next.
                ConvertViaXmlUtil.ConvertToTestCase(xmlNode);
                // The id links the hierarchy element to its counterpart in the flat list.
                var id = xmlNode.GetId();

                ConvertViaXmlUtil.ConvertToTestCase(serializationResultChildFlatList
                    .Find(node => node.GetId() == id));
            }

            //return result
            return serializationResult;
        }

        /// <summary>
        /// An element with the entry's id but a name other than smartfoldernode is left unchanged.
        /// </summary>
        private static void ConvertToTestCase(XmlNode xmlSubTree, SmartFolderNode entryToConvert)
        {
            //Convert the matching smart folder
            xmlSubTree
                .Traverse()
                .Where(n => ConvertViaXmlUtil.IsSmartFolder(n, entryToConvert))
                .ForAll(ConvertViaXmlUtil.ConvertToTestCase);
        }

        /// <summary>
        /// An element with the entry's id but a name other than testcase is left unchanged.
        /// </summary>
        private static void ConvertToSmartFolder(XmlNode xmlSubTree, TestCaseNode entryToConvert)
        {
            //Convert the matching test case
            xmlSubTree
                .Traverse()
                .Where(n => ConvertViaXmlUtil.IsTestCase(n, entryToConvert))
                .ForAll(ConvertViaXmlUtil.ConvertToSmartFolder);
        }
    }
}
