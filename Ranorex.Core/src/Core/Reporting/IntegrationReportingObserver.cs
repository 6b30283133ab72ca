/*
 * Forwards the results of finished test activities to an integration reporting service. Init
 * replaces any previous observer and subscribes the new one to the stack's AfterEndActivity event.
 * When the test-management feature flag is on, each finished activity may queue results. The end
 * of a test suite closes the service and reports any errors it returns inside an integrations
 * activity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Libs;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Reporting
{
    internal sealed class IntegrationReportingObserver : IDisposable
    {
        /// <summary>
        /// Only the most recent observer stays subscribed, because Init disposes the previous one
        /// before replacing it.
        /// </summary>
        private static IntegrationReportingObserver reportingObserver;

        private readonly IReportingService reportingService;
        private readonly IActivityStack activityStack;

        public static void Init(IActivityStack activityStack, IReportingService reportingService)
        {
            reportingObserver?.Dispose();
            reportingObserver = new IntegrationReportingObserver(activityStack, reportingService);
        }

        public void Dispose()
        {
            activityStack.AfterEndActivity -= ActivityStack_EndActivity;
        }

        private IntegrationReportingObserver(IActivityStack activityStack, IReportingService reportingService)
        {
            this.activityStack = activityStack.CheckNotNull(nameof(activityStack));
            this.reportingService = reportingService;
            this.activityStack.AfterEndActivity += ActivityStack_EndActivity;
        }

        /// <summary>
        /// The sender is the finished activity. Results are queued only while no test entry
        /// iteration container is current: iteration containers always qualify, and test-case
        /// containers qualify only when their ExecuteType is Execute. A finished suite ends the
        /// service whether or not results were queued.
        /// </summary>
        private void ActivityStack_EndActivity(object sender, EventArgs e)
        {
            if (FeatureFlags.TestManagementIntegration)
            {
                if (sender is IIntegratableActivity integratableActivity
                    && TestReport.CurrentTestEntryIterationContainerActivity == null)
                {
                    if (sender is ITestEntryIterationContainerActivity)
                    {
                        reportingService.QueueResults(integratableActivity.CreateResults());
                    }

                    if (sender is ITestContainerActivity testContainerActivity
                        && testContainerActivity.ContainerActivityType == TestContainerActivityType.TestCase
                        && testContainerActivity.ExecuteType == ActivityExecType.Execute)
                    {
                        reportingService.QueueResults(integratableActivity.CreateResults());
                    }
                }

                if (sender is ITestSuiteActivity testSuiteActivity)
                {
                    EndReportingService();
                }
            }
        }

        /// <summary>
        /// Calls End on the service. On failure it opens an IntegrationsActivity named after the
        /// integration and logs each returned exception with its extended stack trace as metadata.
        /// </summary>
        private void EndReportingService()
        {
            var endResult = reportingService.End();
            if (!endResult.Success)
            {
                using (ActivityContext.Begin(new IntegrationsActivity(reportingService.IntegrationName)))
                {
                    // Inside this branch Success is false, so this resolves to ReportLevel.Error.
                    var level = endResult.Success ? ReportLevel.Success : ReportLevel.Error;
                    foreach (Exception ex in endResult.ExResults)
                    {
                        var stacktraceString = ExceptionHelper.GetExtendedExceptionStackTrace(ex, null);
                        var stacktrace = new System.Collections.Generic.Dictionary<string, string> { { "stacktrace", stacktraceString } };
                        Report.Log(level, endResult.Category, ex.Message, new SimpleReportMetadata(stacktrace));
                    }
                }
            }
        }
    }
}
