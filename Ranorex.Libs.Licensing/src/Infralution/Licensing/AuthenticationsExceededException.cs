using System;

namespace Infralution.Licensing
{
    /// <summary>
    /// Thrown when the authentication server refuses a key because it was authenticated too often.
    /// </summary>
    internal class AuthenticationsExceededException : Exception
    {
        public AuthenticationsExceededException(string message)
            : base(message)
        {
        }
    }
}
