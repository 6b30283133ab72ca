/*
 * Holds a username, a password kept as a SecureString and an optional target. The two-argument
 * constructor passes a null target. ToSecureString copies each character into a new SecureString
 * and locks it.
 */
using System.Security;

using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Credential
{
    internal class Credentials
    {
        public string Username { get; set; }

        public SecureString Password { get; set; }

        public string Target { get; set; }

        public Credentials()
        {
        }

        public Credentials(string user, string pass)
            : this(user, pass, target: null)
        {
        }

        public Credentials(string user,string pass,string target)
        {
            Username = user.CheckNotNull(nameof(user));
            Password = ToSecureString(pass.CheckNotNull(nameof(pass)));
            Target = target;
        }

        internal static SecureString ToSecureString(string value)
        {
            var _secureValue = new SecureString();
            foreach (var c in value)
                _secureValue.AppendChar(c);
            // Makes the password read-only, so no further characters can be appended to it.
            _secureValue.MakeReadOnly();
            return _secureValue;
        }
    }
}
