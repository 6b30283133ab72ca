/*
 * Pairs a Ranorex project with a TestRail project for the sync metadata, and narrows the base
 * SyncInfo properties to these types under the JSON names "Rx" and "Tr".
 */
using Newtonsoft.Json;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal sealed class ProjectSyncInfo : SyncInfo
    {
        /// <summary>
        /// The TestRail side starts as null and is set later through the TestRail setter.
        /// </summary>
        public ProjectSyncInfo(RxProject rxProject)
            : base(rxProject, null)
        { }

        [JsonProperty(PropertyName = "Rx", Order = 0)]
        public new RxProject Ranorex
        {
            get { return (RxProject)base.Ranorex; }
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
