/*
 * Looks up a user's id from a user name, asynchronously.
 */
using System.Threading.Tasks;

namespace Ranorex.Integrations.Jira.Services
{
    internal interface IJiraUserIdResolver
    {
        Task<string> GetUserIdAsync(string username);
    }
}
