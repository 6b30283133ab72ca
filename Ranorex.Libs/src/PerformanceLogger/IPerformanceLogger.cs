namespace Ranorex.Libs.PerformanceLogger
{
    /// <summary>Collector hierarchy of the performance data of one thread.</summary>
    internal interface IPerformanceLogger : ICollectorHierarchy<PerformanceData>
    {
    }
}
