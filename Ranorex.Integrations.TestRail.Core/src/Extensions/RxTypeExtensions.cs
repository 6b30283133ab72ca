using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Integrations.TestRail.Core.Extensions
{
    internal static class RxTypeExtensions
    {
        /// <summary>
        /// Returns a list of all <see cref="RxProject"/>s in sync (at least one test suite ) with the passed <see cref="Synchronization.Metadata.SyncData"/>.
        /// </summary>
        public static IEnumerable<RxProject> GetProjectsInSync(this RxSolution solution, Synchronization.Metadata.SyncData syncData)
        {
            // A project counts as in sync when any of its test suites shares a studio identifier
            // with a synced suite; synced suites without a Ranorex side are skipped.
            return solution.RxProjects
                .Where(rxp => syncData.TestSuites.Any(
                    tsi => tsi.Ranorex != null && rxp.TestSuites.Any(
                        ts => ts.StudioIdentifier == tsi.Ranorex.StudioIdentifier)));
        }
    }
}
