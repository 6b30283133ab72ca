#region ReSharper - suppress warnings
// ReSharper disable CheckNamespace
#endregion

using System;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// A teardown node gets the standard container rules plus a type rule that admits only test
    /// modules and module groups as children.
    /// </summary>
    internal sealed class TearDownNodeStrategy: CompositeStrategy
    {
        public TearDownNodeStrategy(TearDownNode entry)
            : base(new System.Collections.Generic.List<IAllowedChildStrategy>
            {
                new StandardContainerStrategy(entry),
                new TearDownNodeAllowedChildtypes(entry)
            })
        {}

        /// <summary>
        /// The check ignores position. CreateAllowedTypesResult judges the child against the two
        /// listed types.
        /// </summary>
        private sealed class TearDownNodeAllowedChildtypes : AllowedChildNotCaringAboutIndex
        {
            public TearDownNodeAllowedChildtypes(TestSuiteEntryContainer entry) : base(entry) { }

            protected override IChildAllowedResult IsChildAllowedImpl(TestSuiteEntry child)
            {
                child.CheckNotNull("child");

                return StandardTypeChecks.CreateAllowedTypesResult(new System.Collections.Generic.List<Type>
                {
                    typeof (TestModuleLeaf),
                    typeof (ModuleGroupLeaf)
                }, child);
            }
        }
    }
}
