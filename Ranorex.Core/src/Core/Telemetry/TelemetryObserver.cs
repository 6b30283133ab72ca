/*
 * Sends a run-started and a run-finished telemetry event for each test suite run, by listening to
 * an activity stack's begin and end events. Init replaces any earlier observer, whose Dispose
 * unsubscribes it, so only one observer reports at a time. The suite id taken when a run begins is
 * kept in a static field and reused by the finished event. The finished event also carries the
 * status, the error count, the data connector kinds used and the runtime data store. Failures in
 * either handler are logged at Debug level and never reach the activity stack.
 */
using System.Globalization;
using NLog;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Reporting;
using Ranorex.Core.Telemetry.Util;
using Ranorex.Core.Testing;
using Ranorex.Libs.Linq;

namespace Ranorex.Core.Telemetry;
using DateTime = System.DateTime;

/// <summary>
/// Observes the activity stack and sends telemetry events
/// when a test suite run starts and finishes.
/// </summary>
internal sealed class TelemetryObserver: IDisposable
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    private static TelemetryObserver? observer;
    /// <summary>
    /// Shared between the begin and end handlers. It stays "0" if a suite ends without a begin
    /// having been seen, and a later suite's begin overwrites it.
    /// </summary>
    private static string guid = "0";

    /// <summary>
    /// Build a telemetry observer
    /// </summary>
    /// <param name="activityStack">Activity stack</param>
    /// <param name="runtimeDataStore">Runtime data store</param>
    public static void Init(IActivityStack activityStack, ITestSequenceDataStore runtimeDataStore)
    {
        // Disposing the old observer first detaches its handlers, so the same stack is not
        // reported twice.
        observer?.Dispose();
        observer = new(activityStack, runtimeDataStore);
    }

    /// <summary>
    /// Static and overwritten by each RegisterIntegrationType call, so the most recent registration
    /// is the one reported.
    /// </summary>
    private static Type? integrationType;

    /// <summary>
    /// Registers the type of integration.
    /// </summary>
    /// <param name="t">The type.</param>
    public static void RegisterIntegrationType(Type t)
    {
        integrationType = t;
    }

    private readonly IActivityStack     activityStack;
    private readonly ITestSequenceDataStore runtimeDataStore;

    private TelemetryObserver(IActivityStack activityStack, ITestSequenceDataStore runtimeDataStore)
    {
        this.activityStack = activityStack.CheckNotNull(nameof(activityStack));
        this.runtimeDataStore = runtimeDataStore.CheckNotNull(nameof(runtimeDataStore));

        this.activityStack.BeginActivity += ActivityStack_BeginActivity;
        this.activityStack.EndActivity += ActivityStack_EndActivity;
    }

    public void Dispose()
    {
        activityStack.BeginActivity -= ActivityStack_BeginActivity;
        activityStack.EndActivity -= ActivityStack_EndActivity;
    }

    /// <summary>
    /// Static because the start event needs no instance state; only TestSuiteActivity senders
    /// trigger an event.
    /// </summary>
    private static void ActivityStack_BeginActivity(object? sender, EventArgs e)
    {
        try
        {
            if(sender is TestSuiteActivity testSuiteActivity)
            {
                PrepareTelemetryDataForStartEvent(testSuiteActivity);
            }
        }
        catch(Exception ex)
        {
            logger.Debug(ex, "TelemetryObserver");
        }
    }

    private static void PrepareTelemetryDataForStartEvent(TestSuiteActivity testSuiteActivity)
    {
        guid = testSuiteActivity.GetTestSuiteId();
        RxTelemetry.Client.Track(
                                 RxTelemetry.Events.RTTestSuite
                                            .TestSuiteRunStartedEvent(
                                                                      guid,
                                                                      testSuiteActivity.RunConfigName,
                                                                      testSuiteActivity.BeginTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture),
                                                                      BaseServices.MaintenanceMode.IsEnabled,
                                                                      !RemotePluginService.Instance.IsOnLocalHost,
                                                                      string.Empty,
                                                                      GetIntegrationType()));
    }

    private static string GetIntegrationType()
    {
        if(integrationType != null)
        {
            // Reports the full type name of the registered type; GetIntegrationType returns "None"
            // when nothing is registered.
            return integrationType.FullName!;
        }
        return "None";
    }

    private static IEnumerable<string> GetDataConnectorInfo()
    {
        // Gives an empty sequence when there is no current test suite. Duplicate connector kinds
        // are reported once.
        return (TestSuite.Current?.DataConnectorCaches
          ?.Where((DataCache c) => c.Connector != null)
          .Select((DataCache c) => ToReadableName(c.Connector!)) ?? new List<string>()).Distinct();
    }

    private static string ToReadableName(DataConnector c)
    {
        // For example, a connector of type CsvDataConnector becomes "Csv".
        return c.GetType().Name.Replace("DataConnector", string.Empty);
    }

    private void ActivityStack_EndActivity(object? sender, EventArgs e)
    {
        try
        {
            if(sender is TestSuiteActivity finishedTestSuiteActivity)
            {
                SendTelemetryFinishedData(finishedTestSuiteActivity);
            }
        }
        catch(Exception ex)
        {
            logger.Debug(ex, "TelemetryObserver");
        }
    }

    private void SendTelemetryFinishedData(TestSuiteActivity testSuiteActivity)
    {
        // The overall result is calculated before Status and TotalErrorCount are read, so both
        // reflect the finished run.
        testSuiteActivity.CalculateOverallResult();
        var errorsCount = testSuiteActivity.TotalErrorCount;

        var dataConnectorInfo = GetDataConnectorInfo();

        RxTelemetry.Client.Track(RxTelemetry.Events.RTTestSuite.TestSuiteRunFinishedEvent(guid,
                                                                                          testSuiteActivity.Status.ToString(),
                                                                                          errorsCount,
                                                                                          DateTime.UtcNow.ToString(CultureInfo.InvariantCulture),
                                                                                          dataConnectorInfo.SetToString(),
                                                                                          runtimeDataStore));
    }
}
