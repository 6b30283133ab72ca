/*
 * Pairs a Ranorex smart folder with a TestRail section, and narrows the base SyncInfo properties
 * to these two types under the JSON names "Rx" and "Tr".
 */
using Newtonsoft.Json;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal sealed class SectionSyncInfo : SyncInfo
    {
        /// <summary>
        /// The second argument is a TestRailSection, which is stored as the TestRail side.
        /// </summary>
        public SectionSyncInfo(RxSmartFolder rxSmartFolder, TestRailSection testRailCase)
            : base(rxSmartFolder, testRailCase)
        { }

        [JsonProperty(PropertyName = "Rx", Order = 0)]
        public new RxSmartFolder Ranorex
        {
            get { return (RxSmartFolder)base.Ranorex; }
            set { base.Ranorex = value; }
        }

        [JsonProperty(PropertyName = "Tr", Order = 1)]
        public new TestRailSection TestRail
        {
            get { return (TestRailSection)base.TestRail; }
            set { base.TestRail = value; }
        }
    }
}
