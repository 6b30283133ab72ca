namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    /// <summary>
    /// Status codes of a studio test result (<see cref="Ranorex.Contracts.Integrations.Studio.Types.IResult.Status"/>)
    /// that need a name: Pending is a test that is still running and has no result yet.
    /// </summary>
    internal static class TestStatus
    {
        internal const int Pending = 3;
    }
}
