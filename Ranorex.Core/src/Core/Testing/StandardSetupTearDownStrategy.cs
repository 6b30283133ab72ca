#region ReSharper - suppress warnings
// ReSharper disable CheckNamespace
#endregion

using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Gives CompositeStrategy two placement rules. A SetupNode must sit at the setup index and a
    /// TearDownNode must be the last child. The container may hold only one of each.
    /// </summary>
    internal sealed class StandardSetupTearDownStrategy : CompositeStrategy
    {
        public StandardSetupTearDownStrategy(TestSuiteEntryContainer entry)
            : base(new List<IAllowedChildStrategy>
            {
                new SetupNodeAllowed(entry),
                new TearDownNodeAllowed(entry)
            })
        {}

        /// <summary>
        /// Keeps a SetupNode at TestSuiteEntryContainer.SetupNodeIndex(), refuses a second one, and
        /// keeps other nodes off that index while a setup exists.
        /// </summary>
        private sealed class SetupNodeAllowed : IAllowedChildStrategy
        {
            private readonly TestSuiteEntryContainer entry;

            public SetupNodeAllowed(TestSuiteEntryContainer entry)
            {
                this.entry = entry;
            }

            /// <summary>
            /// Runs before an insert at index. A SetupNode at any other index fails with
            /// ArgumentException. A second SetupNode fails with InvalidOperationException. Any
            /// other node at the setup index fails while the container has a SetupNode. Everything
            /// else passes.
            /// </summary>
            public IChildAllowedResult IsInsertChildAllowed(TestSuiteEntry child, int index)
            {
                child.CheckNotNull("child");

                var setupNodeIndex = TestSuiteEntryContainer.SetupNodeIndex();

                var childAsSetupNode = child as SetupNode;

                // This check runs before the duplicate check, so a misplaced second SetupNode
                // reports the index error.
                if (SetupNodeAtIndexOtherThanZero(childAsSetupNode, index))
                {
                    return ChildAllowedResult.False(
                        new ArgumentException(
                            "Inserting a " + typeof(SetupNode).Name + " with an index different than 0 is not allowed",
                            "index"));
                }

                // Any new SetupNode is refused once one exists, even at the correct index.
                if (childAsSetupNode != null && entry.HasSetupNode())
                {
                    return
                        ChildAllowedResult.False(
                            new InvalidOperationException("You already have a " + typeof(SetupNode).Name +
                                                          ". You can only replace it but not add another one"));
                }

                if (childAsSetupNode == null && entry.HasSetupNode() && index == setupNodeIndex)
                {
                    return
                        ChildAllowedResult.False(
                            new InvalidOperationException(
                                $"You are not allowed to enter this node at index {setupNodeIndex} as there already is a SetupNode which has to remain at index {setupNodeIndex}"
                                )
                            );
                }

                return ChildAllowedResult.True();
            }

            /// <summary>
            /// Checks the child already stored at the given position.
            /// </summary>
            public IChildAllowedResult IsChildAllowed(int index)
            {
                return IfSetupNodeIndexHasToBeZero(entry.Children[index], index);
            }

            /// <summary>
            /// GetChildIndex returns -1 when child is not in entry, and that gives an
            /// ArgumentException result.
            /// </summary>
            public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
            {
                var index = AllowedChildNotCaringAboutIndex.GetChildIndex(entry, child);

                if (index == -1)
                {
                    return CreateNodeNoChildOfParentResult("child");
                }

                return IfSetupNodeIndexHasToBeZero(child, index);
            }

            /// <summary>
            /// Only a SetupNode can fail here; a child of any other type passes.
            /// </summary>
            private static IChildAllowedResult IfSetupNodeIndexHasToBeZero(TestSuiteEntry child, int index)
            {
                if (SetupNodeAtIndexOtherThanZero(child as SetupNode, index))
                {
                    return ChildAllowedResult.False(
                        new InvalidOperationException(typeof(SetupNode).Name + " has to be at index 0"));
                }

                return ChildAllowedResult.True();
            }

            private static bool SetupNodeAtIndexOtherThanZero(SetupNode childAsSetupNode, int index)
            {
                return childAsSetupNode != null && (index != TestSuiteEntryContainer.SetupNodeIndex());
            }
        }

        /// <summary>
        /// Keeps a TearDownNode as the last child and allows only one.
        /// </summary>
        private sealed class TearDownNodeAllowed : IAllowedChildStrategy
        {
            private readonly TestSuiteEntryContainer entry;

            private static string TearDownNodeTypeName
            {
                get { return typeof(TearDownNode).Name; }
            }

            public TearDownNodeAllowed(TestSuiteEntryContainer entry)
            {
                entry.CheckNotNull("entry");

                this.entry = entry;
            }

            /// <summary>
            /// Example with three children: a TearDownNode may only be inserted at 3
            /// (Children.Count), and even then it fails if one already exists. With a teardown at
            /// index 2, inserting another node at 3 fails, while index 2 or lower passes.
            /// </summary>
            public IChildAllowedResult IsInsertChildAllowed(TestSuiteEntry child, int index)
            {
                child.CheckNotNull("child");

                var childAsTearDownNode = child as TearDownNode;

                if (childAsTearDownNode != null)
                {
                    if (index != entry.Children.Count)
                    {
                        return ChildAllowedResult.False(
                            new ArgumentException(
                                "Inserting a " + TearDownNodeTypeName +
                                " with an index different than Children.Count is not allowed", "index"));
                    }
                    if (entry.HasTearDownNode())
                    {
                        return
                            ChildAllowedResult.False(
                                new InvalidOperationException("This node already has a " + TearDownNodeTypeName +
                                                              ". You can only replace it but not add another one"));
                    }
                }

                // The check is strictly greater than, so inserting at the teardown's own index is
                // allowed.
                if (childAsTearDownNode == null && entry.HasTearDownNode() && index > entry.TearDownNodeIndex())
                {
                    return
                        ChildAllowedResult.False(
                            new InvalidOperationException(
                                $"You are not allowed to enter this node at index {index} as there is a {TearDownNodeTypeName} at index {entry.TearDownNodeIndex()}. The {TearDownNodeTypeName} has to remain the last element.")
                            );
                }

                return ChildAllowedResult.True();
            }

            public IChildAllowedResult IsChildAllowed(int index)
            {
                var child = entry.Children[index];

                return EnsureTearDownNodeIsAtLastIndex(child, index);
            }

            public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
            {
                var index = AllowedChildNotCaringAboutIndex.GetChildIndex(entry, child);
                if (index == -1)
                {
                    return CreateNodeNoChildOfParentResult("child");
                }

                return EnsureTearDownNodeIsAtLastIndex(child, index);
            }

            /// <summary>
            /// Insertion compares a new teardown with Count, but an existing one must sit at Count
            /// - 1; with 4 children it must be at 3.
            /// </summary>
            private IChildAllowedResult EnsureTearDownNodeIsAtLastIndex(TestSuiteEntry child, int index)
            {
                if (child is TearDownNode && index != (entry.Children.Count - 1))
                {
                    return
                        ChildAllowedResult.False(new InvalidOperationException(
                            $"{TearDownNodeTypeName} has to be at index Count - 1 (index: {entry.Children.Count - 1}) but is at index {index}"));
                }

                return ChildAllowedResult.True();
            }
        }

        /// <summary>
        /// Both rules use this when the child is not in entry; the argument name goes into the
        /// ArgumentException.
        /// </summary>
        private static IChildAllowedResult CreateNodeNoChildOfParentResult(string childArgumentName)
        {
            return ChildAllowedResult.False(new ArgumentException("The node isn't a child of this parent",
                childArgumentName));
        }
    }
}
