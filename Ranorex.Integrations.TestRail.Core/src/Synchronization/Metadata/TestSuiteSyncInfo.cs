/*
 * Narrows the generic sync info to a studio test suite and a TestRail suite. The base properties
 * are ignored by JSON, so these typed ones carry the data, written as "Rx" then "Tr".
 */
using Newtonsoft.Json;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal sealed class TestSuiteSyncInfo : SyncInfo
    {
        public TestSuiteSyncInfo(RxTestSuite rxTestSuite, TestRailSuite testRailSuite)
            : base(rxTestSuite, testRailSuite)
        { }

        [JsonProperty(PropertyName = "Rx", Order = 0)]
        public new RxTestSuite Ranorex
        {
            // The cast throws when the base property was set to another item type; null passes
            // through.
            get { return (RxTestSuite)base.Ranorex; }
            set { base.Ranorex = value; }
        }

        [JsonProperty(PropertyName = "Tr", Order = 1)]
        public new TestRailSuite TestRail
        {
            get { return (TestRailSuite)base.TestRail; }
            set { base.TestRail = value; }
        }
    }
}
