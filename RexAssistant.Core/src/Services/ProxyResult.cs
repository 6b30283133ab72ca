/*
 * Models each outcome of a proxy call, a streamed chat or a trial activation as its own subclass
 * of an empty base. A result is identified by its runtime type rather than by a code field. Only a
 * few subclasses carry data: the chat response, the clear flag, a request detail, usage counters
 * with a reset time, and a trial token with its expiry. All properties are mutable and have public
 * setters.
 */
using System;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Has no members, so code that receives a ProxyResult has to test its concrete type to learn
    /// anything.
    /// </summary>
    public abstract class ProxyResult { }

    public class ChatSuccess : ProxyResult
    {
        public ChatResponse? Response { get; set; }
    }
    public class ClearSuccess : ProxyResult
    {
        public bool Cleared { get; set; }
    }

    public class InvalidLicenseHeader : ProxyResult { }
    public class InvalidLicenseType : ProxyResult { }
    public class InvalidRequest : ProxyResult
    {
        public string? Detail { get; set; }
    }
    public class LicenseInvalid : ProxyResult { }
    public class LicenseExpired : ProxyResult { }
    public class LicenseSuspended : ProxyResult { }
    public class LicenseOverdue : ProxyResult { }
    public class LicenseTierInsufficient : ProxyResult { }

    public class SelfHostedSubscriptionLicenseManager : ProxyResult { }

    /// <summary>
    /// Request counts are int, while the token counterpart below uses long for its counts.
    /// </summary>
    public class DailyRequestLimitReached : ProxyResult
    {
        public int RequestsUsedToday { get; set; }
        public int RequestsLimit { get; set; }
        public DateTimeOffset ResetsAt { get; set; }
    }
    public class DailyTokenLimitReached : ProxyResult
    {
        public long TokensUsedToday { get; set; }
        public long TokensLimit { get; set; }
        public DateTimeOffset ResetsAt { get; set; }
    }
    public class EllaraUnavailable : ProxyResult { }
    public class EllaraClientError : ProxyResult { }
    public class LicenseValidationUnavailable : ProxyResult { }
    public class RequestBlocked : ProxyResult { }
    public class EllaraTimeout : ProxyResult { }
    public class InternalError : ProxyResult { }

    public class NetworkOffline : ProxyResult { }
    public class ChatStreamCompleted : ProxyResult { }
    public class ChatStreamInterrupted : ProxyResult { }

    /// <summary>
    /// Token is nullable, so an activation result may carry no token; ExpiresAt is a value type and
    /// is always set, defaulting to DateTimeOffset's default value.
    /// </summary>
    public class TrialActivated : ProxyResult
    {
        public string? Token { get; set; }
        public DateTimeOffset ExpiresAt { get; set; }
    }
    public class TrialExpired : ProxyResult { }
    public class TrialActivationLimitReached : ProxyResult { }
}
