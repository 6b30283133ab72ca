namespace Ranorex.Integrations.TestRail.Core.Synchronization.Enums
{
    /// <summary>
    /// The server's suite_mode of a project.
    /// </summary>
    internal enum TestRailProjectSuiteMode
    {
        MultipleTestSuites = 3
    }
}
