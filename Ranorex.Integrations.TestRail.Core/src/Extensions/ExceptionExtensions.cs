using Newtonsoft.Json;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Ranorex.Integrations.TestRail.Core.Extensions
{
    /// <summary>
    /// Extensions for exceptions.
    /// </summary>
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Wraps the given exception with a better <see cref="Core.RestApi.ClientException"/> for more details.
        /// </summary>
        /// <remarks>
        /// If the passed exception isn't of type <see cref="Core.RestApi.ClientException"/>, then its
        /// unmodified passed to caller.
        /// </remarks>
        /// <param name="messagePrefix"> Prefixed to the formatted Exception message, if passed. Caller should check if newline at the end is needed. </param>
        public static Exception ToClientOrDefault(this Exception exception, string messagePrefix = null)
        {
            // An aggregate holding exactly one exception, as a Task wait throws, is unwrapped; an
            // aggregate holding several is passed through unchanged.
            var unwrappedException = exception is AggregateException aex && aex.InnerExceptions.Count == 1
                   ? aex.InnerExceptions.Single()
                   : exception;

            var theClientException = unwrappedException as RestApi.ClientException;

            if (theClientException == null)
                // early exit: not our responsibility to give beter messages; rethrow potentially aggregate-unwrapped exception.
                return unwrappedException;

            // response is a json with 'error' key containing a message:
            string formattedExceptionMessage = FormatResponseMessage(theClientException);

            // The original exception becomes the inner exception, and the status, body and headers
            // are carried over so callers lose no detail.
            return new RestApi.ClientException(
                (messagePrefix ?? string.Empty) + theClientException.Message +
                "\r\nHTTP Response:\r\n" + formattedExceptionMessage,
                theClientException.StatusCode,
                theClientException.Response,
                theClientException.Headers,
                theClientException);
        }

        /// <summary>
        /// Waits with improved exception handling.
        /// </summary>
        /// <remarks>
        /// Since this should only ever be called on tasks that return a <see cref="RestApi.TestRun"/>,
        /// we have to incorporate the type parameter here once and call all the other methods from here.
        /// </remarks>
        public static void WaitWithClientOrDefaultException(this Task<RestApi.TestRun> newRunTask)
        {
            try
            {
                // Wait wraps any failure in an AggregateException, which the handler below
                // unwraps.
                newRunTask.Wait();
            }
            catch (Exception ex)
            {
                throw ex.ToClientOrDefault();
            }
        }

        /// <summary>
        /// Parses error responses and extracts the error message.
        /// </summary>
        private static string FormatResponseMessage(this RestApi.ClientException clientException)
        {
            string responseBody = clientException.Response;

            // This matches only a flat one-key JSON object whose string value has no quotes or
            // semicolons, for example {"error":"Field x is required"} gives "Field x is required".
            var regex = new Regex("\\{\"(?<key>\\w+)\":\"(?<value>[^\";]+)\"}");
            Match match = regex.Match(responseBody);
            // When nothing matches, the group value is an empty string, so the message gets an
            // empty response part.
            return match.Groups["value"].Value;
        }

        /// <summary>
        /// Logs the exception as a warning with the given message.
        /// </summary>
        public static void LogWarning(this Exception exception, NLog.Logger logger, string message)
        {
            logger.Warn(exception, message);
        }
    }
}
