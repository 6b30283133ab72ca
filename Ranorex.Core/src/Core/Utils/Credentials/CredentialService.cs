/*
 * Reads, stores and deletes username and password entries by target name through the Credential
 * wrapper, disposing it at the end of each call. A lookup returns None when no entry exists for
 * the target, and deleting a missing entry counts as success. Storing requires a username and a
 * non-empty password and saves with enterprise persistence.
 */
using System;
using Ranorex.Common.CredentialManagement;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Credential;
using Ranorex.Core.Utils.Credentials.Resources;

namespace Ranorex.Core.Utils.Credentials
{
    internal sealed class CredentialService : ICredentialsService
    {
        public Opt<Contracts.Credential.Credentials> GetStoredCredentials(string target)
        {
            using (var credential = new Ranorex.Common.CredentialManagement.Credential())
            {
                credential.Target = target;
                // Existence is checked before Load, so a missing target yields None rather than an
                // empty credential.
                if (!credential.Exists())
                    return Opt<Contracts.Credential.Credentials>.None;

                credential.Load();
                return new Opt<Contracts.Credential.Credentials>(new Contracts.Credential.Credentials
                {
                    Password = credential.SecurePassword,
                    Username = credential.Username,
                    Target = credential.Target,
                });
            }
        }


        public bool StoreCredentials(Contracts.Credential.Credentials credentials, bool overwrite = true)
        {
            // Checked in order: null object, then empty username, then null or empty password;
            // each throws before the store is touched.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials), ExceptionLocalization.CredentialsNull);

            if (credentials.Username.IsNullOrEmpty())
                throw new ArgumentException(ExceptionLocalization.UserNameIsNullOrEmpty, nameof(credentials));

            if (credentials.Password == null || credentials.Password.Length < 1)
                throw new ArgumentException(ExceptionLocalization.PasswordIsNullOrEmpty, nameof(credentials));

            using (var cred = new Ranorex.Common.CredentialManagement.Credential())
            {
                cred.SecurePassword = credentials.Password;
                cred.Username = credentials.Username;
                cred.Target = credentials.Target;
                cred.PersistanceType = PersistanceType.Enterprise;
                // With overwrite false an existing entry for the same target throws; with
                // overwrite true existence is not checked at all.
                if (!overwrite && cred.Exists())
                    throw new InvalidOperationException(ExceptionLocalization.CredentialsManagerHasSameTarget);

                return cred.Save();
            }
        }


        public bool DeleteCredentials(string target)
        {
            using (var cred = new Ranorex.Common.CredentialManagement.Credential())
            {
                cred.Target = target;
                // A missing target returns true, so deleting twice gives the same result.
                if (!cred.Exists())
                    return true;

                return cred.Delete();
            }
        }
    }
}
