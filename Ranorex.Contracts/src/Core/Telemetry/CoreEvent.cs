/*
 * Names one value per tracked area, with no explicit values, so C# numbers the members from zero
 * in declaration order.
 */
namespace Ranorex.Contracts.Core.Telemetry
{
    /// <summary>
    /// Feature areas passed to the Track(CoreEvent) calls.
    /// </summary>
    internal enum CoreEvent
    {
        /// <summary>
        /// ApplitoolsIntegration is 0 and Whitelisting, the 25th member, is 24.
        /// </summary>
        ApplitoolsIntegration,
        AutomationHelpers,
        Conditions,
        ConditionsChanged,
        ConfigurationChanged,
        DataDrivenTesting,
        DebugMode,
        JiraIntegration,
        ImageBasedAutomation,
        InstrumentationWizard,
        MagicMerger,
        MaintenanceMode,
        MobileRemoteIntegration,
        ObjectRepository,
        RanorexRecorder,
        RanorexSpy,
        RanorexXPath,
        RemoteAgent,
        RuntimeAnalyticTools,
        SpyModuleDataChanged,
        TestRailIntegration,
        TestRailRunInitiated,
        VideoReporting,
        WebDriverIntegration,
        /// <summary>
        /// Inserting a member above any existing one shifts the numeric value of every member after
        /// it.
        /// </summary>
        Whitelisting
    }
}
