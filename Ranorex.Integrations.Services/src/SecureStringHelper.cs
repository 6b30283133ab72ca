using System;
using System.Runtime.InteropServices;
using System.Security;

using Ranorex.Common.Validation;
using Ranorex.Contracts.Credential;

namespace Ranorex.Integrations.Services
{
    /// <summary>
    /// This class provides the extension methods to convert
    /// from <see cref="SecureString"/> to <see cref="string"/> and vice versa.
    /// </summary>
    internal static class SecureStringHelper
    {
        /// <summary>
        /// Converts the given <see cref="SecureString"/> to an <see cref="string"/>.
        /// </summary>
        /// <param name="value">The <see cref="SecureString"/> to convert.</param>
        /// <returns>The given <see cref="string"/>.</returns>
        public static string ToUnsecureString(this SecureString value)
        {
            // Starts at zero so the finally block frees nothing when the value is null.
            var ptr = IntPtr.Zero;

            try
            {
                // A null SecureString gives an empty string, not an exception.
                if (value == null)
                {
                    return string.Empty;
                }

                ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                // Clears the unmanaged copy of the secret before freeing it, even when the
                // conversion throws.
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        /// <summary>
        /// Converts the given <see cref="string"/> to an <see cref="SecureString"/>.
        /// </summary>
        /// <param name="value">The <see cref="string"/> to convert.</param>
        /// <returns>The given <see cref="SecureString"/>.</returns>
        public static SecureString ToSecureString(this string value)
        {
            // Null input throws through CheckNotNull; it is not mapped to an empty secure string.
            return Credentials.ToSecureString(value.CheckNotNull(nameof(value)));
        }
    }
}
