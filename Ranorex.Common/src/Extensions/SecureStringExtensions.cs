using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="SecureString"/>.
    /// </summary>
    public static class SecureStringExtensions
    {
        /// <summary>
        /// The plain text of the secure string; null gives an empty string.
        /// </summary>
        public static string ToUnsecureString(this SecureString value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }
}
