/*
 * Checks a Jira server URI with a user name and a password held in a SecureString.
 */
using System;
using System.Security;
using System.Threading.Tasks;

namespace Ranorex.Contracts.Integrations.Jira
{
	interface IJiraTestConnectionApi
	{
		Task<JiraTestConnectionResult> TestConnection(Uri uri, string userName, SecureString password);
	}
}
