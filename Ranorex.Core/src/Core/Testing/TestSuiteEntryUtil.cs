/*
 * Assorted helpers for test suite entries. They rename container XML nodes, check whether modules
 * are disabled, deep-copy an entry by serializing it and deserializing it in clone mode, and
 * normalise names. They also remove modules by GUID, build display paths, detect ambiguous module
 * variables and find module groups, first in the active table and then in group files.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Core.Data;
using Ranorex.Core.Reporting;

using Ranorex.Common.Validation;
using Ranorex.Libs.Xml;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Testing
{
	internal static class TestSuiteEntryUtil
	{
		public static XmlNode FixContainerName(XmlNode node, string newName)
		{
			// Only when the name attribute starts with "container"; both the element name and the
			// name attribute are replaced.
			if (node.Get("name", string.Empty).StartsWith("container"))
			{
				//it's a container, rename it
				node.Name = newName;
				node.Set("name", newName);
			}
			return node;
		}

		public static bool AllModulesDisabled(this TestSuiteEntry node)
		{
			node.CheckNotNull("node");

			var containerNode = node as TestSuiteEntryContainer;
			// Non-containers and empty containers give false. A container with children but no
			// TestModuleLeaf among them gives true, because All over an empty set is true.
			if (containerNode == null || containerNode.Children.IsEmpty())
				return false;

			return containerNode.Children.OfType<TestModuleLeaf>().All(m => !m.Enabled);
		}

		public static TestSuiteEntry CreateCopy(TestSuiteEntry original, ITestSuiteEntryRoot newOwner, TestSuiteEntryContainer newParent = null)
		{
			// Ids that clash with newOwner get new GUIDs, and group bindings are updated; with a
			// null newParent the copy stays detached.
			var xml = TestSuiteEntrySerializer.SerializeCurrentAndDescendantsForCopy(original);
			var deserializer = new TestSuiteEntryDeSerializer(true, newOwner, true, true);
			return deserializer.Create(xml, newParent);
		}

		public static string FixName(string name)
		{
			// The 100-character limit matches the one MakeUniqueName truncates to.
			return StringTools2.FixNameWhiteSpacesAndControlChars(name, 100);
		}

		public static void RemoveModuleEntries(IList<CaseInsensitiveString> moduleGuids, ITestSuiteEntryRoot owner)
		{
			// Matches are collected first and removed afterwards, so no removal happens while
			// GetAllTestModules is being enumerated; entries without a parent are skipped.
			IList<TestModuleLeaf> entryToRemove = new List<TestModuleLeaf>();
			foreach (var entry in ((ITestSuiteEntryRootInternal)owner).EntryManager.GetAllTestModules())
			{
				if (moduleGuids.Contains(entry.ModuleGuid))
					entryToRemove.Add(entry);
			}
			foreach (var entry in entryToRemove)
			{
				if (entry.Parent != null)
					entry.Parent.RemoveChildInternal(entry);
			}
		}

		public static string GetEntryPath(TestSuiteEntry entry)
		{
			// Built in reverse and stopped at the root's own entry. Example: module M under test
			// case C under the suite gives the list M, "/", C, which reads "C/M"; ancestors
			// contribute DisplayName and the entry contributes Name.
			var reversePath = new List<string> { entry.Name };
			for (var current = entry.Parent; current != null; current = current.Parent)
			{
				if (current.Root == null || current == current.Root.TestSuiteEntry)
					break;

				reversePath.Add("/");
				reversePath.Add(current.DisplayName);
			}

			var path = string.Empty;
			for (var i = reversePath.Count - 1; i > -1; i--)
				path += reversePath[i];
			return path;
		}

		public static bool ContainsAmbiguousModuleVariables(IList<TestModuleLeaf> modules)
		{
			// Compares each module's variables only with later modules, so each pair is checked
			// once.
			for (var i = 0; i < modules.Count; ++i)
				foreach (var variable in modules[i].AvailableModuleVariables)
				{
					for (var c = i + 1; c < modules.Count; ++c)
						if (modules[c].AvailableModuleVariables.IsAmbiguousModuleVariableName(variable))
							return true;
				}

			return false;
		}

		internal static ModuleGroupNode FindModuleGroupById(CaseInsensitiveString ModuleGuid, IEnumerable<string> testModuleGroupFiles)
		{
			// The active table is tried first; files are scanned only when it has no match.
			var result = FindModuleGroupById(ModuleGuid, ModuleGroupTable.ActiveTable);
			if (result != null)
				return result;

			string moduleGroupFile = null;
			foreach (var file in testModuleGroupFiles)
			{
				using (var reader = RxXmlTextReader.FromFile(file))
					while (moduleGroupFile == null && reader.Read())
					{
						if (reader.NodeType != System.Xml.XmlNodeType.Element || !string.Equals(reader.Name, "modulegroupdef", StringComparison.Ordinal))
							continue;

						if ((CaseInsensitiveString)(reader.GetAttribute("id") ?? string.Empty) == ModuleGuid)
							moduleGroupFile = file;
					}

				if (moduleGroupFile == null)
					continue;

				result = FindModuleGroupById(ModuleGuid, ModuleGroupTable.CreateFromFile(moduleGroupFile));
				break;
			}

			// we had to load it, so we need to switch the active table
			if (result != null)
				ModuleGroupTable.ActiveTable = (ModuleGroupTable)result.Root;

			return result;
		}

		private static ModuleGroupNode FindModuleGroupById(CaseInsensitiveString ModuleGuid, ModuleGroupTable moduleGroupTable)
		{
			// Linear search by Id; a null table or no match gives null.
			if (moduleGroupTable != null)
				foreach (var group in moduleGroupTable.ModuleGroups)
				{
					if (group.Id == ModuleGuid)
						return group;
				}

			return null;
		}
	}
}
