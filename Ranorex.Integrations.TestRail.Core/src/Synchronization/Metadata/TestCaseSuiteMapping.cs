/*
 * Holds one link from a TestRail case and its suite to a studio test suite, keeping each side's id
 * and display name. All values come in through the constructor and stay settable afterwards.
 */
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    /// <summary>
    /// Maps a TestRail case of a TestRail suite to the studio test suite it is imported into.
    /// </summary>
    internal sealed class TestCaseSuiteMapping
    {
        public TestCaseSuiteMapping(
            TestRailCaseId testRailCaseId,
            TestRailSuiteId testRailSuiteId,
            string testRailCaseName,
            string testRailSuiteName,
            SuperId ranorexSuiteId,
            string ranorexSuiteName)
        {
            TestRailCaseId = testRailCaseId;
            TestRailSuiteId = testRailSuiteId;
            TestRailCaseName = testRailCaseName;
            TestRailSuiteName = testRailSuiteName;
            RanorexSuiteId = ranorexSuiteId;
            RanorexSuiteName = ranorexSuiteName;
        }

        public TestRailCaseId TestRailCaseId { get; set; }

        public TestRailSuiteId TestRailSuiteId { get; set; }

        public string TestRailCaseName { get; set; }

        public string TestRailSuiteName { get; set; }

        public SuperId RanorexSuiteId { get; set; }

        public string RanorexSuiteName { get; set; }

        /// <summary>
        /// Every new mapping starts enabled, because the constructor never sets this flag.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
    }
}
