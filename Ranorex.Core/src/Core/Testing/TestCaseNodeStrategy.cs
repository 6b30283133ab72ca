#region ReSharper - suppress warnings
// ReSharper disable CheckNamespace
#endregion

using System;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// A test case node is checked by four rule sets: standard container rules, setup and teardown
    /// placement, allowed child types, and a ban on nesting test cases.
    /// </summary>
    internal sealed class TestCaseNodeStrategy: CompositeStrategy
    {
        public TestCaseNodeStrategy(TestCaseNode entry)
            : base(new System.Collections.Generic.List<IAllowedChildStrategy>
            {
                new StandardContainerStrategy(entry),
                new StandardSetupTearDownStrategy(entry),
                new TestCaseNodeAllowedChildTypes(entry),
                new NestingOfTestCasesNotAllowed(entry)
            })
        {}

        /// <summary>
        /// Message for the exception that NestingOfTestCasesNotAllowed returns.
        /// </summary>
        private static readonly string NoNestedTestCasesAllowedMessage =
            "Nesting only allowed for "
            + typeof(SmartFolderNode).Name
            + " but not for a " + typeof(TestCaseNode).Name;

        private sealed class TestCaseNodeAllowedChildTypes : AllowedChildNotCaringAboutIndex
        {
            public TestCaseNodeAllowedChildTypes(TestSuiteEntryContainer entry) : base(entry) { }

            protected override IChildAllowedResult IsChildAllowedImpl(TestSuiteEntry child)
            {
                child.CheckNotNull("child");

                // TestCaseNode is on this list, so a TestCaseNode child passes here.
                // NestingOfTestCasesNotAllowed then decides whether it may stay.
                return StandardTypeChecks.CreateAllowedTypesResult(new System.Collections.Generic.List<Type>
                {
                    typeof (TestCaseNode),
                    typeof (SmartFolderNode),
                    typeof (SetupNode),
                    typeof (TearDownNode),
                    typeof (TestModuleLeaf),
                    typeof (ModuleGroupLeaf)
                }, child);
            }
        }

        private sealed class NestingOfTestCasesNotAllowed : AllowedChildNotCaringAboutIndex
        {
            public NestingOfTestCasesNotAllowed(TestSuiteEntryContainer entry) : base(entry) { }

            protected override IChildAllowedResult IsChildAllowedImpl(TestSuiteEntry child)
            {
                child.CheckNotNull("child");

                var testCaseNode = child as TestCaseNode;
                // Only a TestCaseNode whose IsTestCase is true is refused. A TestCaseNode with
                // IsTestCase false passes, as does a child of any other type.
                if (testCaseNode != null && testCaseNode.IsTestCase)
                {
                    return ChildAllowedResult.False(new NoNestedTestCasesAllowedException(NoNestedTestCasesAllowedMessage));
                }

                return ChildAllowedResult.True();
            }
        }
    }
}
