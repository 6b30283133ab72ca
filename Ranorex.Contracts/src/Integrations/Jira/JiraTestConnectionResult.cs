/*
 * Reports the outcome of a Jira connection test: success or error, a message, an optional warning
 * and the HTTP status code.
 */
using System.Net;

namespace Ranorex.Contracts.Integrations.Jira
{
    internal class JiraTestConnectionResult
    {
        public enum ResultType
        {
            Success,
            Error
        }

        public ResultType Result { get; internal set; }
        public string Message { get; internal set; }
        public bool HasWarnings { get; internal set; }
        public string Warning { get; internal set; }
        public HttpStatusCode StatusCode { get; set; }
    }
}
