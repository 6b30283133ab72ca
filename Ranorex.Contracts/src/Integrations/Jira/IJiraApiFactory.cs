/*
 * Builds an IJiraApi bound to one server base URI and one set of credentials.
 */
using Ranorex.Contracts.Credential;
using System;

namespace Ranorex.Contracts.Integrations.Jira
{
	interface IJiraApiFactory
	{
		IJiraApi CreateApi(Uri baseUri, Credentials cred);
	}
}
