using System;
using Ranorex.Common.Extensions;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Integrations.Services;

namespace Ranorex.Integrations.Jira.Api
{
    internal sealed class JiraApiFactory : IJiraApiFactory
    {
        public IJiraApi CreateApi(Uri baseUri, Credentials cred)
        {
            // the REST paths are relative, so the server address keeps its own path (a context path)
            return new JiraApi(new RestClient(new Uri(baseUri.ToString().EnsureEndsWith('/')), cred));
        }
    }
}
