namespace Ranorex.Libs.PerformanceLogger
{
    /// <summary>
    /// Verbosities of the performance scopes that summarize a driver call.
    /// </summary>
    internal static class PerformanceSummary
    {
        public const int ChangeContext = 30;
    }
}
