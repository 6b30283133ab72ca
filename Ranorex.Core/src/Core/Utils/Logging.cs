namespace Ranorex.Core.Utils
{
    /// <summary>
    /// Sets up the core's logging.
    /// </summary>
    internal static class Logging
    {
        /// <summary>Routes all log events to the product's log file target (configured once per process).</summary>
        internal static void ConfigureDebugLogging()
        {
            LoggerFactory.EnsureRanorexLogFileTargetConfigured(null);
        }
    }
}
