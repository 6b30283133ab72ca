using System;
using System.IO;
using System.Linq;
using Ranorex.Common.Extensions;

namespace Ranorex.Common.Validation
{
    /// <summary>
    /// Argument checks for strings. Each check returns the checked string, so checks chain.
    /// </summary>
    public static class StringValidationExtensions
    {
        private static readonly char[] InvalidPathChars = Path.GetInvalidPathChars();

        /// <summary>
        /// A readable string is neither null, empty nor whitespace only.
        /// </summary>
        /// <exception cref="ArgumentNullException">When the string is null.</exception>
        /// <exception cref="ArgumentException">When the string is empty or whitespace only.</exception>
        public static string CheckIsReadable(this string s, string paramName)
        {
            if (string.IsNullOrWhiteSpace(s.CheckNotNull(paramName)))
                throw new ArgumentException("String must not be empty nor whitespace only.", paramName);
            return s;
        }

        /// <exception cref="ArgumentException">When the string contains one of <paramref name="chars"/>.</exception>
        public static string CheckDoesntContain(this string s, string paramName, params char[] chars)
        {
            var index = s.IndexOfAny(chars);
            if (index >= 0)
                throw new ArgumentException($"'{s}' must not contain '{s[index]}'.", paramName);
            return s;
        }

        /// <exception cref="ArgumentException">When the string starts with none of <paramref name="starts"/>.</exception>
        public static string CheckStartsWithAnyOf(this string s, string paramName, params string[] starts)
        {
            if (!s.StartsWithAnyOf(starts))
                throw new ArgumentException($"'{s}' must start with one of: {string.Join(", ", starts)}", paramName);
            return s;
        }

        /// <exception cref="ArgumentException">When the string does not end with <paramref name="ending"/>.</exception>
        public static string CheckEndsWith(this string s, string ending, string paramName)
        {
            if (!s.EndsWith(ending))
                throw new ArgumentException($"'{s}' must end with '{ending}'.", paramName);
            return s;
        }

        /// <summary>
        /// A path string is readable and holds no invalid path character.
        /// </summary>
        /// <exception cref="ArgumentNullException">When the string is null.</exception>
        /// <exception cref="ArgumentException">When the string is blank or contains an invalid path character.</exception>
        public static string CheckPathString(this string s, string paramName)
        {
            if (s.CheckIsReadable(paramName).IndexOfAny(InvalidPathChars) >= 0)
                throw new ArgumentException(string.Format(Localization.PathContainsInvalidCharacters, s), paramName);
            return s;
        }

        /// <summary>
        /// A canonical path is left unchanged by <see cref="PathStringExtensions.MakeCanonical"/>.
        /// </summary>
        /// <exception cref="ArgumentException">When the path holds removable "." or ".." parts.</exception>
        public static string CheckIsCanonicalPath(this string s)
        {
            if (s != s.MakeCanonical())
                throw new ArgumentException(string.Format(Localization.PathNotNormalized, s));
            return s;
        }
    }
}
