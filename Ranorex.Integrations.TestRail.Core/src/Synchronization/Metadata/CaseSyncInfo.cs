/*
 * Pairs a Ranorex test case with its TestRail case for the sync metadata, and re-exposes the base
 * SyncInfo slots with these concrete types under the short JSON names "Rx" and "Tr".
 */
using Newtonsoft.Json;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal sealed class CaseSyncInfo : SyncInfo
    {
        public CaseSyncInfo(RxTestCase rxTestCase, TestRailCase testRailCase)
            : base(rxTestCase, testRailCase)
        { }

        /// <summary>
        /// These properties hide the base ones and cast on read, so a base value of another type
        /// makes the getter throw InvalidCastException.
        /// </summary>
        [JsonProperty(PropertyName = "Rx", Order = 0)]
        public new RxTestCase Ranorex
        {
            get { return (RxTestCase)base.Ranorex; }
            set { base.Ranorex = value; }
        }

        [JsonProperty(PropertyName = "Tr", Order = 1)]
        public new TestRailCase TestRail
        {
            get { return (TestRailCase)base.TestRail; }
            set { base.TestRail = value; }
        }
    }
}
