/*
 * Tracks one create operation against a solution's Studio items. The constructor snapshots the
 * studio data of every item reachable from the solution, keyed by identifier. Each AddCreatedItem
 * call records the new native object, works out its new SuperId and notes the test suite of any
 * new suite entry. GetStudioParent looks up a parent among items created in this operation first
 * and falls back to the snapshot, so a created parent is found only after it has been added.
 * Commit saves each noted test suite file and returns the map from source identifiers to new
 * SuperIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core;
using Ranorex.Core.Integration;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop.Properties;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Sharpdevelop.Integrations.Projects.Util
{
	internal sealed class CreateOperationState
	{
		private readonly Dictionary<SuperId, object> studioItems;
		private readonly Dictionary<SuperId, SuperId> newItemIds = new Dictionary<SuperId, SuperId>();
		private readonly Dictionary<SuperId, object> createdItems = new Dictionary<SuperId, object>();
		private readonly HashSet<global::Ranorex.Core.Testing.TestSuite> touchedTestSuites =
			new HashSet<global::Ranorex.Core.Testing.TestSuite>();

		public CreateOperationState(RxSolution solution)
		{
			// ToDictionary throws if two items in the traversal share a StudioIdentifier.
			studioItems = ((RxBaseType)solution).TraverseBreadthFirst().ToDictionary(i => i.StudioIdentifier, i => (object)i.StudioData);
		}

		public void AddCreatedItem(RxBaseType src, object studioNative)
		{
			// Add throws on a duplicate identifier, so each source item can be recorded only once.
			createdItems.Add(src.StudioIdentifier, studioNative);
			newItemIds.Add(src.StudioIdentifier, GetNewSuperIdForNewItem(src, studioNative));
			var te = studioNative as TestSuiteEntry;
			if (te != null) {
				// The set holds each suite once, so Commit saves a suite a single time however
				// many entries were added to it.
				touchedTestSuites.Add(GetContainerSuite(te));
			}
		}

		private static global::Ranorex.Core.Testing.TestSuite GetContainerSuite(TestSuiteEntry e)
		{
			return (global::Ranorex.Core.Testing.TestSuite)e.Root;
		}

		/// <summary>
		/// Gets the studio parent of an item.
		/// </summary>
		/// <typeparam name="T">The type of the studio parent</typeparam>
		/// <param name="item">The item.</param>
		/// <returns>The found parent.</returns>
		public T GetStudioParent<T>(RxBaseType item)
		{
			var pid = item.ParentIdentifier;

			object result;
			if (createdItems.TryGetValue(pid, out result)) return (T)result;

			if (studioItems.TryGetValue(pid, out result)) return (T)result;

			throw new InvalidOperationException(string.Format(Resources.ErrorFailedToFindParent2A, item.GetType(), item.StudioIdentifier));
		}

		public IReadOnlyDictionary<SuperId, SuperId> Commit()
		{
			foreach (var s in touchedTestSuites) {
				FileService.SafeFileSave(s.FileName, s.ToXmlDoc(), true);
			}

			return newItemIds;
		}

		private SuperId GetNewSuperIdForNewItem(RxBaseType item, object studioItem)
		{
			switch (studioItem) {
			case IProject project:
				return project.GetSuperId();
			case global::Ranorex.Core.Testing.TestSuite testSuite:
				// The suite's id is built from its parent's new SuperId when that parent was
				// created earlier in this operation, otherwise from the parent's original
				// identifier.
				return SuperId.NewId(GetParentIdFor(item), testSuite.Id);
			case SmartFolderNode smartFolderNode:
				return smartFolderNode.GetSuperId();
			case TestCaseNode testCaseNode:
				return testCaseNode.GetSuperId();
			}

			throw new InvalidOperationException(string.Format(Resources.ErrorCreateNewId1A, item.GetType()));
		}

		private SuperId GetParentIdFor(RxBaseType item)
		{
			SuperId result;
			if (newItemIds.TryGetValue(item.ParentIdentifier, out result)) return result;

			return item.ParentIdentifier;
		}
	}
}
