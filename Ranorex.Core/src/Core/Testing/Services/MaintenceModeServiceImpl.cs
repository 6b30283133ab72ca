/*
 * Handles failing test actions in maintenance mode. The enabled service runs an action under a
 * Polly retry-forever policy for element-not-found or validation exceptions. On each failure it
 * shows a dialog where the user chooses how to continue, then logs the outcome to the report and
 * to telemetry. A shared list of ignored exception types, filled only while
 * IgnoreHandlingForException runs, makes the handlers call the action directly. Exceptions shown
 * in a dialog are flagged HandledByUser so ShowHandledException skips them, and
 * NoMaintenanceModeService runs every action directly without dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Controls.MaintenanceMode;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Core.Telemetry.Util;
using Ranorex.Libs;
using Polly;
using Ranorex.Common.Validation;
using Ranorex.Core.Controls;

namespace Ranorex.Core.Testing.Services
{
    internal class MaintenceModeServiceImpl : IMaintenanceModeService
    {
        /// <summary>
        /// Exception types whose handling is bypassed. The list is shared by all handler calls on
        /// this instance and holds entries only while IgnoreHandlingForException is running.
        /// </summary>
        private readonly List<Type> IgnoredExceptions = new List<Type>();
        public bool IsEnabled { get => true; }

        public bool CanRetry { get => false; }

        /// <summary>
        /// The finally block clears the whole list, including types added by any enclosing call,
        /// whether or not the action throws.
        /// </summary>
        public T IgnoreHandlingForException<T>(Func<T> action, params Type[] ignoredExceptionType)
        {
            try
            {
                this.IgnoredExceptions.AddRange(ignoredExceptionType);
                return action.Invoke();
            }
            finally
            {
                this.IgnoredExceptions.Clear();
            }
        }

        public T HandleElementNotFound<T>(Func<T> action, RepoItemInfo entry)
        {
            entry.CheckNotNull(nameof(entry));

            // While ElementNotFoundException is ignored, the action runs unguarded and its
            // exceptions propagate to the caller.
            if (IgnoredExceptions.Contains(typeof(ElementNotFoundException)))
            {
                return action.Invoke();
            }

            // Captured before any retry because the dialog can change the entry's path, and the
            // success report shows both the initial and the new path.
            RxPath originalPath = entry.Path;
            string testSuiteId = ActivityStack.Current.GetTestSuiteId();
            var dialogResult = MaintenanceModeResult.Unknown;
            // RetryForever reruns the action after every ElementNotFoundException. Between
            // attempts the callback marks the context as retried, flags the exception and shows
            // the dialog. An exception thrown by that callback ends the loop, and
            // ExecuteAndCapture records it as the final exception.
            var result = RetrySyntax.RetryForever(
                    Policy.Handle<ElementNotFoundException>(),
                    (exception, context) =>
                    {
                        context["retried"] = true;
                        ((RanorexException)exception).HandledByUser = true;
                        dialogResult = HandleElementNotFoundInternal((RanorexException)exception, entry);
                    })
                .ExecuteAndCapture(action);
            // Rethrows the captured failure, for example the exception rethrown when the user
            // chose something other than abort or retry.
            if (result.FinalException is Exception ex)
                throw ex;
            else if (result.Context.ContainsKey("retried"))
            {
                // Reached only when the action succeeded after at least one retry. Telemetry
                // records the last dialog choice, and the report entry carries the entry metadata
                // plus the initial path and its variable flag.
                RxTelemetry.Client.Track(RxTelemetry.Events.MaintenanceMode.MMExceptionCaught(testSuiteId, nameof(ElementNotFoundException), dialogResult.ToString(), true, ""));
                var hasVarsInPath = originalPath.HasVars;
                IDictionary<string, string> paramsWithPath = entry.GetMetaInfos();
                paramsWithPath.Add("initialitempath", originalPath.ToString());
                paramsWithPath.Add("hasvars", hasVarsInPath.ToString());
                // A path with variables gets an extra warning so the user reviews the repaired
                // path.
                if (originalPath.HasVars)
                {
                    paramsWithPath.Add("warningMessage", "The original path contains one or more variables. Please review it.");
                }
                Ranorex.Report.LogHtml(ReportLevel.Success, "MaintenanceMode", TestReport.EscapeMessage($"Error resolved.\r\nNew path: '{entry.AbsolutePath.ToResolvedString()}'."), new SimpleReportMetadata(paramsWithPath));
            }
            return result.Result;
        }

        public MaintenanceModeResult ShowHandledException(RanorexException rxEx)
        {
            rxEx.CheckNotNull(nameof(rxEx));
            // An exception already shown by a retry handler is skipped, and Continue is returned
            // without a dialog.
            if (!rxEx.HandledByUser)
            {
                ReportLog(rxEx);

                var rxExMetadata = TestRunHelper.CreateMetaData(rxEx);
                // Merges two metadata sets. Entries from CreateMetaData come first, then the
                // exception's own report entries whose keys are not already present, so
                // CreateMetaData wins on duplicate keys. If CreateMetaData yields null, the whole
                // expression is null.
                var metaData = new SimpleReportMetadata(rxExMetadata?.GetMetaInfos()
                    ?.Concat(rxEx.GetReportMetadata()?.GetMetaInfos()?.Where(kvp => !rxExMetadata.GetMetaInfos().ContainsKey(kvp.Key)) ?? Enumerable.Empty<KeyValuePair<string, string>>()
                    )?.ToDictionary(x => x.Key, x => x.Value));

                rxEx.SetMetaInfos(metaData);
                string reportFile = TestReport.ReportEnvironment.ReportViewFilePath;
                var result = MaintenanceModeDialogFactory.Create()
                    .ShowExceptionMessage(rxEx, reportFile);
                RxTelemetry.Client.Track(RxTelemetry.Events.MaintenanceMode.MMExceptionCaught(ActivityStack.Current.GetTestSuiteId(), rxEx.GetType().ToString(), result.ToString(), false, ""));
                return result;
            }
            return MaintenanceModeResult.Continue;
        }

        public T HandleValidateAttribute<T>(Func<T> action,
            IAttributeValidation attributeValidation)
        {
            // Same bypass as in HandleElementNotFound, for ValidationException.
            if (IgnoredExceptions.Contains(typeof(ValidationException)))
            {
                return action.Invoke();
            }

            var dialogResult = MaintenanceModeResult.Unknown;
            var testSuiteId = ActivityStack.Current.GetTestSuiteId();
            // Same retry-forever pattern as HandleElementNotFound, but the dialog is shown inline
            // and works on the attribute validation rather than a repository path.
            var result = RetrySyntax.RetryForever(
                    Policy.Handle<ValidationException>(),
                    (exception, context) =>
                    {
                        context["retried"] = true;
                        ((RanorexException)exception).HandledByUser = true;
                        ReportLog(exception);

                        string reportFile = TestReport.ReportEnvironment.ReportViewFilePath;
                        dialogResult = MaintenanceModeDialogFactory.Create()
                            .ShowAttributeValidation(exception as ValidationException,
                                attributeValidation,
                                reportFile);

                        // Abort signals the abort listener and returns, so the policy runs the
                        // action again. Retry logs the value now held in Match and retries. Any
                        // other result, EditAndRetry included, rethrows and so ends the loop
                        // through ExecuteAndCapture.
                        switch (dialogResult)
                        {
                            case MaintenanceModeResult.Abort:
                                RxTelemetry.Client.Track(RxTelemetry.Events.MaintenanceMode.MMExceptionCaught(testSuiteId, nameof(ValidationException), dialogResult.ToString(), false, attributeValidation.Match.Type.ToString()));
                                ProcessAbortListener.AbortingProcess();
                                break;
                            case MaintenanceModeResult.Retry:
                                Ranorex.Report.LogHtml(ReportLevel.Info, "MaintenanceMode",
                                    TestReport.EscapeMessage(
                                        $"Retrying with new value: '{attributeValidation.Match.Value}'."),
                                    ((RanorexException)exception).MetaDataSource);
                                break;
                            default:
                                RxTelemetry.Client.Track(RxTelemetry.Events.MaintenanceMode.MMExceptionCaught(testSuiteId, nameof(ValidationException), dialogResult.ToString(), false, attributeValidation.Match.Type.ToString()));
                                throw exception;
                        }
                    })
                .ExecuteAndCapture(action);
            if (result.FinalException is Exception ex)
                throw ex;
            else if (result.Context.ContainsKey("retried"))
            {
                // Logged only when a retry eventually succeeded, with the current expected value
                // and the validation's metadata.
                Ranorex.Report.LogHtml(ReportLevel.Success, "MaintenanceMode",
                    TestReport.EscapeMessage(
                        $"Error resolved.\r\nNew value: '{attributeValidation.Match.Value}'."),
                    new SimpleReportMetadata(attributeValidation.GetMetaInfos()));
                RxTelemetry.Client.Track(RxTelemetry.Events.MaintenanceMode.MMExceptionCaught(testSuiteId, nameof(ValidationException), dialogResult.ToString(), true, attributeValidation.Match.Type.ToString()));
            }
            return result.Result;
        }

        /// <summary>
        /// Reports the error, shows the element-not-found dialog and returns the user's choice.
        /// Abort, Retry and EditAndRetry return, so the policy runs the action again; any other
        /// choice rethrows the exception.
        /// </summary>
        private static MaintenanceModeResult HandleElementNotFoundInternal(RanorexException rxEx, RepoItemInfo entry)
        {
            rxEx.CheckNotNull(nameof(rxEx));
            ReportLog(rxEx);

            string reportFile = TestReport.ReportEnvironment.ReportViewFilePath;
            var result = MaintenanceModeDialogFactory.Create()
                .ShowElementNotFound(rxEx, entry, reportFile);
            switch (result)
            {
                case MaintenanceModeResult.Abort:
                    RxTelemetry.Client.Track(RxTelemetry.Events.MaintenanceMode.MMExceptionCaught(ActivityStack.Current.GetTestSuiteId(), nameof(ElementNotFoundException), result.ToString(), false, ""));
                    ProcessAbortListener.AbortingProcess();
                    break;
                case MaintenanceModeResult.Retry:
                case MaintenanceModeResult.EditAndRetry:
                    Ranorex.Report.LogHtml(ReportLevel.Info, "MaintenanceMode",
                        TestReport.EscapeMessage(
                            $"Retrying with new path: '{entry.AbsolutePath.ToResolvedString()}'."),
                        new SimpleReportMetadata(entry.GetMetaInfos()));
                    break;
                default:
                    RxTelemetry.Client.Track(RxTelemetry.Events.MaintenanceMode.MMExceptionCaught(ActivityStack.Current.GetTestSuiteId(), nameof(ElementNotFoundException), result.ToString(), false, ""));
                    throw rxEx;

            }
            return result;

        }

        /// <summary>
        /// Logs the exception's full message at error level, with its parts joined by line breaks.
        /// </summary>
        private static void ReportLog(Exception ex)
        {
            Ranorex.Report.LogHtml(ReportLevel.Error, "MaintenanceMode",
                    TestReport.EscapeMessage($"Ranorex exception caught:\r\n{ExceptionHelper.GetExceptionFullMessage(ex, "\r\n")}"));
        }
    }

    /// <summary>
    /// Disabled counterpart: every action runs once with no retry or dialog, and
    /// ShowHandledException always returns Continue.
    /// </summary>
    internal class NoMaintenanceModeService : IMaintenanceModeService
    {
        public bool IsEnabled { get => false; }
        public bool CanRetry { get => true; }

        public T IgnoreHandlingForException<T>(Func<T> action, params Type[] ignoredExceptionType)
        {
            return action.Invoke();
        }

        public T HandleElementNotFound<T>(Func<T> action, RepoItemInfo entry)
        {
            return action.Invoke();
        }

        public T HandleValidateAttribute<T>(Func<T> action, IAttributeValidation attributeValidation)
        {
            return action.Invoke();
        }

        public MaintenanceModeResult ShowHandledException(RanorexException rxEx)
        {
            return MaintenanceModeResult.Continue;
        }
    }
}
