/*
 * Provides helpers to quote a command-line value and to convert between string and SecureString.
 * JobFactory uses them to put stored Jira credentials onto a job's arguments.
 */
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Domain.Environment;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Ranorex.Dex.Client.Panel.Logic
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Quotes only when s contains a space, tab, CR or LF. For example, "john doe" becomes
        /// "\"john doe\"" and "jdoe" stays unchanged.
        /// </summary>
        public static string QuoteIfNeeded(this string s)
        {
            if(s.Contains(" ") || s.Contains("\t") || s.Contains("\r") || s.Contains("\n"))
            {
                return "\"" + s + "\"";   
            }

            return s;
        }


    }
    internal static class SecureStringExtensions
    {
        /// <summary>
        /// A null value yields an empty string. Otherwise the secure content is copied into an
        /// unmanaged Unicode buffer to build a managed string, and the finally block zeroes and
        /// frees that buffer.
        /// </summary>
        public static string ToUnsecureString(this SecureString value)
        {
            IntPtr ptr = IntPtr.Zero;

            try
            {
                if (value == null)
                {
                    return string.Empty;
                }

                ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        /// <summary>
        /// Rejects null, then returns a read-only SecureString built by
        /// JobFactory.Credentials.ToSecureString.
        /// </summary>
        public static SecureString ToSecureString(this string value)
        {
            return JobFactory.Credentials.ToSecureString(value.CheckNotNull(nameof(value)));
        }
    }
}
