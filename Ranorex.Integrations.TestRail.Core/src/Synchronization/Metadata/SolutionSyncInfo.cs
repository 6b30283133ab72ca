/*
 * Pairs a Ranorex solution with a TestRail project, and narrows the base SyncInfo properties to
 * these types under the JSON names "Rx" and "Tr".
 */
using Newtonsoft.Json;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal sealed class SolutionSyncInfo : SyncInfo
    {
        /// <summary>
        /// The TestRail project is not known at construction, so it starts as null and can be
        /// assigned afterwards.
        /// </summary>
        public SolutionSyncInfo(RxSolution rxSolution)
            : base(rxSolution, null)
        { }

        [JsonProperty(PropertyName = "Rx", Order = 0)]
        public new RxSolution Ranorex
        {
            get { return (RxSolution)base.Ranorex; }
            set { base.Ranorex = value; }
        }

        [JsonProperty(PropertyName = "Tr", Order = 1)]
        public new TestRailProject TestRail
        {
            get { return (TestRailProject)base.TestRail; }
            set { base.TestRail = value; }
        }
    }
}
