using System;
using System.Collections.Generic;
using JiraServerStandIn;
using Ranorex.Contracts.Credential;
using Ranorex.Integrations.Services;
using Xunit;

namespace Ranorex.Integrations.Jira.Tests
{
    /// <summary>
    /// The integrations' REST client against the tracker's stand-in.
    /// </summary>
    public class RestClientTests : IDisposable
    {
        private readonly JiraServer server = new JiraServer("tester", "s3cret");

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void AGetWithABodySendsTheBodysEntriesAsItsQuery()
        {
            var client = new RestClient(server.Url, new Credentials("tester", "s3cret"));

            var users = client.GetEnumerableAsync(new Uri("rest/api/2/user/search", UriKind.Relative),
                new Dictionary<string, object> { { "username", "tester" } }).Result;

            Assert.Single(users);
        }
    }
}
