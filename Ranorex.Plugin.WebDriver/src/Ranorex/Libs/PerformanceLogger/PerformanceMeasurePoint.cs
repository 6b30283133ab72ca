namespace Ranorex.Libs.PerformanceLogger
{
    /// <summary>
    /// Verbosities of the performance scopes that measure one element's action.
    /// </summary>
    internal static class PerformanceMeasurePoint
    {
        public const int DocumentElement = 45;
    }
}
