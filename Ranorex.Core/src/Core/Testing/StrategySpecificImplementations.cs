/*
 * Decides which children each node of a test-suite tree may hold.
 * AllowedChildrenStrategyFactory.Create picks an IAllowedChildStrategy from the container's exact
 * runtime type. Most strategies are CompositeStrategy subclasses that run a fixed list of
 * sub-strategies in order and return the first refusal, or an allowed result if none refuses.
 * Results are ChildAllowedResult values that carry an optional exception instead of throwing it.
 * Checks that ignore position derive from AllowedChildNotCaringAboutIndex, which sends insert,
 * index and child queries to one check. IgnoreStrategiesInvalidDuringIsChildAllowed rebuilds a
 * strategy tree so that checks marked IShouldNotBeRunAsPartOfIsChildAllowedCalls become allow-all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Common.Validation;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Testing
{
	/// <summary>
	/// Accepts any child at any index. The factory falls back to it for container types it does not
	/// list, and the ignore extension puts it in place of marked strategies.
	/// </summary>
	internal sealed class AllChildrenAllowedStrategy : IAllowedChildStrategy
	{
		public AllChildrenAllowedStrategy()
		{
		}
		public IChildAllowedResult IsInsertChildAllowed (TestSuiteEntry child, int index)
		{
			return ChildAllowedResult.True ();
		}

		public IChildAllowedResult IsChildAllowed(int index)
		{
			return ChildAllowedResult.True ();
		}

		public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
		{
			return ChildAllowedResult.True ();
		}

	}

	internal sealed class ChildAllowedResult: IChildAllowedResult
	{

		/// <summary>
		/// An allowed result carries no exception, so one instance is shared by every True() call.
		/// Each refusal is built fresh by False() because it holds its own exception.
		/// </summary>
		private static readonly IChildAllowedResult trueInstance = new ChildAllowedResult(true, null);

		public static IChildAllowedResult True()
		{
			return trueInstance;
		}

		public static IChildAllowedResult False(Exception ex)
		{
			return new ChildAllowedResult(false, ex);
		}

		private ChildAllowedResult(bool allowed, Exception ex = null)
		{
			IsAllowed = allowed;
			// A missing exception becomes the parameterless Opt and a given one is wrapped, so
			// Exception is never a null reference.
			Exception = ex != null ? new Ranorex.Common.Types.Opt<Exception>(ex) :
				new Ranorex.Common.Types.Opt<Exception>();
		}

		public bool IsAllowed
		{
			get;
			private set;
		}

		public Ranorex.Common.Types.Opt<Exception> Exception
		{
			get;
			private set;
		}

	}

	/// <summary>
	/// Exposes its sub-strategies as an enumerable so that
	/// IgnoreStrategiesInvalidDuringIsChildAllowed can walk nested composites and rebuild them.
	/// </summary>
	internal class CompositeStrategy : IAllowedChildStrategy, IEnumerable<IAllowedChildStrategy>{

		private readonly IEnumerable<IAllowedChildStrategy> strategies;
		/// <summary>
		/// Null and empty sequences are rejected. The sequence is stored as given and enumerated
		/// again on every check, so the list order fixes the order of the checks.
		/// </summary>
		protected internal CompositeStrategy(IEnumerable<IAllowedChildStrategy> strategies)
		{
			strategies.CheckNotNull ("strategies");
			if (!strategies.Any ()) {
				throw new ArgumentException ("You need at least one strategy for a CompositeAllowedChildrenStrategy to make sense", "strategies");
			}
			this.strategies = strategies;
		}

		public IChildAllowedResult IsInsertChildAllowed (TestSuiteEntry child, int index)
		{
			child.CheckNotNull ("child");

			// Stops at the first refusal, so later strategies are not consulted. For example,
			// inserting at index 5 into a container with 3 children is refused by
			// StandardContainerStrategy's index check before any type or ancestry check runs.
			foreach (var s in strategies) {
				var result = s.IsInsertChildAllowed (child, index);
				if (!result.IsAllowed) {
					return result;
				}
			}
			// Returns the shared allowed instance, not the last sub-result.
			return ChildAllowedResult.True ();
		}
			
		public IChildAllowedResult IsChildAllowed(int index)
		{
			// There is no range check of its own here. An out-of-range index depends on an earlier
			// sub-strategy refusing it before a later one looks the child up.
			foreach (var s in strategies) {
				var result = s.IsChildAllowed (index);
				if (!result.IsAllowed) {
					return result;
				}
			}
			return ChildAllowedResult.True ();
		}

		public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
		{
			foreach (var s in strategies) {
				var result = s.IsChildAllowed (child);
				if (!result.IsAllowed) {
					return result;
				}
			}
			return ChildAllowedResult.True ();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		public IEnumerator<IAllowedChildStrategy> GetEnumerator()
		{
			return strategies.GetEnumerator ();
		}
	}

	/// <summary>
	/// This distinct type marks the refusal raised by LeafsNeedATestCaseAsParent, so it can be told
	/// apart from the generic InvalidOperationException refusals.
	/// </summary>
	internal sealed class LeafHasNoTestCaseAsParentException : Exception {
		public LeafHasNoTestCaseAsParentException(string msg) : base(msg) {}
	}

	/// <summary>
	/// This distinct type marks the refusal raised by PreventNestedTestCases.
	/// </summary>
	internal sealed class NoNestedTestCasesAllowedException : Exception {
		public NoNestedTestCasesAllowedException (string msg) : base (msg) {}
	}

	/// <summary>
	/// The factory uses it for a TestCaseNode whose parent is a TestSuite. It runs container
	/// checks, then setup/teardown checks, then the type whitelist below.
	/// </summary>
	internal sealed class FakeTestSuiteStrategy : CompositeStrategy {
		public FakeTestSuiteStrategy(TestSuiteEntryContainer entry): base (
				new List<IAllowedChildStrategy> { 
					new StandardContainerStrategy(entry),
					new StandardSetupTearDownStrategy(entry),
					new TestSuiteAllowedChildtypes(entry)
				}) {}

		private sealed class TestSuiteAllowedChildtypes : AllowedChildNotCaringAboutIndex {
			public TestSuiteAllowedChildtypes(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");
				// Only these four child types pass. Anything else, including module leaves, is
				// refused by this check.
				return StandardTypeChecks.CreateAllowedTypesResult (
						new List<Type> { 
							typeof(TestCaseNode), 
							typeof(SmartFolderNode),
							typeof(SetupNode),
							typeof(TearDownNode)
						},
					child);
			}
		}
	}

	/// <summary>
	/// Folder rules: container checks, a type whitelist, no ModuleGroupNode inside another, and
	/// module leaves only below a ModuleGroupNode.
	/// </summary>
	internal sealed class FolderNodeStrategy : CompositeStrategy {
		public FolderNodeStrategy(FolderNode entry) : base(new List<IAllowedChildStrategy> {
					new StandardContainerStrategy(entry),
					new FolderNodeAllowedChildTypes(entry),
					new NoNestedModuleGroupNodesAllowedStrategy(entry), 
					new ModulesOnlyAllowedIfModuleGroupExistsAsAncestor(entry)
				}) {}
		private sealed class NoNestedModuleGroupNodesAllowedStrategy : AllowedChildNotCaringAboutIndex {
			public NoNestedModuleGroupNodesAllowedStrategy(TestSuiteEntryContainer entry): base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");

				// Only ModuleGroupNode children are judged here; every other type passes on to the
				// other checks. A ModuleGroupNode is refused if any ModuleGroupNode appears among
				// the ancestors returned for this folder.
				var moduleGroupChild = child as ModuleGroupNode;
				if (moduleGroupChild != null) {
					var getSameTypeAncestors = TestSuiteEntryHierarchy.GetAncestors (entry).OfType<ModuleGroupNode> ();
					if (!getSameTypeAncestors.Any ()) {
						return ChildAllowedResult.True ();
					}
					return ChildAllowedResult.False (new InvalidOperationException("Not allowed to add a " +
								typeof(ModuleGroupNode).Name + " as there is an ancestor of the same type"));
				}
				return ChildAllowedResult.True ();
			}
		}

		private sealed class ModulesOnlyAllowedIfModuleGroupExistsAsAncestor : AllowedChildNotCaringAboutIndex {
			public ModulesOnlyAllowedIfModuleGroupExistsAsAncestor(TestSuiteEntryContainer entry): base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");

				// The inverse of the previous check. A TestModuleLeaf needs at least one
				// ModuleGroupNode among this folder's ancestors, while other child types pass
				// unchanged.
				var moduleLeafChildren = child as TestModuleLeaf;
				if (moduleLeafChildren != null) {
					var getModuleGroupAncestors = TestSuiteEntryHierarchy.GetAncestors (entry).OfType<ModuleGroupNode> ();
					if (getModuleGroupAncestors.Any ()) {
						return ChildAllowedResult.True ();
					}
					return ChildAllowedResult.False (new InvalidOperationException("Not allowed to add a " + typeof(TestModuleLeaf).Name +
								" as there is no ancestor of type " + typeof(ModuleGroupNode).Name));
				}
				return ChildAllowedResult.True ();
			}
		}
		private sealed class FolderNodeAllowedChildTypes : AllowedChildNotCaringAboutIndex {
			public FolderNodeAllowedChildTypes(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");
				// FolderNode, TestModuleLeaf and ModuleGroupNode are the only types this folder
				// whitelist admits.
				return StandardTypeChecks.CreateAllowedTypesResult (
						new List<Type> { 
							typeof(FolderNode), 
                            typeof(TestModuleLeaf), 
							typeof(ModuleGroupNode) 
							},
					child);
			}
		}
	}

	internal static class IShouldNotBeRunAsPartOfIsChildAllowedCallsExtensions {
		/// <summary>
		/// Obtain new strategy where all strategies marked with IShouldNotBeRunAsPartOfIsChildAllowedCalls will
		/// instead return a strategy that allows all children
		/// </summary>
		internal static IAllowedChildStrategy IgnoreStrategiesInvalidDuringIsChildAllowed(this IAllowedChildStrategy s) {
			// A marked strategy is swapped whole, even if it is itself a composite, so none of its
			// inner checks survive.
			if (s is IShouldNotBeRunAsPartOfIsChildAllowedCalls) {
				return new AllChildrenAllowedStrategy();
			}

			// Strategies that are not enumerable composites have no inner checks to rewrite and
			// are returned as they are.
			var enumerable = s as IEnumerable<IAllowedChildStrategy>;
			if(enumerable == null)
			{
				return s;
			}

			IList<IAllowedChildStrategy> furtherProcessed = new List<IAllowedChildStrategy>();
			// Recurses so that marked checks nested inside inner composites, such as NoParentSet
			// inside StandardContainerStrategy, are found as well.
			foreach(var c in enumerable) {
				furtherProcessed.Add (c.IgnoreStrategiesInvalidDuringIsChildAllowed ());
			}
			// When no inner strategy was replaced, the rewritten list holds the same items in the
			// same order, and the original strategy is returned instead of a new composite.
			if (furtherProcessed.SequenceEqual (enumerable)) {
				return s;
			}
			// The rebuilt strategy is a plain CompositeStrategy, so the subclass type is not kept,
			// but the order of the checks is.
			return new CompositeStrategy (furtherProcessed);
		}
	}

	/// <summary>
	/// A module group admits only folders and module leaves, after the standard container checks.
	/// </summary>
	internal sealed class ModuleGroupNodeStrategy : CompositeStrategy {
		public ModuleGroupNodeStrategy(ModuleGroupNode entry): base(new List<IAllowedChildStrategy> {
					new StandardContainerStrategy(entry),
					new ModuleGroupNodeAllowedChildTypes(entry)
				}) {}
		private sealed class ModuleGroupNodeAllowedChildTypes : AllowedChildNotCaringAboutIndex {
			public ModuleGroupNodeAllowedChildTypes(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");
				return StandardTypeChecks.CreateAllowedTypesResult (
						new List<Type> { 
							typeof(FolderNode), 
                            typeof(TestModuleLeaf) 
						},
					child);
			}
		}
	}

	/// <summary>
	/// A module group table admits only module groups and folders, after the standard container
	/// checks.
	/// </summary>
	internal sealed class ModuleGroupTableStrategy : CompositeStrategy {
		public ModuleGroupTableStrategy(ModuleGroupTable entry): base(new List<IAllowedChildStrategy> {
					new StandardContainerStrategy(entry),
					new ModuleGroupTableAllowedChildTypes(entry)
				}) {}
		private sealed class ModuleGroupTableAllowedChildTypes : AllowedChildNotCaringAboutIndex {
			public ModuleGroupTableAllowedChildTypes(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");
				return StandardTypeChecks.CreateAllowedTypesResult (
						new List<Type> { 
							typeof(ModuleGroupNode), 
							typeof(FolderNode) 
						},
					child);
			}
		}
	}

	internal sealed class NoChildrenAllowedStrategy : IAllowedChildStrategy
	{
		/// <summary>
		/// One exception instance per strategy object is shared by every refusal it returns. All
		/// three queries refuse unconditionally.
		/// </summary>
		private readonly Exception ex = new InvalidOperationException("No adding/removing of children allowed");
		public NoChildrenAllowedStrategy()
		{
		}
		public IChildAllowedResult IsInsertChildAllowed (TestSuiteEntry child, int index)
		{
			return ChildAllowedResult.False (ex);
		}

		public IChildAllowedResult IsChildAllowed(int index)
		{
			return ChildAllowedResult.False (ex);
		}

		public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
		{
			return ChildAllowedResult.False (ex);
		}
	}
	/// <summary>
	/// The top TestSuite may hold at most one child, and that child must be a TestCaseNode.
	/// </summary>
	internal sealed class RealTestSuiteStrategy : CompositeStrategy {
		public RealTestSuiteStrategy(TestSuite entry): base(new List<IAllowedChildStrategy> {
					new StandardContainerStrategy(entry),
					new OnlyOneTestCaseAsChildAllowedStrategy(entry)
				}) {}

		private sealed class OnlyOneTestCaseAsChildAllowedStrategy : IAllowedChildStrategy {
			private readonly TestSuite entry;
			public OnlyOneTestCaseAsChildAllowedStrategy(TestSuite entry)
			{
				entry.CheckNotNull ("entry");
				this.entry = entry;
			}
			public IChildAllowedResult IsInsertChildAllowed (TestSuiteEntry child, int index)
			{
				child.CheckNotNull ("child");

				// The insert is refused whenever any child exists, whatever the index, which keeps
				// the count at most one. Only then is the candidate's type checked.
				if (entry.Children.Any()) {
					return ChildAllowedResult.False(new InvalidOperationException("The real TestSuite already has a child. " + 
								"Only one child allowed"));
				}
				return IsChildATestCase(child);
			}

			public IChildAllowedResult IsChildAllowed(int index)
			{
				// Traced by case: index 1 is refused at once; index 0 on an empty suite is
				// refused; two or more children are refused; and index 0 with exactly one child
				// checks that child's type.
				if (index != 0) {
					return ChildAllowedResult.False (new ArgumentException ("Index must be 0 for the real TestSuite as it can only have one child"));
				}
				if (index == 0 && entry.Children.IsEmpty()){
					return ChildAllowedResult.False (new ArgumentException ("We don't have any children, so the index is wrong", "index"));
				}
				if (entry.Children.Count > 1) {
					return ChildAllowedResult.False (new InvalidOperationException ("The real TestSuite must have <= 1 children"));
				}
				return IsChildATestCase (entry.Children [index]);
			}

			public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
			{
				// Maps the child to its position, where -1 means it is not held here, and reuses
				// the index-based rules.
				var idx = entry.Children.IndexOf (child);
				if (idx == -1) {
					return ChildAllowedResult.False (new ArgumentException ("Not a child of this node", "child"));
				}
				return this.IsChildAllowed (idx);
			}

			private static IChildAllowedResult IsChildATestCase(TestSuiteEntry child) {
				return StandardTypeChecks.CreateAllowedTypesResult (new List<Type> { typeof(TestCaseNode) }, child);
			}

		}
	}

	internal sealed class SetupNodeStrategy : CompositeStrategy {
		/// <summary>
		/// Setup nodes admit only module leaves and module group leaves.
		/// </summary>
		public SetupNodeStrategy(SetupNode entry) : base(new List<IAllowedChildStrategy>
				{ 
					new StandardContainerStrategy(entry),
					new SetupNodeAllowedChildTypes(entry)
				}) {}
		private sealed class SetupNodeAllowedChildTypes : AllowedChildNotCaringAboutIndex {
			public SetupNodeAllowedChildTypes(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");
				return StandardTypeChecks.CreateAllowedTypesResult (
						new List<Type> { 
							typeof(TestModuleLeaf), 
							typeof(ModuleGroupLeaf)
						}, child);
			}
		}
	}

	/// <summary>
	/// Messages are built once from the type names, so they follow any rename of those types.
	/// </summary>
	internal sealed class SmartFolderNodeStrategy : CompositeStrategy {
		private static readonly string NoNestedTestCasesAllowedMessage = 
			$"Not allowed to insert a {typeof(TestCaseNode).Name} with a {typeof(TestCaseNode).Name} as ancestor.";
		private static readonly string NoTestCaseAsParentForRecording = 
			$"Not allowed to insert a {typeof(TestModuleLeaf).Name} or a {typeof(ModuleGroupLeaf).Name} without a {typeof(TestCaseNode).Name} as parent";

		/// <summary>
		/// Used for SmartFolderNode. The standard checks come first, then the whitelist, then the
		/// two ancestry rules.
		/// </summary>
		public SmartFolderNodeStrategy(TestSuiteEntryContainer entry) : base(new List<IAllowedChildStrategy> {
					new StandardContainerStrategy(entry),
					new StandardSetupTearDownStrategy(entry),
					new SmartFolderAllowedChildTypes(entry),
					new LeafsNeedATestCaseAsParent(entry),
					new PreventNestedTestCases(entry)
				}) {}

		private sealed class SmartFolderAllowedChildTypes : AllowedChildNotCaringAboutIndex {
			public SmartFolderAllowedChildTypes(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");

				return StandardTypeChecks.CreateAllowedTypesResult (
						new List<Type> { 
						typeof(TestCaseNode), 
							typeof(SmartFolderNode),
							typeof(SetupNode),
							typeof(TearDownNode),
							typeof(ModuleGroupLeaf), 
							typeof(TestModuleLeaf),
						},
					child);
			}
		}

		private sealed class LeafsNeedATestCaseAsParent : AllowedChildNotCaringAboutIndex {
			public LeafsNeedATestCaseAsParent(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");

				// Only module leaves need a test case above them; every other type passes this
				// check.
				var childHasAMeaningfulTestCase = child is TestModuleLeaf || child is ModuleGroupLeaf;
				if (childHasAMeaningfulTestCase) {
					// Looks for an ancestor TestCaseNode that is neither a smart folder nor the
					// root test case. The refusal applies only when none is found and the tree's
					// root is a TestSuite; under any other root, leaves pass.
					var hasAncestorTestCaseNode = TestSuiteEntryHierarchy.GetAncestors (entry).
						OfType<TestCaseNode> ().FirstOrDefault (n => !n.IsSmartFolder && !n.IsRootTestCase);

					if (hasAncestorTestCaseNode == null && entry.Root is TestSuite) {
						return ChildAllowedResult.False(new LeafHasNoTestCaseAsParentException(
									NoTestCaseAsParentForRecording)); 
					}
				}
				return ChildAllowedResult.True ();
			}
		}

		private sealed class PreventNestedTestCases : AllowedChildNotCaringAboutIndex {
			public PreventNestedTestCases(TestSuiteEntryContainer entry) : base(entry) {}

			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");

				// Non-test-case children and smart-folder test cases pass. A real test case is
				// judged by the first non-smart-folder TestCaseNode that GetAncestors yields.
				var isChildTestCaseNode = child as TestCaseNode;
				if (isChildTestCaseNode == null) {
					return ChildAllowedResult.True ();
				}
				if (isChildTestCaseNode.IsSmartFolder) {
					return ChildAllowedResult.True ();
				}

				var hasAncestorTestCaseNode = TestSuiteEntryHierarchy.GetAncestors (entry).
					OfType<TestCaseNode> ().FirstOrDefault (n => !n.IsSmartFolder);

				// That ancestor being the root test case still allows the insert. Any other real
				// test case above makes it a nesting and refuses it.
				if (hasAncestorTestCaseNode != null && !hasAncestorTestCaseNode.IsRootTestCase) {
					return ChildAllowedResult.False(new NoNestedTestCasesAllowedException(
								NoNestedTestCasesAllowedMessage)); 
				}
				return ChildAllowedResult.True ();	
			}
		}
	}

	internal sealed class StandardContainerStrategy : CompositeStrategy {
		internal static string InsertionOnSelfMessage
		{
			get { return "Not allowed to insert on yourself "; }
		}
		private static string WrongInsertionIndexMessage
		{
			get { return "Index must be between 0 and Count"; }
		}
		private static string WrongIndexMessage
		{
			get { return "Index must be between 0 and Count - 1"; }
		}
		/// <summary>
		/// Order matters: the index check runs first so that the index-based lookup in the later
		/// checks only sees indexes that are in range.
		/// </summary>
		public StandardContainerStrategy(TestSuiteEntryContainer entry) : base(new List<IAllowedChildStrategy>
				{
					new IndexHasToBeValid(entry),
					new NoParentSet(entry),
					new NoInsertionOnSelf(entry),
				})
		{}

		private sealed class IndexHasToBeValid : IAllowedChildStrategy {
			private readonly TestSuiteEntryContainer entry;
			public IndexHasToBeValid(TestSuiteEntryContainer entry) {
				entry.CheckNotNull ("entry");
				this.entry = entry;
			}

			public IChildAllowedResult IsInsertChildAllowed (TestSuiteEntry child, int index)
			{
				child.CheckNotNull ("child");
				// insertion at index = .Count is allowed
				if (index < 0 || index > entry.Children.Count) {
					return ChildAllowedResult.False (new ArgumentException (WrongInsertionIndexMessage, "index")); 
				}
				return ChildAllowedResult.True ();
			}

			public IChildAllowedResult IsChildAllowed(int index)
			{
				if (index < 0 || index >= entry.Children.Count) {
					return ChildAllowedResult.False (new ArgumentException (WrongIndexMessage, "index")); 
				}
				return ChildAllowedResult.True ();
			}

			public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
			{
				child.CheckNotNull ("child");
				// The child must already be held by this container.
				if (!entry.Children.Contains (child)) {
					return ChildAllowedResult.False (new ArgumentException ("Not a child of this node.", "child"));
				}
				return ChildAllowedResult.True ();
			}
		}

		/// <summary>
		/// Refuses a child whose Parent is already set, so an entry can only be inserted while
		/// detached. The marker interface lets the ignore extension replace this check with
		/// allow-all.
		/// </summary>
		private sealed class NoParentSet : AllowedChildNotCaringAboutIndex, IShouldNotBeRunAsPartOfIsChildAllowedCalls {
			public NoParentSet(TestSuiteEntryContainer entry) : base(entry) {}
			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				child.CheckNotNull ("child");

				if (child.Parent != null) {
					return ChildAllowedResult.False(new InvalidOperationException(
								String.Format(CoreResources.ErrorParentAlreadySet, child.Id)));
				}
				return ChildAllowedResult.True ();
			}
		}

		private sealed class NoInsertionOnSelf : AllowedChildNotCaringAboutIndex {
			public NoInsertionOnSelf(TestSuiteEntryContainer entry) : base(entry) {}
			protected override IChildAllowedResult IsChildAllowedImpl (TestSuiteEntry child)
			{
				// Refuses a container as its own child.
				if (this.entry == child) {
					return ChildAllowedResult.False(new InvalidOperationException(InsertionOnSelfMessage));
				}
				return ChildAllowedResult.True ();
			}
		}
	}

	/// <summary>
	/// A factory dealing with the various <see cref="Ranorex.Core.Testing.Interfaces.IAllowedChildStrategy"/>s
	/// for the TestSuiteEntry implementations
	/// </summary>
	internal static class AllowedChildrenStrategyFactory {
		/// <summary>
		/// Create the appropriate <see cref="Ranorex.Core.Testing.Interfaces.IAllowedChildStrategy"/> for the 
		/// given <see cref="TestSuiteEntryContainer"/>
		/// </summary>
		public static IAllowedChildStrategy Create(TestSuiteEntryContainer entry) {
			// Matches on the exact runtime type, so subclasses of the listed types fall through to
			// allow-all. The TestSuite-parent case must come before the plain TestCaseNode case,
			// or it would never be reached.
			var cls = entry.GetType ();
			if (cls == typeof(TestCaseNode) && entry.Parent is TestSuite) {
				return new FakeTestSuiteStrategy(entry);
			}
			if (cls == typeof(SmartFolderNode)) {
				return new SmartFolderNodeStrategy (entry);
			}

			if (cls == typeof(TestCaseNode)) {
				return new TestCaseNodeStrategy ((TestCaseNode)entry);
			}
			if (cls == typeof(FolderNode)) {
				return new FolderNodeStrategy ((FolderNode)entry);
			}
			if (cls == typeof(SetupNode)) {
				return new SetupNodeStrategy ((SetupNode)entry);
			}
			if (cls == typeof(TearDownNode)) {
				return new TearDownNodeStrategy ((TearDownNode)entry);
			}
			if (cls == typeof(ModuleGroupNode)) {
				return new ModuleGroupNodeStrategy ((ModuleGroupNode)entry);
			}
			if (cls == typeof(TestSuite)) {
				return new RealTestSuiteStrategy ((TestSuite)entry);
			}

			if (cls == typeof(ModuleGroupTable)) {
				return new ModuleGroupTableStrategy ((ModuleGroupTable)entry);
			}
			return new AllChildrenAllowedStrategy ();
		}
	}

	/// <summary>
	/// Base for checks that depend only on the child. Both the insert query and the index query end
	/// in IsChildAllowedImpl.
	/// </summary>
	internal abstract class AllowedChildNotCaringAboutIndex: IAllowedChildStrategy {

		protected readonly TestSuiteEntryContainer entry;

		public AllowedChildNotCaringAboutIndex(TestSuiteEntryContainer entry) {
			entry.CheckNotNull("entry");
			this.entry = entry;
		}
			
		/// <summary>
		/// Returns the child's position in the parent's Children, after null checks on both
		/// arguments.
		/// </summary>
		public static int GetChildIndex (TestSuiteEntryContainer parent, TestSuiteEntry child) {
			parent.CheckNotNull ("parent");
			child.CheckNotNull ("child");
			return parent.Children.IndexOf (child);
		}

		/// <summary>
		/// The index is ignored; position rules are left to IndexHasToBeValid, which runs earlier
		/// in the same composite.
		/// </summary>
		public IChildAllowedResult IsInsertChildAllowed (TestSuiteEntry child, int index)
		{
			return this.IsChildAllowedImpl (child);
		}

		public IChildAllowedResult IsChildAllowed(int index)
		{
			// Looks the child up by index and applies the same check. The index is not validated
			// here, so it depends on the composite having already refused out-of-range indexes.
			return this.IsChildAllowed (this.GetChild(index));
		}

		public IChildAllowedResult IsChildAllowed(TestSuiteEntry child)
		{
			return this.IsChildAllowedImpl (child);
		}

		private TestSuiteEntry GetChild(int index) {
			return this.entry.Children [index];
		}

		protected abstract IChildAllowedResult IsChildAllowedImpl(TestSuiteEntry child);
	}
}
