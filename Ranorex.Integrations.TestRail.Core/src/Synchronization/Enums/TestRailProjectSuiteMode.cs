/*
 * Names the server's project suite modes; several names share the values 1 and 2, so those names
 * compare equal.
 */
namespace Ranorex.Integrations.TestRail.Core.Synchronization.Enums
{
    /// <summary>
    /// The server's suite_mode of a project.
    /// </summary>
    internal enum TestRailProjectSuiteMode
    {
        SingleRepository = 1,
        SingleRepositoryWithBaseline = 2,
        SingleSuite = 1,
        SingleSuiteBaseline = 2,
        SingleSuiteAndBaselines = 2,
        SingleSuiteWithMultipleBaselines = 2,
        MultipleTestSuites = 3
    }
}
