/*
 * Trims whitespace from both ends of the window of length characters beginning at start, returning
 * the trimmed part of that window.
 */
using System;

namespace Ranorex.Core.Contracts
{
    internal static class StringExtensions
    {
        public static string Trim(this string s, int start, int length)
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));

            if (start < 0)
                throw new ArgumentOutOfRangeException(nameof(start));

            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length));

            // end is the inclusive last index; e.g. s = "  ab  ", start 0, length 6 gives end 5,
            // the loops move start to 2 and end to 3, and the result is "ab".
            int end = start + length - 1;
            if (end >= s.Length)
                throw new ArgumentOutOfRangeException(nameof(length));

            while(start < end)
            {
                if(char.IsWhiteSpace(s[start]))
                {
                    start++;
                    continue;
                }
                break;
            }

            // For an all-whitespace window this loop leaves end below start, so the result is an
            // empty string.
            while (end >= start)
            {
                if (char.IsWhiteSpace(s[end]))
                {
                    end--;
                    continue;
                }
                break;
            }

            return s.Substring(start, end - start + 1);
        }
    }
}
