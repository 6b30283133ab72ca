/*
 * Turns a login-style string into a Jira user identifier by searching users through the Jira API
 * and accepting only an unambiguous active match.
 */
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using static Ranorex.Libs.Services;

namespace Ranorex.Integrations.Jira.Services
{
    internal class JiraUserIdResolver : IJiraUserIdResolver
    {
        private readonly IJiraApi jiraApi;

        public JiraUserIdResolver() : this(Locator.GetInstance<IJiraApi>())
        {
        }

        internal JiraUserIdResolver(IJiraApi jiraApi)
        {
            this.jiraApi = jiraApi;
        }

        public async Task<string> GetUserIdAsync(string username)
        {
            string userId = null;
            var users = await jiraApi.GetUsers(username);
            // An exact match wins when exactly one active user has a username, email or name equal
            // to the input. For example, three active results with one exact match resolve to that
            // one.
            if (users != null && users.Count(u => u.IsActive && (u.Username == username || u.Email == username || u.Name == username)) == 1)
            {
                var user = users.Single(u => u.IsActive && (u.Username == username || u.Email == username || u.Name == username));
                // Falls back to Name when Id is null or empty.
                userId = string.IsNullOrEmpty(user.Id) ? user.Name : user.Id;
            }
            else if (users != null && users.Count(u => u.IsActive) == 1)
            {
                // Otherwise, a search that returns exactly one active user is accepted without an
                // exact match. Any other case returns null.
                var user = users.Single(u => u.IsActive);
                userId = string.IsNullOrEmpty(user.Id) ? user.Name : user.Id;
            }
            return userId;
        }
    }
}
