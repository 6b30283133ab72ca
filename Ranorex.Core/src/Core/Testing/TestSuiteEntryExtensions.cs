/*
 * Classifies test suite entries for reporting: whether an entry lies under a setup or teardown
 * node, which activity type an entry or container maps to, and which data connectors a subtree
 * reads from.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Testing
{
    internal static class TestSuiteEntryExtensions
    {
        public static bool IsDescendantOfSetupNode(TestSuiteEntry entry)
        {
            // Every ancestor is checked, not just the parent, so an entry nested several levels
            // below a setup node still counts.
            return entry.GetAncestors().Any(a => a is SetupNode);
        }

        public static bool IsDescendantOfTearDownNode(TestSuiteEntry entry)
        {
            return entry.GetAncestors().Any(a => a is TearDownNode);
        }

        public static TestEntryActivityType ToEntryActivityType(this TestSuiteEntry entry)
        {
            if (entry is TestModuleLeaf)
                return TestEntryActivityType.TestModule;
            var testCase = entry as TestCaseNode;
            // Anything that is neither a module nor a smart folder falls through to TestCase,
            // including a plain folder or a null entry.
            return testCase != null && testCase.IsSmartFolder ? TestEntryActivityType.SmartFolder : TestEntryActivityType.TestCase;
        }

        public static TestContainerActivityType ToContainerActivityType(this ITestContainer container)
        {
            var testCase = container as TestCaseNode;
            return testCase != null && testCase.IsSmartFolder ? TestContainerActivityType.SmartFolder : TestContainerActivityType.TestCase;
        }

        /// <summary>Returns the data connectors the entry and its descendants use as data source.</summary>
        public static IEnumerable<DataConnector> GetUsedDataConnectors(this TestSuiteEntry entry)
        {
            // Test cases without a data context or source yield null and are dropped; Distinct
            // then keeps a connector once even when several test cases share it.
            return entry.GetCurrentAndDescendants()
                .OfType<TestCaseNode>()
                .Select(tc => tc.DataContext?.Source?.Connector)
                .Where(c => c != null)
                .Distinct();
        }
    }
}
