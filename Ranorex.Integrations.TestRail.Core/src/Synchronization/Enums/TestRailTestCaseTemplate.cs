namespace Ranorex.Integrations.TestRail.Core.Synchronization.Enums
{
    /// <summary>
    /// The server's ids of its case templates.
    /// </summary>
    internal enum TestRailTestCaseTemplate
    {
        TestCaseText = 1
    }
}
