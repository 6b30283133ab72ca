/*
 * Turns a ProxyResult into the three parts of an Error action: a localized user message, a fixed
 * code string and, for daily quota results, a reset time. DispatchErrorAsync in the view model
 * calls all three on the same result and sends them together, so a new result type usually needs a
 * case in each method. Every method is a chain of type checks that returns on the first match, so
 * a subtype would hit its base type's branch first. Message and code groupings differ, so one code
 * can carry several messages.
 */
using RexAssistant.Core.Resources;
using System;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Maps ProxyResult to user-facing messages and error codes.
    /// 
    /// Static mapping with no side effects. Converts domain model
    /// result types into user-friendly error messages.
    /// Raw server error content never reaches the user-visible output.
    /// </summary>
    public static class ErrorMapper
    {
        /// <summary>
        /// Maps ProxyResult to user-facing message.
        /// Null for success; compact non-leaking messages for error cases.
        /// </summary>
        public static string MapErrorToUserMessage(ProxyResult result)
        {
            // A null result gets the unexpected-error text, while success returns null, so callers
            // can tell a missing result from a success.
            if (result == null)
            {
                return ResourceMessages.Error_Unexpected;
            }

            // Success yields null; DispatchErrorAsync then falls back to the generic error text,
            // since it sends a message for every result it is given.
            if (result is ChatSuccess || result is ClearSuccess)
            {
                return null;
            }

            // License errors
            if (result is InvalidLicenseHeader)
            {
                return ResourceMessages.Error_AuthenticationHeaderMissing;
            }

            if (result is InvalidLicenseType)
            {
                return ResourceMessages.Error_LicenseTypeNotRecognized;
            }

            if (result is InvalidRequest)
            {
                return ResourceMessages.Error_InvalidRequest;
            }

            // In the streaming path a LicenseInvalid result first triggers one trial re-activation
            // and retry, so it reaches this mapping only when no retry happened or the retry also
            // failed this way.
            if (result is LicenseInvalid)
            {
                return ResourceMessages.Error_LicenseValidationFailed;
            }

            if (result is LicenseExpired)
            {
                return ResourceMessages.Error_LicenseExpired;
            }

            if (result is LicenseSuspended)
            {
                return ResourceMessages.Error_LicenseSuspended;
            }

            if (result is LicenseOverdue)
            {
                return ResourceMessages.Error_LicenseOverdue;
            }

            if (result is LicenseTierInsufficient)
            {
                return ResourceMessages.Error_LicenseTierInsufficient;
            }

            if (result is SelfHostedSubscriptionLicenseManager)
            {
                return ResourceMessages.Error_SelfHostedNotSupported;
            }

            // DispatchErrorAsync also marks the session license as unsupported for this type
            // before mapping, so a later initialization reports the expired trial.
            if (result is TrialExpired)
            {
                return ResourceMessages.Error_TrialExpired;
            }

            // Its message is trial-specific, but MapErrorToCode puts it in the same code group as
            // the daily quota results.
            if (result is TrialActivationLimitReached)
            {
                return ResourceMessages.Error_TrialActivationLimitReached;
            }

            // Quota and transient service failures
            if (result is DailyRequestLimitReached)
            {
                return ResourceMessages.Error_DailyRequestLimitReached;
            }

            if (result is DailyTokenLimitReached)
            {
                return ResourceMessages.Error_DailyTokenLimitReached;
            }

            // Two unrelated result types share one message here, and both fall through to
            // SERVICE_UNAVAILABLE in MapErrorToCode.
            if (result is EllaraUnavailable || result is LicenseValidationUnavailable)
            {
                return ResourceMessages.Error_ServiceUnavailable;
            }

            // Request rejections
            if (result is EllaraClientError)
            {
                return ResourceMessages.Error_ServiceRejectedRequest;
            }

            if (result is RequestBlocked)
            {
                return ResourceMessages.Error_RequestBlocked;
            }

            if (result is EllaraTimeout)
            {
                return ResourceMessages.Error_RequestTimeout;
            }

            if (result is InternalError)
            {
                return ResourceMessages.Error_InternalServerError;
            }

            // Fallback for any unexpected or local error type
            return ResourceMessages.Error_Generic;
        }

        /// <summary>
        /// Maps ProxyResult to a specific error code without user-facing text.
        ///
        /// Client-only transport rules consume fixed, actionable categories.
        /// </summary>
        public static string MapErrorToCode(ProxyResult result)
        {
            // Seven license result types collapse into one code. For example, LicenseExpired shows
            // the license-expired text with code LICENSE_TERMINAL.
            if (result is LicenseInvalid || result is LicenseExpired ||
                result is LicenseSuspended || result is LicenseOverdue || result is LicenseTierInsufficient ||
                result is InvalidLicenseHeader || result is InvalidLicenseType)
            {
                return "LICENSE_TERMINAL";
            }

            if (result is SelfHostedSubscriptionLicenseManager)
            {
                return "LICENSE_SELF_HOSTED";
            }

            if (result is TrialExpired)
            {
                return "TRIAL_EXPIRED";
            }

            // NetworkOffline has its own code but no message branch, so users see the generic
            // fallback text for it.
            if (result is NetworkOffline)
            {
                return "NETWORK_OFFLINE";
            }

            // Groups three limit results under one code. Only the two daily limits also produce a
            // reset time in MapQuotaResetTime.
            if (result is DailyRequestLimitReached || result is DailyTokenLimitReached ||
                result is TrialActivationLimitReached)
            {
                return "TOKEN_LIMIT_EXCEEDED";
            }

            if (result is EllaraTimeout)
            {
                return "HANDLER_TIMEOUT";
            }

            if (result is InternalError)
            {
                return "INTERNAL_ERROR";
            }

            if (result is RequestBlocked)
            {
                return "REQUEST_BLOCKED";
            }

            // The default covers null, success types, InvalidRequest, client rejections and both
            // unavailable results.
            return "SERVICE_UNAVAILABLE";
        }

        /// <summary>
        /// Returns the quota reset time if the result is a quota exhaustion variant, otherwise null.
        /// </summary>
        public static DateTimeOffset? MapQuotaResetTime(ProxyResult result)
        {
            // The value is sent as retryAfter, formatted with the round-trip "o" pattern.
            // TrialActivationLimitReached shares the quota code but returns null here.
            if (result is DailyRequestLimitReached dailyRequest)
            {
                return dailyRequest.ResetsAt;
            }

            if (result is DailyTokenLimitReached dailyToken)
            {
                return dailyToken.ResetsAt;
            }

            return null;
        }
    }
}
