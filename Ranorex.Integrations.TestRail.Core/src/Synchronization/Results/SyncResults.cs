/*
 * Bundles the Studio changes and TestRail changes of a sync pass together with the SyncData they
 * produced. Combine builds a new result without touching either input. Append adds another
 * result's changes into this one's existing collections in place.
 */
using System.Linq;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Results
{
    internal sealed class SyncResults
    {
        public StudioChangeCollection StudioChanges { get; }
        public TestRailChangeCollection TestRailChanges { get; }
        public SyncData SyncData { get; }

        public SyncResults(StudioChangeCollection ranorex, TestRailChangeCollection testRail, SyncData syncData)
        {
            // Null checks run here, so every instance holds all three parts.
            StudioChanges = ranorex.CheckNotNull(nameof(ranorex));
            TestRailChanges = testRail.CheckNotNull(nameof(testRail));
            SyncData = syncData.CheckNotNull(nameof(syncData));
        }

        /// <summary>
        /// Combines two results in the order they are given.
        /// </summary>
        /// <param name="x">first result</param>
        /// <param name="y">second result</param>
        /// <returns>combined sync result</returns>
        public static SyncResults Combine(SyncResults x, SyncResults y)
        {
            // Changes from x come before those from y. Only y's SyncData is kept, since it is the
            // later of the two.
            return new SyncResults(
                new StudioChangeCollection(x.StudioChanges.Changes.Concat(y.StudioChanges.Changes)),
                new TestRailChangeCollection(x.TestRailChanges.Changes.Concat(y.TestRailChanges.Changes)),
                y.SyncData);
        }

        /// <summary>
        /// Only the change collections grow; this instance keeps its own SyncData and ignores the
        /// appended one's.
        /// </summary>
        public void Append(SyncResults syncResultsToAppend)
        {
            syncResultsToAppend.CheckNotNull(nameof(syncResultsToAppend));

            StudioChanges.Append(syncResultsToAppend.StudioChanges);
            TestRailChanges.Append(syncResultsToAppend.TestRailChanges);
        }
    }
}
