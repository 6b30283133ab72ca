/*
 * Rebuilds a tree of test suite entries from XML that holds a flat list of full entry nodes and a
 * separate hierarchy of id references, as in the sample. The public Create first builds every flat
 * child according to its element name and indexes it by case-insensitive id. It then walks the
 * hierarchy from its first child, attaching each entry to its parent, running the post-creation
 * helpers, recursing into children and, in clone mode, restoring clone info. The owner field can
 * change partway through, when a root entry appears in the flat list, and later helpers receive
 * the current owner. After the tree is built, clone mode with an owner normalises the collected
 * names.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;
using Ranorex.Core.Data;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
	/* Sample node:
	 * <entries>
	 * <testcase id="012f03ad4b828f47abdf24ab34b2dfc10c6b" name="sdfsdf" />
	 * </entries>
	 * <entrytree>
	 * <!-- The id is not really relevant here! -->
	 * <testcase id="" name="root">
	 * <testcase id="012f03ad4b828f47abdf24ab34b2dfc10c6b" /> <!-- must precisely match an entry-node -->
	 * </testcase>
	 * </entrytree>
	 */
	internal class TestSuiteEntryDeSerializer
	{
		private readonly bool performInsertionValidation;
		private readonly bool updateGroupBindings;
		private readonly bool cloneMode;
		/// <summary>
		/// Starts as the constructor argument and is replaced by any flat entry that implements
		/// ITestSuiteEntryRoot; GetId runs before that replacement for the same child.
		/// </summary>
		private ITestSuiteEntryRoot owner;
		/// <summary>
		/// Reset on each public Create call; it holds non-root entries in pre-order visiting order
		/// for EnsureValidNames.
		/// </summary>
		private List<TestSuiteEntry> entryCreationOrder;

		public TestSuiteEntryDeSerializer(bool cloneMode = false, ITestSuiteEntryRoot owner = null, bool performInsertionValidation = true, bool updateGroupBindings = false)
		{
			this.cloneMode = cloneMode;
			this.owner = owner;
			this.performInsertionValidation = performInsertionValidation;
			this.updateGroupBindings = updateGroupBindings;
		}

		public TestSuiteEntry Create(XmlNode node, TestSuiteEntryContainer parent)
		{
			var flatNode = node.GetFlatChildNode();
			var hierarchyNode = node.GetChildHierarchyNode();
			entryCreationOrder = new List<TestSuiteEntry>(flatNode.Children.Count);
			var entries = new Dictionary<CaseInsensitiveString, Tuple<TestSuiteEntry, XmlNode>>(flatNode.Children.Count);
			foreach (var child in flatNode.Children)
			{
				// In clone mode the id may be regenerated, but the dictionary below is keyed by
				// the raw XML id attribute, because the hierarchy section refers to entries by
				// their original ids.
				var id = GetId(child);

				var entry = CreateEntryFromXml(child, id);
				// Element names that CreateEntryFromXml does not recognise produce null and abort
				// the whole load.
				if (entry == null)
					throw new RanorexException(string.Format(CoreResources.ErrorCannotGenerateChildForNode, child.Name));

				var rootEntry = entry as ITestSuiteEntryRoot;
				if (rootEntry != null)
					owner = rootEntry;

				var childId = child[XmlAttributeNames.Id];
				// Ids differing only in case count as duplicates.
				if (entries.ContainsKey((CaseInsensitiveString)childId))
					throw new RanorexException(string.Format(CoreResources.ErrorFlatListOfChildrenContainsMoreThanOneElementWithSameId, childId));

				entries.Add((CaseInsensitiveString)childId, new Tuple<TestSuiteEntry, XmlNode>(entry, child));
			}

			// Only the first child of the hierarchy node is used as the tree root; with a null
			// parent the returned tree is not attached anywhere.
			var result = Create(entries, hierarchyNode.Child(0), parent);
			EnsureValidNames();
			return result;
		}

		/// <summary>
		/// Maps an XML element name to a new entry type and returns null for any other name.
		/// </summary>
		internal static TestSuiteEntry CreateEntryFromXml(XmlNode node, CaseInsensitiveString id)
		{
			switch (node.Name)
			{
				case("testcase"):
					return new TestCaseNode(id, node);
				case("smartfoldernode"):
					return new SmartFolderNode(id, node);
				case("simplefolder"):
					return new FolderNode(id, node);
				case("testmodule"):
					return new TestModuleLeaf(id, node);
				case("setup"):
					return new SetupNode(id, node);
				case("teardown"):
					return new TearDownNode(id, node);
				case("modulegroupdef"):
					return new ModuleGroupNode(id, node);
				case("modulegroup"):
					return new ModuleGroupLeaf(id, node);
				case("testsuite"):
					return new TestSuite(id, node);
				case("modulegroups"):
					return new ModuleGroupTable(id, node);
				default:
					return null;
			}
		}

		/// <summary>
		/// Leaf entries are never traversed, even if their hierarchy node has children.
		/// </summary>
		private static bool HasChildrenToTraverse(XmlNode node, TestSuiteEntry entry)
		{
			return entry is TestSuiteEntryContainer && node.Children != null;
		}

		private static void HackReAssignCorrectStrategyForRootTestCaseNode(TestSuiteEntry entry)
		{
			var testCaseNode = entry as TestCaseNode;
			if (testCaseNode != null)
			{
				// This has to run after the entry is added, because Parent is only set then.
				if (entry.Parent is TestSuite)
					testCaseNode.AllowedChildrenStrategy = new FakeTestSuiteStrategy(testCaseNode);
			}
		}

		private CaseInsensitiveString GetId(XmlNode node)
		{
			var id = node.GetId();
			// When cloning into an owner that already knows this id, a fresh GUID is used so the
			// copy does not collide with the existing entry.
			if (cloneMode && owner != null && ((ITestSuiteEntryRootInternal)owner).EntryManager.ContainsKey(id))
				id = CaseInsensitiveStringExtensions.ToCaseInsensitiveString(Guid.NewGuid());

			return id;
		}

		/// <summary>
		/// Resolves one hierarchy node against the flat entries, attaches the entry, post-processes
		/// it and recurses. If anything throws, each level removes its own entry from its parent
		/// before rethrowing, so a failed subtree is detached.
		/// </summary>
		TestSuiteEntry Create(Dictionary<CaseInsensitiveString, Tuple<TestSuiteEntry, XmlNode>> idToEntries, XmlNode node, TestSuiteEntryContainer parent)
		{
			var id = node[XmlAttributeNames.Id];
			Tuple<TestSuiteEntry, XmlNode> entry;
			if (!idToEntries.TryGetValue((CaseInsensitiveString)id, out entry))
				throw new RanorexException(string.Format(CoreResources.ErrorChildHierarchyContainsEntryNotPresentInFlatListOfChildren, id));

			var entryXml = entry.Item1;
			var xmlForEntry = entry.Item2;

			// Root entries are left out of the creation order, so EnsureValidNames never renames
			// them.
			if (!(entryXml is ITestSuiteEntryRoot))
				entryCreationOrder.Add(entryXml);

			try
			{
				if (performInsertionValidation)
					parent?.AddChildInternal(entryXml);
				else
					parent?.AddChildInternalWithoutStrategyValidation(entryXml);

				// Runs before descendants are added, so a reassigned AllowedChildrenStrategy is
				// already in place when children are inserted.
				HackDoEntryPostCreation(xmlForEntry, entryXml);

				CreateAndAddDescendants(idToEntries, node, entryXml);

				// Clone info is read only after the whole subtree exists.
				if (cloneMode)
					DeSerializeCloneInfo(xmlForEntry, entryXml);

				return entryXml;
			}
			catch (Exception)
			{
				parent?.RemoveChildInternal(entryXml);
				throw;
			}
		}

		private void CreateAndAddDescendants(Dictionary<CaseInsensitiveString, Tuple<TestSuiteEntry, XmlNode>> idToEntries, XmlNode node, TestSuiteEntry entry)
		{
			if (HasChildrenToTraverse(node, entry))
			{
				var containerEntry = (TestSuiteEntryContainer)entry;
				foreach (var child in node.Children)
				{
					//make recursive call and create child-nodes
					Create(idToEntries, child, containerEntry);
				}
			}
		}

		/// <summary>
		/// In clone mode the "missingdatabinding" helper runs twice: once in the normal
		/// three-binding pass and once more through the clone branch.
		/// </summary>
		private void HackDoEntryPostCreation(XmlNode xmlForEntry, TestSuiteEntry entry)
		{
			HackReAssignCorrectStrategyForRootTestCaseNode(entry);
			HackCreateDataBindingForTestModuleLeaf(xmlForEntry, entry, false);
			HackCreateDataContextForTestCaseNode(xmlForEntry, entry);
			HackForCloneMode(xmlForEntry, entry);

			if (cloneMode)
				HackCreateDataBindingForTestModuleLeaf(xmlForEntry, entry, true);
		}

		/// <summary>
		/// The cloneMode parameter hides the field of the same name; callers pass it explicitly.
		/// </summary>
		private void HackCreateDataBindingForTestModuleLeaf(XmlNode xmlForEntry, TestSuiteEntry entry, bool cloneMode)
		{
			if (!(entry is TestModuleLeaf))
				return;

			var testModuleLeaf = (TestModuleLeaf)entry;

			if (cloneMode)
			{
				TestModuleLeaf.HackForDeSerialization.HackCreateDataBindingFromNode(testModuleLeaf, xmlForEntry, owner, "missingdatabinding", () => testModuleLeaf.MissingDataSourceMap);
				return;
			}

			TestModuleLeaf.HackForDeSerialization.HackCreateDataBindingFromNode(testModuleLeaf, xmlForEntry, owner, "missingdatabinding", () => testModuleLeaf.MissingDataSourceMap);
			TestModuleLeaf.HackForDeSerialization.HackCreateDataBindingFromNode(testModuleLeaf, xmlForEntry, owner, "missingdatavariablesbinding", () => testModuleLeaf.MissingDataVariableMap);
			TestModuleLeaf.HackForDeSerialization.HackCreateDataBindingFromNode(testModuleLeaf, xmlForEntry, owner, "databinding", () => testModuleLeaf.DataBindingMap);
		}

		private void HackCreateDataContextForTestCaseNode(XmlNode xmlForEntry, TestSuiteEntry entry)
		{
			if (!(entry is TestCaseNode))
				return;

			TestCaseNode.HackForDeSerialization.HackSetDataContextAndOtherThings((TestCaseNode)entry, xmlForEntry, owner);
		}

		private void HackForCloneMode(XmlNode xmlForEntry, TestSuiteEntry entry)
		{
			ModuleGroupNode moduleNode = entry as ModuleGroupNode;
			if (moduleNode != null)
			{
				ModuleGroupNode.HackForDeSerialization.HackHandleGroupVariables(xmlForEntry, moduleNode, cloneMode, owner);
				ModuleGroupNode.HackForDeSerialization.HackHandleConstantValues(xmlForEntry, moduleNode, cloneMode, owner);
			}

			if (!updateGroupBindings)
				return;

			// Relies on Parent, which the earlier AddChild call has already set.
			var group = entry.Parent as ModuleGroupNode;
			if (group != null)
				ModuleGroupNode.HackForDeSerialization.HackUpdateDataBindingIds(xmlForEntry, entry, group);
		}

		/// <summary>
		/// Only in clone mode with an owner; modules, setup and teardown keep their names, and all
		/// other entries pass through FixName and are written directly to NameInternal.
		/// </summary>
		private void EnsureValidNames()
		{
			if (!cloneMode || owner == null)
				return;

			foreach (var entryXml in entryCreationOrder)
			{
				if (entryXml is TestModuleLeaf || entryXml is SetupNode || entryXml is TearDownNode)
					continue;

				var fixedName = TestSuiteEntryUtil.FixName(entryXml.Name);
				entryXml.NameInternal = fixedName;
			}
		}

		private void DeSerializeCloneInfo(XmlNode node, TestSuiteEntry entry)
		{
			var infoSerializable = entry as ISerializableCloneInfo;
			if (infoSerializable != null)
				infoSerializable.DeSerializeCloneInfo(node, owner);
		}
	}
}
