using Newtonsoft.Json;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    /// <summary>
    /// Links one studio item with the TestRail item it was last synchronized with; either side may be missing.
    /// </summary>
    internal abstract class SyncInfo
    {
        protected SyncInfo(RxBaseType ranorex, TestRailItem testRail)
        {
            Ranorex = ranorex;
            TestRail = testRail;
        }

        [JsonIgnore]
        public RxBaseType Ranorex { get; set; }

        [JsonIgnore]
        public TestRailItem TestRail { get; set; }

        [JsonIgnore]
        public bool HasAllInfos => Ranorex != null && TestRail != null;

        /// <summary>
        /// Creates the sync info of the kind that fits the given items; null when both are missing.
        /// </summary>
        public static SyncInfo Create(RxBaseType ranorex, TestRailItem testRail)
        {
            if (ranorex is RxSolution || testRail is TestRailProject)
            {
                return new SolutionSyncInfo((RxSolution)ranorex) { TestRail = (TestRailProject)testRail };
            }
            if (ranorex is RxProject rxProject)
            {
                return new ProjectSyncInfo(rxProject);
            }
            if (ranorex is RxTestSuite || testRail is TestRailSuite)
            {
                return new TestSuiteSyncInfo((RxTestSuite)ranorex, (TestRailSuite)testRail);
            }
            if (ranorex is RxSmartFolder || testRail is TestRailSection)
            {
                return new SectionSyncInfo((RxSmartFolder)ranorex, (TestRailSection)testRail);
            }
            if (ranorex is RxTestCase || testRail is TestRailCase)
            {
                return new CaseSyncInfo((RxTestCase)ranorex, (TestRailCase)testRail);
            }
            return null;
        }

        public override string ToString()
        {
            return $"[{Ranorex} <-> {TestRail}]";
        }
    }
}
