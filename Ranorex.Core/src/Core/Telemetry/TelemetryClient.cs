/*
 * Sends usage events, metrics and exceptions to Application Insights, and writes each one to a log
 * as well. Create returns a no-op client when the telemetry feature flag is off; otherwise the
 * constructor sets up the session context, hooks process exit and graceful shutdown, and starts a
 * background network-domain check. Each public Track call returns at once and does the work on the
 * thread pool. The work checks the runtime Enabled setting, builds the item, adds the shared
 * default properties, sends it, and then logs it.
 */
using System.Diagnostics;
using System.Text;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using NLog;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Core.Telemetry.Util;
using Ranorex.Core.Utils;

namespace Ranorex.Core.Telemetry;

internal sealed class TelemetryClient:
        ITelemetryClient
{
    /// <summary>
    /// Built with TrackEventAsync as its sink, so core events go through the same enabled check,
    /// default properties and logging as Track(Func&lt;IEvent&gt;).
    /// </summary>
    public ICoreEventTelemetry CoreEvents { get; }
    private const string        TelemetryLogComponent = "Telemetry";
    private const bool          IsDebug               = false;


    private static class ApplicationInsightsKeys
    {
        public static readonly string RxDesktop_ASP = "YOUR_INSTRUMENTATION_KEY";
    }
    private readonly Microsoft.ApplicationInsights.TelemetryClient? client;
    /// <summary>
    /// Started once in the constructor and awaited by every default-property append, so the first
    /// tracked item may wait for the domain lookup and later ones reuse the finished result.
    /// </summary>
    private readonly Task<bool> isRanorexInternalUserTask;
    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Non-null only for LicenseType.NonLicensed: a fresh LicenseInfo with Unknown product, type
    /// and state is then reported instead of querying the current license.
    /// </summary>
    private readonly LicensingInfoUtil.LicenseInfo? licenseInfoOverride;
    /// <summary>
    /// Stays null unless ActivateTelemetryLog created the file target; while null, log output falls
    /// back to this class's Trace level.
    /// </summary>
    private          NLog.Logger?     telemetryLog;

    private TelemetryClient(LicenseType licenseType, ILifecycleService lifecycle)
    {
        // Turns off Application Insights' own internal debug tracing.
        TelemetryDebugWriter.IsTracingDisabled = true;

        // All three hooks call the same method, so it may run more than once on shutdown; it
        // catches its own exceptions, so a repeat call does not throw.
        AppDomain.CurrentDomain.ProcessExit += (_, __) => EndSessionAndFlush();
        AppDomain.CurrentDomain.DomainUnload += (_, __) => EndSessionAndFlush();
        lifecycle.BeforeGracefulExit += (_, __) => EndSessionAndFlush();

        client = new Microsoft.ApplicationInsights.TelemetryClient(new TelemetryConfiguration
        {
            ConnectionString = $"InstrumentationKey={ApplicationInsightsKeys.RxDesktop_ASP}"
        });

        // Run on the thread pool so that constructing the client does not block on the
        // network-domain lookup.
        isRanorexInternalUserTask = Task.Run(() => Ranorex.Core.Utils.NetworkDomainUtil.IsInDomain("ranorex"));

        // Activates the telemetry log if telemetry logging is enabled
        if(Configuration.Current.Telemetry.LoggingEnabled)
        {
            ActivateTelemetryLog();
        }

        // Set context data
        client.Context.User.Id            = UserId.Id;
        // A new GUID for each client instance, so every TelemetryClient reports its own session.
        client.Context.Session.Id         = Guid.NewGuid().ToString();
        client.Context.Device.OperatingSystem = System.Environment.OSVersion.ToString();
        client.Context.Component.Version  = TrackedRanorexVersion.ToolName + " " + TrackedRanorexVersion.Version;
        client.Context.Device.ScreenResolution = Ranorex.Core.Utils.DisplaySettings.ReadableScreenResolution.Value;


        // Logged after all context fields are set, so the log shows the values that are sent.
        LogContext(client.Context);

        CoreEvents = new CoreEventTelemetry(TrackEventAsync);
        licenseInfoOverride = licenseType == LicenseType.NonLicensed ? new() : null;
    }


    public static ITelemetryClient Create(LicenseType licenseType = LicenseType.Default)
    {
        if(!FeatureFlags.Telemetry)
            return new NoTelemetry();

        // Prefers a lifecycle service registered with the locator and falls back to
        // BaseServices.Lifecycle when none is registered.
        return new TelemetryClient(licenseType, Services.Locator.TryGetInstance<ILifecycleService>() ?? BaseServices.Lifecycle);
    }

    /// <summary>
    /// The creator runs later on a thread pool thread, not on the caller's thread. An exception it
    /// throws is logged as an error and never reaches the caller.
    /// </summary>
    public void Track(Func<IEvent> eventCreator) => StartTrackEvent(eventCreator);

    public void Track(Func<IMetric> metricCreator) => StartTrackMetric(metricCreator);

    public void Track(Exception exc) => StartTrackException(exc);

    private static string ContextToString(TelemetryContext context)
    {
        var retVal = new StringBuilder();

        retVal.AppendLine("Telemetry Session Context");
        retVal.AppendLine($"  User ID: {context.User.Id}");
        retVal.AppendLine($"  Session ID: {context.Session.Id}");
        retVal.AppendLine($"  OS: {context.Device.OperatingSystem}");
        retVal.AppendLine($"  Component Version: {context.Component.Version}");
        retVal.AppendLine($"  Screen Resolution: {context.Device.ScreenResolution}");

        return retVal.ToString();
    }

    private static string EventToString(string              n,
                                        Dictionary<string, string>? p,
                                        Dictionary<string, double>? m)
    {
        var retVal = new StringBuilder();

        retVal.AppendLine($"Telemetry Event({n})");
        AppendDictionary("P", p, retVal);
        AppendDictionary("M", m, retVal);

        return retVal.ToString();
    }

    private static string MetricToString(string n,
                                         double v,
                                         Dictionary<string, string>? p)
    {
        var retVal = new StringBuilder();

        retVal.AppendLine($"Telemetry: Metric({n}) = {v}");
        AppendDictionary("P", p, retVal);

        return retVal.ToString();
    }

    private static string ExceptionToString(Exception ex,
                                            Dictionary<string, string>? p)
    {
        var retVal = new StringBuilder();
        retVal.AppendLine($"Telemetry: Exception: {ex}");
        AppendDictionary("P", p, retVal);

        return retVal.ToString();
    }

    private static void AppendDictionary<TKey, TValue>(string key, Dictionary<TKey, TValue>? p, StringBuilder sb)
        where TKey: notnull
    {
        if(p == null) return;
        // Writes one line per key. For example, key "P" with the entry Mode=Run gives "  [P] Mode
        // = Run".
        p.Keys.Aggregate(sb, (b, i) => b.AppendLine($"  [{key}] {i} = {p[i]}"));
    }

    private void ActivateTelemetryLog()
    {
        // Makes repeated calls harmless: the file target is activated at most once per client.
        if(telemetryLog != null) return;

        if(LoggerFactory.ActivateNewRanorexFileTarget(TelemetryLogComponent))
        {
            telemetryLog = LoggerFactory.Get(TelemetryLogComponent);
        }
    }

    /// <summary>
    /// Adds the properties to the given dictionary in place and returns that same dictionary. Keys
    /// with these names that are already present are overwritten.
    /// </summary>
    private async Task<Dictionary<string, string>> AppendRanorexDefaultPropertiesAsync(Dictionary<string, string> p)
    {
        var isInternalUser = await isRanorexInternalUserTask;
        p["IsRanorexInternalUser"] = isInternalUser.ToString();

        var info = licenseInfoOverride ?? LicensingInfoUtil.GetInfo();

        p["LicenseProduct"] = info.Product.ToString();
        p["LicenseType"]    = info.Type.ToString();
        p["LicenseState"]   = info.State.ToString();

        return p;
    }

    private async Task<Dictionary<string, string>> CreateDefaultPropertiesAsync() => await AppendRanorexDefaultPropertiesAsync(new());

    /// <summary>
    /// EndSession runs before TryFlush so that anything it tracks is sent in the same flush.
    /// LogManager.Flush is in finally so that pending log lines are written even when ending the
    /// session fails.
    /// </summary>
    private void EndSessionAndFlush()
    {
        try
        {
            logger.Debug("Telemetry: EndSession..");
            CoreEvents.EndSession();
            logger.Debug("Telemetry: TryFlush..");
            TryFlush();
            logger.Debug("Telemetry: EndSessionAndFlush done.");
        }
        catch(Exception ex)
        {
            logger.Debug(ex, "Telemetry: EndSessionAndFlush failed.");
        }
        finally
        {
            LogManager.Flush();
        }
    }

    /// <summary>
    /// Flush errors are swallowed because this runs during shutdown and after each exception
    /// report, where a throw must not escape.
    /// </summary>
    private void TryFlush()
    {
        try
        {
            client!.Flush();
        }
        catch
        {
            // ignore
        }
    }

    private void LogContext(TelemetryContext context)
    {
        // Returns before building the string when neither sink would write it. When the telemetry
        // log accepts Info, the text goes only there; otherwise it goes to this class's Trace
        // output.
        if(!logger.IsTraceEnabled && telemetryLog?.IsInfoEnabled != true) return;
        var cs = ContextToString(context);
        if(telemetryLog?.IsInfoEnabled != true)
        {
            logger.Trace(cs);
        }
        telemetryLog?.Info(cs);
    }

    private void LogEvent(string n, Dictionary<string, string>? p, Dictionary<string, double>? m)
    {
        if(!logger.IsTraceEnabled && telemetryLog?.IsInfoEnabled != true) return;
        var es = EventToString(n, p, m);
        if(telemetryLog?.IsInfoEnabled != true)
        {
            logger.Trace(es);
        }
        telemetryLog?.Info(es);
    }

    private void LogMetric(string n, double v, Dictionary<string, string>? p = null)
    {
        if(!logger.IsTraceEnabled && telemetryLog?.IsInfoEnabled != true) return;
        var ms = MetricToString(n, v, p);
        if(telemetryLog?.IsInfoEnabled != true)
        {
            logger.Trace(ms);
        }
        telemetryLog?.Info(ms);
    }

    private void LogException(Exception ex, Dictionary<string, string>? p = null)
    {
        // Unlike the other Log methods, exceptions are written only to the telemetry log and never
        // fall back to Trace.
        if(telemetryLog?.IsInfoEnabled != true) return;
        telemetryLog?.Info(ExceptionToString(ex, p));
    }

    /// <summary>
    /// Fire-and-forget: the returned task is not observed, and TrackEventAsync catches its own
    /// failures.
    /// </summary>
    private void StartTrackEvent(Func<IEvent> eventCreator) => Task.Run(async () => await TrackEventAsync(eventCreator));

    private void StartTrackException(Exception ex) => Task.Run(async () => await TrackExceptionAsync(ex));

    private void StartTrackMetric(Func<IMetric> metricCreator) => Task.Run(async () => await TrackMetricAsync(metricCreator));

    private async Task TrackEventAsync(Func<IEvent> eventCreator)
    {
        try
        {
            // Read on every call, so changing the Enabled setting at runtime affects the next
            // tracked item without recreating the client.
            if(!Configuration.Current.Telemetry.Enabled) return;

            var evt = eventCreator();

            // The default properties are merged into the event's own Properties dictionary, and
            // that same dictionary is both sent and logged.
            await AppendRanorexDefaultPropertiesAsync(evt.Properties);
            client!.TrackEvent(evt.Name, evt.Properties, evt.Metrics);

            LogEvent(evt.Name, evt.Properties, evt.Metrics);
        }
        catch(Exception ex)
        {
            logger.Error(ex, "Telemetry event creation failed");
        }
    }

    private async Task TrackExceptionAsync(Exception ex)
    {
        try
        {
            if(!Configuration.Current.Telemetry.Enabled) return;

            var p = await CreateDefaultPropertiesAsync();
            client!.TrackException(ex, p);
            // Flushed at once, so an exception report is sent right away instead of waiting for
            // the next batch.
            TryFlush();

            LogException(ex, p);
        }
        catch(Exception arg)
        {
            logger.Error(arg, "Telemetry exception creation failed");
        }
    }

    private async Task TrackMetricAsync(Func<IMetric> metricCreator)
    {
        try
        {
            if(!Configuration.Current.Telemetry.Enabled) return;
            // The creator runs only after the enabled check, so no metric is built while telemetry
            // is off.
            var m = metricCreator();
            var p = await CreateDefaultPropertiesAsync();
            client!.TrackMetric(m.Name, m.Value, p);

            LogMetric(m.Name, m.Value, p);
        }
        catch(Exception arg)
        {
            logger.Error(arg, "Telemetry metric creation failed");
        }
    }
}
