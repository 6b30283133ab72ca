/*
 * Extension methods on ErrorViewModel that turn each failure kind into a caption, a detail text
 * and a severity, all passed to SetError. The single-suite error, unknown errors, HTTP errors and
 * validation errors also pass shouldCloseParent: true. Single-suite info and both REST client
 * errors do not. Private helpers build the HTTP detail text and pick the single-suite message for
 * the project's suite mode. Those helpers throw ArgumentException for other modes.
 */
using System;
using System.Linq;
using Ranorex.Integrations.TestRail.Controls.Resources;
using Ranorex.Integrations.TestRail.Controls.ViewModels;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Enums;
using System.Net.Http;
using Ranorex.Integrations.TestRail.Core.Resources;

namespace Ranorex.Integrations.TestRail.Controls.Helper
{
    internal static class SynchronizationWizardErrorHelper
    {
        /// <summary>
        /// The caption is the severity's enum name, such as "Warning". The text comes from
        /// GetSingleSuiteInfoText, so suite modes other than the two single-suite ones throw
        /// instead of showing anything.
        /// </summary>
        public static void ShowSingleSuiteInfo(this ErrorViewModel errorViewModel, Severity severity, ResultMode mode, TestRailProjectSuiteMode projectSuiteMode)
        {
            errorViewModel.SetError(severity.ToString(),
                GetSingleSuiteInfoText(projectSuiteMode),
                severity);
        }

        /// <summary>
        /// The caption is formatted with the result mode. The error text is picked by suite mode,
        /// with the same ArgumentException for other modes.
        /// </summary>
        public static void ShowSingleSuiteError(this ErrorViewModel errorViewModel, ResultMode mode, TestRailProjectSuiteMode projectSuiteMode)
        {
            errorViewModel.SetError(
                string.Format(TestRailErrorResources.ErrorViewModelBaseCaption1A, mode),
                GetSingleSuiteErrorText(projectSuiteMode),
                Severity.Error,
                shouldCloseParent: true);
        }

        /// <summary>
        /// The exception message goes into the caption, and the raw response becomes the detail
        /// text.
        /// </summary>
        public static void ShowRestClientError(this ErrorViewModel errorViewModel, ClientException clientEx)
        {
            errorViewModel.SetError(
                string.Format(TestRailErrorResources.CommunicationErrorCaption1A, clientEx.Message),
                clientEx.Response,
                Severity.Error);
        }

        /// <summary>
        /// For a typed error result, the detail joins the exception message and the result's Error1
        /// with ": ".
        /// </summary>
        public static void ShowRestClientError(this ErrorViewModel errorViewModel, ClientException<Error> clientEx)
        {
            errorViewModel.SetError(
                TestRailErrorResources.CommunicationErrorCaption,
                clientEx.Message + ": " + clientEx.Result.Error1,
                Severity.Error);
        }

        /// <summary>
        /// Only the exception message is shown; the stack trace and inner exceptions are not.
        /// </summary>
        public static void ShowUnknownError(this ErrorViewModel errorViewModel, Exception ex)
        {
            errorViewModel.SetError(
                TestRailErrorResources.UnknownErrorCaption,
                ex.Message,
                Severity.Error,
                shouldCloseParent: true);
        }

        public static void ShowHttpError(this ErrorViewModel errorViewModel, HttpRequestException httpException)
        {
            errorViewModel.SetError(
                httpException.Message,
                httpException.ToReadableErrorMessage(),
                Severity.Error,
                shouldCloseParent: true);
        }

        public static void ShowValidationError(this ErrorViewModel errorViewModel, ValidationResult validation)
        {
            errorViewModel.SetError(
                validation.Message,
                validation.Detail,
                Severity.Error,
                shouldCloseParent: true);
        }

        /// <summary>
        /// Builds the detail text from up to two levels of inner exceptions and ignores deeper
        /// ones.
        /// </summary>
        private static string ToReadableErrorMessage(this HttpRequestException exc)
        {
            var result = TestRailErrorResources.HttpErrorCaption;
            // Without an inner exception, the generic HTTP caption resource is returned.
            if (exc.InnerException != null)
            {
                result = exc.InnerException.Message;
                if (exc.InnerException.InnerException != null)
                {
                    // Example: inner "Unable to connect" and innermost "Connection refused" give
                    // "Unable to connect:" followed by a new line and "Connection refused". An
                    // inner message ending in "." gets no added colon.
                    if (!char.IsPunctuation(result.Last()))
                    {
                        result += ":";
                    }
                    result += Environment.NewLine + exc.InnerException.InnerException.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Only SingleSuite and SingleSuiteBaseline have info texts, each with its own
        /// baseline-specific warning.
        /// </summary>
        private static string GetSingleSuiteInfoText(TestRailProjectSuiteMode projectSuiteMode)
        {
            switch (projectSuiteMode)
            {
                case TestRailProjectSuiteMode.SingleSuite:
                    return TestRailErrorResources.SingleSuiteWarning;
                case TestRailProjectSuiteMode.SingleSuiteBaseline:
                    return TestRailErrorResources.SingleSuiteWithBaselineWarning;
                default:
                    throw new ArgumentException(string.Format(ExceptionLocalization.ProjectTypeNotMatching1A, projectSuiteMode));
            }
        }

        /// <summary>
        /// Mirrors GetSingleSuiteInfoText but returns the error resources for the same two modes.
        /// </summary>
        private static string GetSingleSuiteErrorText(TestRailProjectSuiteMode projectSuiteMode)
        {
            switch (projectSuiteMode)
            {
                case TestRailProjectSuiteMode.SingleSuite:
                    return TestRailErrorResources.SingleSuiteError;
                case TestRailProjectSuiteMode.SingleSuiteBaseline:
                    return TestRailErrorResources.SingleSuiteWithBaselineError;
                default:
                    throw new ArgumentException(string.Format(ExceptionLocalization.ProjectTypeNotMatching1A, projectSuiteMode));
            }
        }
    }
}
