/*
 * Builds responses in the format the current client expects, checking
 * UserAgentService.IsW3CStandard on every call.
 */
using Newtonsoft.Json.Linq;
using Ranorex.SharedWeb.ObroNix;
using Ranorex.SharedWeb.ObroNix.Web.WebApi;
using RanorexDriver.Server;

namespace RanorexDriver.Model
{
    public class WebDriverResponse
    {
        public static IWebDriverResponse GetResponse(JsonWireProtocolEnum errorCode, string sessionId, object value)
        {
            if(ServiceContainer.Get<UserAgentService>().IsW3CStandard)
            {
                // In W3C mode the error code and session id are dropped, and only the value is
                // sent.
                return new W3CProtocolResponse(value);
            }
            else
            {
                return new JSONWireProtocolResponse(errorCode, sessionId, value);
            }
        }

        /// <summary>
        /// Replaces null parts with "unknown error" or empty strings. For example, NoSuchElement
        /// with message "x" and no stack trace yields {error:"no such element", message:"x",
        /// stacktrace:""} with HTTP 404.
        /// </summary>
        public static IWebDriverResponse Error(string sessionId, WebDriverError error, string message, string stacktrace)
        {
            var service = ServiceContainer.Get<UserAgentService>();
            var data = new
            {
                error = error.Text ?? "unknown error",
                message = message ?? string.Empty,
                stacktrace = stacktrace ?? string.Empty
            };

            // Applies to the current request in both formats, so an ApiContext must be current
            // when this runs.
            ApiContext.Current.ResponseStatusOverride = error.HttpStatus;

            if (service.IsW3CStandard)
            {
                return new W3CProtocolResponse(JObject.FromObject(data));
            }
            else
            {
                return new JSONWireProtocolResponse(error.Status, sessionId, JObject.FromObject(data));
            }
        }
    }
}
