using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// A test suite entry with children. Which children are allowed where is decided by the
    /// entry's <see cref="IAllowedChildStrategy"/>.
    /// </summary>
    public abstract class TestSuiteEntryContainer : TestSuiteEntry
    {
        private readonly List<TestSuiteEntry> children = new List<TestSuiteEntry>();
        private IAllowedChildStrategy allowedChildrenStrategy;

        internal TestSuiteEntryContainer()
        {
        }

        internal TestSuiteEntryContainer(CaseInsensitiveString id)
            : base(id)
        {
        }

        internal TestSuiteEntryContainer(CaseInsensitiveString id, XmlNode node)
            : base(id, node)
        {
        }

        /// <summary>Gets the children (read-only).</summary>
        public IList<TestSuiteEntry> Children
        {
            get { return new ReadOnlyListWrapper<TestSuiteEntry>(children); }
        }

        internal IAllowedChildStrategy AllowedChildrenStrategy
        {
            get { return allowedChildrenStrategy ?? (allowedChildrenStrategy = AllowedChildrenStrategyFactory.Create(this)); }
            set { allowedChildrenStrategy = value; }
        }

        /// <summary>Gets the rule deciding which names are unique (used by the root entries).</summary>
        internal ITestSuiteEntryNamingRule NamingRule
        {
            get { return TestSuiteEntryNamingRule.Default; }
        }

        /// <summary>A setup node is always the first child.</summary>
        internal static int SetupNodeIndex()
        {
            return 0;
        }

        /// <summary>A teardown node is always the last child.</summary>
        internal int TearDownNodeIndex()
        {
            return children.Count - 1;
        }

        /// <summary>Gets the setup node (first child), or <c>null</c>.</summary>
        internal SetupNode SetupNode
        {
            get { return HasSetupNode() ? (SetupNode)children[SetupNodeIndex()] : null; }
        }

        /// <summary>Gets the teardown node (last child), or <c>null</c>.</summary>
        internal TearDownNode TearDownNode
        {
            get { return HasTearDownNode() ? (TearDownNode)children[TearDownNodeIndex()] : null; }
        }

        internal bool HasSetupNode()
        {
            return children.Count > 0 && children[SetupNodeIndex()] is SetupNode;
        }

        internal bool HasTearDownNode()
        {
            return children.Count > 0 && children[TearDownNodeIndex()] is TearDownNode;
        }

        /// <summary>Adds an empty setup node (first child) when there is none.</summary>
        internal void CreateSetupNodeIfNull()
        {
            if (!HasSetupNode())
                InsertChildInternal(new SetupNode(), SetupNodeIndex());
        }

        /// <summary>Adds an empty teardown node (last child) when there is none.</summary>
        internal void CreateTearDownNodeIfNull()
        {
            if (!HasTearDownNode())
                InsertChildInternal(new TearDownNode(), children.Count);
        }

        /// <summary>
        /// Returns the index a child is inserted at when <paramref name="preferredIndex"/> is
        /// asked for: setup first, teardown last, everything else in between.
        /// </summary>
        internal int GetInsertionIndex(TestSuiteEntry child, int preferredIndex)
        {
            child.CheckNotNull("child");
            if (child is SetupNode)
                return SetupNodeIndex();
            if (child is TearDownNode)
                return children.Count;

            var index = Math.Max(0, Math.Min(preferredIndex, children.Count));
            if (HasSetupNode() && index == SetupNodeIndex())
                index = SetupNodeIndex() + 1;
            if (HasTearDownNode() && index > TearDownNodeIndex())
                index = TearDownNodeIndex();
            return index;
        }

        /// <summary>
        /// Checks whether <paramref name="child"/> (still placed elsewhere, e.g. while moving) may be inserted here.
        /// </summary>
        internal IChildAllowedResult IsInsertChildHierarchyAllowed(TestSuiteEntry child, int insertionIndex)
        {
            return AllowedChildrenStrategy.IgnoreStrategiesInvalidDuringIsChildAllowed().IsInsertChildAllowed(child, insertionIndex);
        }

        internal void AddChildInternal(TestSuiteEntry child)
        {
            InsertChildInternal(child, GetInsertionIndex(child, children.Count), true);
        }

        internal void AddChildInternalWithoutStrategyValidation(TestSuiteEntry child)
        {
            InsertChildInternal(child, GetInsertionIndex(child, children.Count), false);
        }

        internal void InsertChildInternal(TestSuiteEntry child, int index)
        {
            InsertChildInternal(child, index, true);
        }

        internal void InsertChildInternal(TestSuiteEntry child, int index, bool validate)
        {
            child.CheckNotNull("child");
            if (validate)
            {
                var result = AllowedChildrenStrategy.IsInsertChildAllowed(child, index);
                if (!result.IsAllowed)
                    throw result.Exception.HasValue ? result.Exception.Value : new InvalidOperationException("The child is not allowed here.");
            }

            children.Insert(index, child);
            child.Parent = this;
            (Root as ITestSuiteEntryRootInternal)?.EntryManager?.AddCurrentAndDescendantsToFlatEntryList(child);
        }

        internal void RemoveChildInternal(int index)
        {
            RemoveChildInternal(children[index]);
        }

        internal void RemoveChildInternal(TestSuiteEntry child)
        {
            if (!children.Remove(child))
                return;
            (Root as ITestSuiteEntryRootInternal)?.EntryManager?.RemoveCurrentAndDescendantsFromFlatEntryList(child);
            child.Parent = null;
        }
    }
}
