using System;

namespace Infralution.Licensing
{
    /// <summary>
    /// Thrown when the authentication server refuses a key because it was replaced by a renewed key.
    /// </summary>
    internal class KeyWasRenewedException : Exception
    {
        public KeyWasRenewedException(string message)
            : base(message)
        {
        }
    }
}
