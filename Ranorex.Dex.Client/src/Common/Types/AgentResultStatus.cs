namespace Ranorex.Dex.Client.Common.Types
{
    /// <summary>
    /// Summary of an agent's results that the user has not seen yet.
    /// </summary>
    public enum AgentResultStatus
    {
        NoResults,
        AllPassed,
        LatestPassed,
        LatestFailed,
        Error
    }
}
