/*
 * Declares storing credentials, looking them up by target and deleting them. A lookup returns
 * Opt<Credentials>.
 */
using Ranorex.Common.Types;

namespace Ranorex.Contracts.Credential
{
    internal interface ICredentialsService
    {
        bool StoreCredentials(Credentials credentials, bool overwrite = true);
        Opt<Credentials> GetStoredCredentials(string target);
        bool DeleteCredentials(string target);
    }
}
