using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.Resources;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
	internal sealed class UpgradeToUseSuperIdsSyncDataStore : IDataStore<SyncData>
	{
		#region Constructor

		public UpgradeToUseSuperIdsSyncDataStore(IDataStore<SyncData> store, IIntegrationStudioService studio)
		{
			this.store = store.CheckNotNull(nameof(store));
			this.studio = studio;
		}

		#endregion

		#region Objects

		static readonly Logger logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region IDataStore<SyncData> Members

		public void Destroy() => store.Destroy();
		public void Reload() => store.Reload();
		/// <summary>
		/// On success the upgraded data is saved and returned, so later loads no longer pass
		/// NeedsUpgrade. Any failure, including a parent lookup that does not find exactly one
		/// container, is shown to the user and the data is returned as loaded.
		/// </summary>
		public SyncData Load()
		{
			var loadedData = store.Load();

			try
			{
				if (NeedsUpgrade(loadedData))
				{
					var upgradedData = Upgrade(loadedData);
					Save(upgradedData);
					return upgradedData;
				}
			}
			catch (Exception ex)
			{
				studio.ShowErrorMessage(SyncServiceResources.ErrorFailedToUpdateSyncData, ex.Message);
			}

			return loadedData;
		}

		public void Save(SyncData data) => store.Save(data);

		#endregion

		#region Functions

		/// <summary>
		/// Returns true when there are TestSuites and no mapped item carries a non-legacy id. It is
		/// also true when no info has a Ranorex item, because All() is true over an empty set.
		/// </summary>
		static bool NeedsUpgrade(SyncData data)
		{
			// SyncData needs upgrade if (1) it has TestSuites and (2) all sync infos left are mapped to legacy SuperIds
			var data_upgradable = data.TestSuites.Any();
			var no_superId_mapped = data.All
				.Where(i => i.Ranorex != null)
				.All(i => IsLegacyId(i.Ranorex));
			return data_upgradable && no_superId_mapped;
		}

		/// <summary>
		/// Single() throws unless exactly one suite is found among the item's parents. Load catches
		/// that.
		/// </summary>
		static RxTestSuite FindContainerSuite(RxSolution solution, RxTestSuiteItem item) =>
			solution.GetAllParentsOfChild<RxBaseType>(n =>
				n is RxTestSuiteItem rxItem &&
				rxItem.StudioIdentifier == item.StudioIdentifier).OfType<RxTestSuite>().Single();

		static RxProject FindContainerProject(RxSolution solution, RxTestSuite suite) =>
			solution.GetAllParentsOfChild<RxBaseType>(n =>
				n is RxTestSuite rxSuite &&
				rxSuite.StudioIdentifier == suite.StudioIdentifier).OfType<RxProject>().Single();

		static void UpgradeParentIdsFor(List<SyncInfo> infos, RxBaseType withNewSuperId)
		{
			foreach (var info in infos)
			{
				if (info.Ranorex == null) continue;
				if (IsLegacyId(info.Ranorex) &&
					info.Ranorex.ParentIdentifier == withNewSuperId.StudioIdentifier)
				{
					info.Ranorex.ParentIdentifier = withNewSuperId.StudioIdentifier;
				}
			}
		}


		static SuperId LegacyIdToSuperId(RxBaseType item, RxBaseType container) => SuperId.NewId(container.StudioIdentifier, item.StudioIdentifier.Item);

		/// <summary>
		/// A root id on anything but the solution counts as legacy, because only the solution may
		/// sit at the root.
		/// </summary>
		static bool IsLegacyId(RxBaseType type)
		{
			return (!(type is RxSolution) && type.StudioIdentifier.IsRootId);
		}

		SyncData Upgrade(SyncData data)
		{
			var solution = studio.GetCurrentlyOpenRxSolution();
			// With no open solution the hierarchy cannot be rebuilt, so the data is handed back
			// unchanged and later saved as it is.
			if (!solution.HasValue) return data;
			var rxSolution = solution.Value;
			// Copy infos into a new list for the upgraded data
			var infos = new List<SyncInfo>(data.All);
			// Only work with infos that have been found already
			foreach (var info in infos.Where(x => x.Ranorex != null))
			{
				RxBaseType container;
				// The items are changed in place. The copied list holds the same SyncInfo objects,
				// not clones.
				switch (info.Ranorex)
				{
					case RxProject rxProject:
						// projects are at root. use SuperId.NewId on the solution
						rxProject.StudioIdentifier = SuperId.NewId(rxSolution.StudioIdentifier, rxProject.StudioIdentifier.Item);
						break;

					case RxTestSuite rxTestSuite:
						// suites are children of projects. find the owning Project and use LegacyIdToSuperId()
						container = FindContainerProject(rxSolution, rxTestSuite);
						rxTestSuite.StudioIdentifier = LegacyIdToSuperId(rxTestSuite, container);
						break;

					case RxTestSuiteItem rxTestSuiteItem:
						// test cases are children of suites. find the owning Suite and use LegacyIdToSuperId()
						container = FindContainerSuite(rxSolution, rxTestSuiteItem);
						rxTestSuiteItem.StudioIdentifier = LegacyIdToSuperId(rxTestSuiteItem, container);
						break;

					default:
						logger.Warn($"Cannot upgrade id of item with type '{info.Ranorex.GetType()}'.");
						break;
				}

				// the above ensures that items now have their new IDs, but their cached children still bear the legacy IDs
				// we need to replace them here.
				UpgradeParentIdsFor(infos, info.Ranorex);
			}

			return new SyncData(infos, data.TestRailProject, data.CaseFields, data.ResultFields, data.TestCaseToSuiteMappings);
		}

		#endregion

		readonly IDataStore<SyncData> store;
		readonly IIntegrationStudioService studio;
	}
}
