/*
 * Checks a Jira server address, user name and password by building the API through JiraApiFactory
 * and requesting the signed-in user. A successful call gives a Success result with OK, and a web
 * error gives an Error result.
 */
using System;
using System.Net;
using System.Security;
using System.Threading.Tasks;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations.Jira;

namespace Ranorex.Integrations.Jira.Api
{
    /// <summary>
    /// Tests a server address and sign-in by asking the server for the signed-in user.
    /// </summary>
    internal sealed class JiraTestConnectionApi : IJiraTestConnectionApi
    {
        public async Task<JiraTestConnectionResult> TestConnection(Uri uri, string userName, SecureString password)
        {
            // The credentials target is the address as given. The factory adds a trailing '/', so
            // the relative REST paths keep any path on the server address.
            var api = new JiraApiFactory().CreateApi(uri, new Credentials { Username = userName, Password = password, Target = uri.ToString() });
            try
            {
                await ((JiraApi)api).GetMyselfAsync().ConfigureAwait(false);
                return new JiraTestConnectionResult { Result = JiraTestConnectionResult.ResultType.Success, StatusCode = HttpStatusCode.OK };
            }
            catch (WebException ex)
            {
                // Only WebException is caught; any other exception reaches the caller. When the
                // exception carries no HTTP response, the status code is 0.
                return new JiraTestConnectionResult
                {
                    Result = JiraTestConnectionResult.ResultType.Error,
                    Message = ex.Message,
                    StatusCode = (ex.Response as HttpWebResponse)?.StatusCode ?? 0
                };
            }
        }
    }
}
