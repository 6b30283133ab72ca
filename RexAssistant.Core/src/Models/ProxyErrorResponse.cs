/*
 * Error body of the form {"error": {code, message, detail}}, where detail can hold any JSON value.
 * ProxyError also holds a private fixed list of eighteen known codes for license, trial, daily
 * limit, service and internal failures. Code is a plain string, so a value outside that list still
 * deserializes.
 */
using Newtonsoft.Json;

namespace RexAssistant.Core.Models
{
    public class ProxyErrorResponse
    {
        [JsonProperty("error")]
        public ProxyError Error { get; set; }
    }

    public class ProxyError
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("detail")]
        public object Detail { get; set; }

        private static readonly string[] ValidErrorCodes = new[]
        {
            "INVALID_LICENSE_HEADER",
            "INVALID_LICENSE_TYPE",
            "INVALID_REQUEST",
            "LICENSE_INVALID",
            "LICENSE_EXPIRED",
            "LICENSE_SUSPENDED",
            "LICENSE_OVERDUE",
            "LICENSE_TIER_INSUFFICIENT",
            "OFFLINE_LICENSE_MANAGER",
            "TRIAL_EXPIRED",
            "DAILY_REQUEST_LIMIT_REACHED",
            "DAILY_TOKEN_LIMIT_REACHED",
            "TRIAL_ACTIVATION_LIMIT_REACHED",
            "ELLARA_UNAVAILABLE",
            "ELLARA_CLIENT_ERROR",
            "LICENSE_VALIDATION_UNAVAILABLE",
            "ELLARA_TIMEOUT",
            "INTERNAL_ERROR"
        };
    }
}
