using System;

namespace Ranorex.SharedWeb.ObroNix
{
    /// <summary>
    /// Extension helpers for splitting on the first occurrence of a character and for
    /// case-insensitive comparison.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// "StringExtension.UpTo('|')" invocations look like the following:
        /// FooBar|BarFoo.UpTo('|') will yield "FooBar"
        /// Source.UpTo('|') will yield "Source"
        /// </summary>
        /// <param name="input">The initial string to work on.</param>
        /// <param name="splitter">The split character that must be previously found.</param>
        /// <returns>A new string up to a specified character.</returns>
        public static string UpTo(this string input, char splitter)
        {
            // Only the first occurrence counts, so "a|b|c".UpTo('|') gives "a".
            var index = input.IndexOf(splitter);
            if (index != -1)
            {
                return input.Substring(0, index);
            }
            // Without the splitter the whole input comes back unchanged, unlike AfterFirst, which
            // returns an empty string.
            return input;
        }

        /// <summary>
        /// "StringExtension.AfterFirst('|')" invocations look like the following:
        /// FooBar|BarFoo.AfterFirst('|') will yield "BarFoo"
        /// Source.AfterFirst('|') will yield ""
        /// </summary>
        /// <param name="input">The initial string to work on.</param>
        /// <param name="splitter">The split character that must be previously found.</param>
        /// <returns>A new string after a specified character.</returns>
        public static string AfterFirst(this string input, char splitter)
        {
            var index = input.IndexOf(splitter);
            if (index != -1)
            {
                // The length is everything past the splitter; for "ab|cd" the index is 2, giving
                // Substring(3, 2) = "cd". A trailing splitter yields an empty string.
                return input.Substring(index + 1, input.Length - 1 - index);
            }
            return string.Empty;
        }

        /// <summary>
        /// Ordinal case-insensitive equality check.
        /// </summary>
        public static bool Equali(this string s, string other)
        {
            // Two nulls compare equal, and a null never equals a non-null string.
            return string.Compare(s, other, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
