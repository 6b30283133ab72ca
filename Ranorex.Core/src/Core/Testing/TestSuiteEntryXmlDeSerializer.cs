using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Core.Data;
using Ranorex.Libs.Collections;
using Ranorex.Libs.Xml;
using System;
using Ranorex.Libs.TestSuite;

namespace Ranorex.Core.Testing
{
	#region DummyClasses for Deserialzation

	/// <summary>
	/// Represents a <see cref="TestCaseNode"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the TestCaseNode class instead. The TestCase class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class TestCase : TestCaseNode
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public TestCase() { }
	}

	/// <summary>
	/// Represents a <see cref="TestModuleLeaf"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the TestModuleLeaf class instead. The TestSuiteModule class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class TestSuiteModule : TestModuleLeaf
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public TestSuiteModule() { }
	}

	/// <summary>
	/// Represents a <see cref="ModuleGroupNode"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the ModuleGroupNode class instead. The ModuleGroup class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class ModuleGroup : ModuleGroupNode
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public ModuleGroup() { }
	}
    	
	/// <summary>
	/// Represents a <see cref="ModuleGroupLeaf"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the ModuleGroupLeaf class instead. The TestSuiteModuleGroup class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class TestSuiteModuleGroup : ModuleGroupLeaf
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public TestSuiteModuleGroup() { }
	}

	/// <summary>
	/// Represents a <see cref="SetupNode"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the SetupNode class instead. The SetupContainer class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class SetupContainer : SetupNode
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public SetupContainer() { }
	}

	/// <summary>
	/// Represents a <see cref="FolderNode"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the FolderNode class instead. The SimpleFolder class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class SimpleFolder : FolderNode
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public SimpleFolder() { }

	}

	/// <summary>
	/// Represents a <see cref="TearDownNode"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the TearDownNode class instead. The TearDownContainer class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class TearDownContainer : TearDownNode
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public TearDownContainer() { }
	}

	/// <summary>
	/// Represents a <see cref="CheckableFolderNode"/> for backwards-compatibility.
	/// </summary>
	[System.Obsolete("Please use the CheckableFolderNode class instead. The TestSuiteFolder class is here for backwards-compatibility and will be removed in the future.", true)]
	public sealed class TestSuiteFolder : CheckableFolderNode
	{
		/// <summary>
		/// Constructor used for details XML de-serialization.
		/// </summary>
		public TestSuiteFolder() { }
	}
	#endregion

	/// <summary>
	/// Element names used in the suite XML; ValidNames is the set of all of them for membership
	/// checks.
	/// </summary>
	internal static class TestSuiteEntryNames
	{
		private static HashSet<string> GetTestSuiteEntryNames()
		{
			return new HashSet<string>
			       	{
			       		CheckableFolderNodeName,
			       		FolderNodeName,
			       		TestCaseNodeName,
			       		TestModuleLeafName,
			       		SetupNodeName,
			       		TeardownNodeName,
			       		ModuleGroupLeafName,
			       		ModuleGroupNodeName,
			       		TestSuiteNodeName,
			       		ModuleGroupTableName
			       	};
		}

		/// <summary>
		/// Initialised after the constants only in source order, but const values are compile-time,
		/// so the set is complete.
		/// </summary>
		internal static readonly HashSet<string> ValidNames = GetTestSuiteEntryNames();

		internal const string CheckableFolderNodeName = "folder";
		internal const string FolderNodeName = "simplefolder";
		internal const string TestCaseNodeName = "testcase";
		internal const string TestModuleLeafName = "testmodule";
		internal const string SetupNodeName = "setup";
		internal const string TeardownNodeName = "teardown";
		internal const string ModuleGroupLeafName = "modulegroup";
		internal const string ModuleGroupNodeName = "modulegroupdef";
		internal const string TestSuiteNodeName = "testsuite";
		internal const string ModuleGroupTableName = "modulegroups";
	}

	/// <summary>
	/// Builds a tree of entries in two passes: first every entry from the flat section, then the
	/// links from the hierarchy section. In clone mode it also issues new ids for clashes and makes
	/// names unique.
	/// </summary>
	internal class TestSuiteEntryXmlDeSerializer
	{
		private readonly bool cloneMode;
		private ITestSuiteEntryRoot owner;

		//tracked for unique name fixing
		private List<TestSuiteEntry> entryCreationOrder;

		public TestSuiteEntryXmlDeSerializer(bool cloneMode, ITestSuiteEntryRoot owner)
		{
			this.cloneMode = cloneMode;
			this.owner = owner;
		}

		/// <summary>
		/// The hierarchy section must start with a single top-level child; only Child(0) is
		/// traversed, so flat entries not reachable from it are created but never attached.
		/// </summary>
		public TestSuiteEntry Create(XmlNode node, TestSuiteEntryContainer parent)
		{
			//gets the "flat" section describing each single entry
			XmlNode flatEntriesNode = TestSuiteEntryXmlHelper.GetFlatChildNode(node);
			//gets the "hierarchy" section describing each single entry
			XmlNode childHierachyNode = TestSuiteEntryXmlHelper.GetChildHierarchyNode(node);

			// The list is rebuilt on every call, so renaming only ever touches entries produced by
			// this call, in the depth-first order the hierarchy pass visits them.
			entryCreationOrder = new List<TestSuiteEntry>(flatEntriesNode.Children.Count);

			//create all present entries
			//make first pass over "flat entries", creating all TestSuiteEntry objects
			//(but not adding any children yet)
			var idToEntries = new Dictionary<CaseInsensitiveString, RxTuple<TestSuiteEntry, XmlNode>>(flatEntriesNode.Children.Count);
			foreach (XmlNode childNode in flatEntriesNode.Children)
			{
				var entryId = GetId(childNode);
				TestSuiteEntry entryForThisNode = CreateEntryFromXml(childNode, entryId);

				if (entryForThisNode == null)
				{
					// Unknown element names stop the whole load instead of being skipped.
					throw new RanorexException("Can not generate child for " + childNode.Name);
				}

				var entryRootAsTTestSuiteEntryRoot = entryForThisNode as ITestSuiteEntryRoot;
				if (entryRootAsTTestSuiteEntryRoot != null)
				{
					// A root entry found in the XML replaces the owner, so later id clash checks,
					// name collection and bindings run against that root. Root entries are also
					// kept out of entryCreationOrder and so are never renamed.
					owner = entryRootAsTTestSuiteEntryRoot;
				}

				// Keyed by the id as written in the XML, not by entryId: in clone mode entryId may
				// be a fresh Guid, but the hierarchy section still refers to the original ids. A
				// repeated id in the flat section makes Add throw.
				idToEntries.Add((CaseInsensitiveString)childNode["id"], new RxTuple<TestSuiteEntry, XmlNode>(entryForThisNode, childNode));
			}

			//track existing names to avoid duplicates
			var existingNames = GetExistingNames();

			//as a second pass, do the actual hierarchy traversing and insertion
			//of child entries into parents
			var root = Create(idToEntries, childHierachyNode.Child(0), parent);

			// Runs after the whole tree is built so every cloned entry is in entryCreationOrder;
			// existingNames is null only when this returns without doing anything.
			HackEnsureUniqueNames(existingNames);

			return root;
		}

		/// <summary>
		/// Creates a new entry for testsuite from the given xml node.
		/// </summary>
		/// <param name="node">The xml node.</param>
		/// <param name="id">The id.</param>
		/// <returns>The generated entry, or null if no entry could be generated for the given node.</returns>
		private static TestSuiteEntry CreateEntryFromXml(XmlNode node, CaseInsensitiveString id)
		{
			TestSuiteEntry entry;

			switch (node.Name)
			{
				case TestSuiteEntryNames.TestCaseNodeName:
					entry = new TestCaseNode(id, node);
					break;
				
				case TestSuiteEntryNames.FolderNodeName:
					entry = new FolderNode(id, node);
					break;

				case TestSuiteEntryNames.CheckableFolderNodeName:
					entry = new CheckableFolderNode(id, node);
					break;

				case TestSuiteEntryNames.TestModuleLeafName:
					entry = new TestModuleLeaf(id, node);
					break;

				case TestSuiteEntryNames.SetupNodeName:
					entry = new SetupNode(id, node);
					break;

				case TestSuiteEntryNames.TeardownNodeName:
					entry = new TearDownNode(id, node);
					break;

				case TestSuiteEntryNames.ModuleGroupNodeName:
					entry = new ModuleGroupNode(id, node);
					break;

				case TestSuiteEntryNames.ModuleGroupLeafName:
					entry = new ModuleGroupLeaf(id, node);
					break;

				case TestSuiteEntryNames.TestSuiteNodeName:
					entry = new TestSuite(id, node);
					break;

				case TestSuiteEntryNames.ModuleGroupTableName:
					entry = new ModuleGroupTable(id, node);
					break;
				default:
					entry = null;
					break;
			}
			return entry;
		}

		private static bool HasChildrenToTraverse(XmlNode node, TestSuiteEntry entry)
		{
			// Leaves are never descended into, even if their XML node has children.
			return (entry is TestSuiteEntryContainer) && (node.Children != null);
		}

		private CaseInsensitiveString GetId(XmlNode node)
		{
			CaseInsensitiveString entryId = node.Get<CaseInsensitiveString>("id");

			if (cloneMode)
			{
				// Only clashing ids are replaced; a pasted entry whose id is free in the owner
				// keeps it. Without an owner nothing can clash, so ids stay as read.
				if (owner != null && ((ITestSuiteEntryRootInternal)owner).EntryManager.ContainsKey(entryId))
				{
					entryId = Guid.NewGuid().ToCaseInsensitiveString();
				}
			}

			return entryId;
		}

		/// <summary>
		/// Creates the TestSuiteEntry from the given Xml nodes.
		/// If there are any present children, this method will be called recursivly for each of the nodes.
		/// </summary>
		/// <param name="idToEntries">A mapping table for fast retrieval.</param>
		/// <param name="node">The node.</param>
		/// <param name="parent">The parent to add the entry to, or null.</param>
		/// <returns>The Generated TestSuiteEntry.</returns>
		private TestSuiteEntry Create(Dictionary<CaseInsensitiveString, RxTuple<TestSuiteEntry, XmlNode>> idToEntries, XmlNode node, TestSuiteEntryContainer parent)
		{
			string id = node["id"];
			// Throws KeyNotFoundException if the hierarchy names an id that has no flat entry.
			TestSuiteEntry entry = idToEntries[(CaseInsensitiveString)id].Item1;
			XmlNode entryXml = idToEntries[(CaseInsensitiveString)id].Item2;

			// Root entries are never renamed, so they are not tracked.
			if (!(entry is ITestSuiteEntryRoot))
			{
				entryCreationOrder.Add(entry);
			}

			// The entry is attached to its parent before post-creation, because HackForCloneMode
			// reads entry.Parent to find an enclosing module group.
			if (parent != null)
			{
				parent.AddChildInternal(entry);
			}

			HackDoEntryPostCreation(entryXml, entry);

			// Children are built before clone info is read, so DeSerializeCloneInfo sees the entry
			// with its full subtree attached.
			CreateAndAddDescendants(idToEntries, node, entry);
			if (cloneMode)
			{
				DeSerializeCloneInfo(entryXml, entry);
			}

			return entry;
		}

		private void CreateAndAddDescendants(Dictionary<CaseInsensitiveString, RxTuple<TestSuiteEntry, XmlNode>> idToEntries, XmlNode node, TestSuiteEntry entry)
		{
			if (HasChildrenToTraverse(node, entry))
			{
				var childrenParent = (TestSuiteEntryContainer)entry;
				foreach (XmlNode childNode in node.Children)
				{
					Create(idToEntries, childNode, childrenParent);
				}
			}
		}

		private void HackDoEntryPostCreation(XmlNode xmlForEntry, TestSuiteEntry entry)
		{
			//binds all variables to all TestModuleLeaf elements.
			HackCreateDataBindingForTestModuleLeaf(xmlForEntry, entry, false);
			// Non-clone bindings are always restored from "databinding"; in clone mode a second
			// pass also restores "missingdatabinding" into MissingDataSourceMap.
			HackCreateDataContextForTestCaseNode(xmlForEntry, entry);

			// Runs in both modes despite its name; cloneMode is passed on to the group variable
			// and constant value handlers.
			HackForCloneMode(xmlForEntry, entry);

			if (cloneMode)
			{
				HackCreateDataBindingForTestModuleLeaf(xmlForEntry, entry, true);
			}
		}

		/// <summary>
		/// The parameter shadows the field; it selects which XML section and which map are used,
		/// not whether this is a paste.
		/// </summary>
		private void HackCreateDataBindingForTestModuleLeaf(XmlNode xmlForEntry, TestSuiteEntry entry, bool cloneMode)
		{
			if (!(entry is TestModuleLeaf))
			{
				return;
			}

			var testModuleLeaf = (TestModuleLeaf)entry;
			if(cloneMode)
			{
				//HACK
				TestModuleLeaf.HackForDeSerialization.HackCreateDataBindingFromNode(testModuleLeaf, xmlForEntry, owner,
					"missingdatabinding", () => testModuleLeaf.MissingDataSourceMap);				
			}
			else
			{
				//HACK
				TestModuleLeaf.HackForDeSerialization.HackCreateDataBindingFromNode(testModuleLeaf, xmlForEntry, owner, 
				                     "databinding", () => testModuleLeaf.DataBindingMap);
			}
		}

		private void HackCreateDataContextForTestCaseNode(XmlNode xmlForEntry, TestSuiteEntry entry)
		{
			if (!(entry is TestCaseNode))
			{
				return;
			}

			TestCaseNode.HackForDeSerialization.HackSetDataContextAndOtherThings((TestCaseNode)entry, xmlForEntry, owner);
		}

		private void HackForCloneMode( XmlNode xmlForEntry, TestSuiteEntry entry)
		{
			//module groups: handle group variables and constant values
			var moduleGroup = entry as ModuleGroupNode;
			if(moduleGroup != null)
			{
				ModuleGroupNode.HackForDeSerialization.HackHandleGroupVariables(xmlForEntry, moduleGroup, cloneMode, owner);
				ModuleGroupNode.HackForDeSerialization.HackHandleConstantValues(xmlForEntry, moduleGroup, cloneMode, owner);
			}

			//check if all nodes are moved in the same module group, otherwise databindings are invalid
			var parentModuleGroup = entry.Parent as ModuleGroupNode;
			if (parentModuleGroup != null)
			{
				ModuleGroupNode.HackForDeSerialization.HackUpdateDataBindingIds(xmlForEntry, entry, parentModuleGroup);
			}
		}

		private HashSet<string> GetExistingNames()
		{
			// Outside clone mode, or without an owner, null is returned and HackEnsureUniqueNames
			// returns before using it.
			if (!cloneMode || owner == null)
			{
				return null;
			}

			var names = new HashSet<string>();
			foreach (TestSuiteEntry entry in ((ITestSuiteEntryRootInternal)owner).EntryManager.Values)
			{
				//all these entries may contain duplicate names, they always have unique identifiers
				if (entry is TestModuleLeaf ||
					entry is SetupNode ||
					entry is TearDownNode)
				{
					continue;
				}

				names.Add(entry.Name);
			}

			return names;
		}

		private void HackEnsureUniqueNames(ICollection<string> existingNames)
		{
			if (!cloneMode || owner == null)
			{
				return;
			}

			foreach (TestSuiteEntry entry in entryCreationOrder)
			{
				//all these entries may contain duplicate names, they always have unique identifiers
				if (entry is TestModuleLeaf ||
				    entry is SetupNode ||
				    entry is TearDownNode)
				{
					continue;
				}

				string oldName = entry.Name;
				string newName = TestSuiteEntryUtil.FixName(oldName);
				int counter = 1;
				// The suffix is appended to the original name, not the fixed one. For example,
				// with "Login" and "Login1" taken, "Login" becomes "Login2". If FixName changes
				// the name, suffixed candidates drop that change.
				while (existingNames.Contains(newName))
				{
					newName = oldName + counter;
					counter++;
				}

				// Adding each accepted name stops two entries pasted together from ending up with
				// the same name.
				existingNames.Add(newName);
				entry.NameInternal = newName;
			}
		}

		private void DeSerializeCloneInfo(XmlNode node, TestSuiteEntry entry)
		{
			var serializablePart = entry as ISerializableCloneInfo;
			if (serializablePart != null)
			{
				serializablePart.DeSerializeCloneInfo(node, owner);
			}
		}
	}
}
