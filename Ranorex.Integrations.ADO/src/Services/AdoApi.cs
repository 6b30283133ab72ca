using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Integrations.ADO.ViewModels;
using Ranorex.Integrations.Services;

namespace Ranorex.Integrations.ADO.Services
{
    /// <summary>
    /// Reads test plans, suites and cases through the Azure DevOps REST API (test plan API, version 7.1).
    /// The organization is a name on the cloud service or the collection URL of a server.
    /// The token is the Authorization header value that the callers build ("Bearer " and the personal access
    /// token); it is sent as Basic authentication with the token as password, as the service takes personal
    /// access tokens. Lists are returned as <see cref="List{TestItem}"/>, as the test case mapper reads them.
    /// </summary>
    internal class AdoApi : IAdoApi
    {
        private const string CloudUrl = "https://dev.azure.com/";
        private const string ApiVersion = "api-version=7.1";

        public async Task<bool> TestConnectionAsync(string organization, string project, string pat)
        {
            try
            {
                await GetAsync(organization, pat, $"_apis/projects/{Uri.EscapeDataString(project)}").ConfigureAwait(false);
                return true;
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                // the server answered: wrong token, organization or project
                return false;
            }
        }

        public async Task<object> GetAllTestPlans(string organization, string project, string pat)
        {
            var reply = await GetAsync(organization, pat, $"{Uri.EscapeDataString(project)}/_apis/testplan/plans").ConfigureAwait(false);
            return Values(reply).Select(p => new TestItem { Id = (string)p["id"], Name = (string)p["name"] }).ToList();
        }

        public async Task<object> GetAllTestSuites(string organization, string project, string pat, string planId)
        {
            var reply = await GetAsync(organization, pat, $"{Uri.EscapeDataString(project)}/_apis/testplan/Plans/{planId}/suites").ConfigureAwait(false);
            return Values(reply).Select(s => new TestItem { Id = (string)s["id"], Name = (string)s["name"], TestPlanId = planId }).ToList();
        }

        public async Task<object> GetAllTestCases(string organization, string project, string pat, string planId, string suiteId)
        {
            var reply = await GetAsync(organization, pat,
                $"{Uri.EscapeDataString(project)}/_apis/testplan/Plans/{planId}/Suites/{suiteId}/TestCase").ConfigureAwait(false);
            return Values(reply).Select(c => c["workItem"]).Select(w => new TestItem
            {
                Id = (string)w["id"],
                Name = (string)w["name"],
                Tags = Tags(w["workItemFields"] as JArray)
            }).ToList();
        }

        private static async Task<IDictionary<string, object>> GetAsync(string organization, string pat, string path)
        {
            var baseUri = new Uri(Uri.TryCreate(organization, UriKind.Absolute, out var collection)
                    && (collection.Scheme == Uri.UriSchemeHttp || collection.Scheme == Uri.UriSchemeHttps)
                ? organization.TrimEnd('/') + "/"
                : CloudUrl + Uri.EscapeDataString(organization) + "/");
            var url = new Uri(baseUri, path + (path.Contains("?") ? "&" : "?") + ApiVersion);
            var token = (pat ?? string.Empty).Replace("Bearer ", string.Empty);
            var client = new RestClient(baseUri, new Credentials());
            return await client.GetAsync(url, "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(":" + token)))
                .ConfigureAwait(false);
        }

        private static IEnumerable<JToken> Values(IDictionary<string, object> reply)
        {
            return reply != null && reply.TryGetValue("value", out var value) && value is JArray array
                ? array
                : Enumerable.Empty<JToken>();
        }

        private static List<string> Tags(JArray fields)
        {
            var tags = fields?.OfType<JObject>().Select(f => (string)f["System.Tags"]).FirstOrDefault(t => t != null);
            return tags == null
                ? []
                : tags.Split(';').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
        }
    }
}
