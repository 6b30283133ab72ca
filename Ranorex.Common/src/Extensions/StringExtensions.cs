using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Extensions
{
	/// <summary>
	/// String extension methods.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// A set of chars not allowed in path expressions.
		/// </summary>
		static readonly char[] InvalidPathChars = Path.GetInvalidPathChars();

		/// <summary>
		/// Returns true if the given string instance <paramref name="stringToCheckForContains"/> contains at least one char contained in <paramref name="checkSet"/>.
		/// </summary>
		/// <param name="stringToCheckForContains">The current string instance to check.</param>
		/// <param name="checkSet">An array of chars to check if the string ontains one of them.</param>
		/// <returns>Returns true if one of the given <paramref name="checkSet"/> is contained in the given <paramref name="stringToCheckForContains"/>.</returns>
		public static bool ContainsAny(this string stringToCheckForContains, params char[] checkSet)
		{
			return stringToCheckForContains?.IndexOfAny(checkSet) >= 0;
		}

		/// <summary>
		/// Returns true, if the current string contains the given <paramref name="substring"/> ignoring case.
		/// </summary>
		/// <param name="self">The current string to check.</param>
		/// <param name="substring">A sub string to check if it is contained ignoring case in the current string instance.</param>
		/// <returns>Returns true if the substring is contained ignoring casing.</returns>
		public static bool ContainsIgnoreCase(this String self, String substring)
		{
			return self.IndexOf(substring, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Returns a new string containing at most <paramref name="length"/> chars of the current string instance.
		/// </summary>
		/// <param name="crop">The current string instance to crop.</param>
		/// <param name="length">The amount of chars the returned string should contain at maximum.</param>
		/// <returns>Returns a new string with at most <paramref name="length"/> chars.</returns>
		public static string Crop(this string crop, int length)
		{
			crop.CheckNotNull("crop");
			length.CheckGreaterEqual(0, "length");
			return crop.Substring(0, System.Math.Min(crop.Length, length));
		}

		/// <summary>
		/// Appends the given string <paramref name="ending"/> to the given string instance <paramref name="s"/> 
		/// if it does not already end with the given <paramref name="ending"/> string.
		/// </summary>
		/// <param name="s">The current string instance to append <paramref name="ending"/> to.</param>
		/// <param name="ending">The string which should be appended to <paramref name="s"/>.</param>
		/// <returns>Returns a new string instance containing the appended ending, or returns the current string instance.</returns>
		public static string EnsureEndsWith(this string s, string ending)
		{
			return s.EndsWith(ending) ? s : s + ending;
		}

		/// <summary>
		/// Prepends to the given string instance <paramref name="s"/> the given string <paramref name="start"/> 
		/// if it does not already contain the given <paramref name="start"/> string.
		/// </summary>
		/// <param name="s">The current string instance to append <paramref name="start"/> to.</param>
		/// <param name="start">The string which should be prepended to <paramref name="s"/>.</param>
		/// <returns>Returns a new string instance containing the prepended start, or returns the current string instance.</returns>
		public static string EnsureStartsWith(this string s, string start)
		{
			return s.StartsWith(start) ? s : start + s;
		}

		/// <summary>
		/// Appends the given string <paramref name="ending"/> to the given string instance <paramref name="s"/> 
		/// if it does not already end with the given <paramref name="ending"/> string.
		/// </summary>
		/// <param name="s">The current string instance to append <paramref name="ending"/> to.</param>
		/// <param name="ending">The string which should be appended to <paramref name="s"/>.</param>
		/// <returns>Returns a new string instance containing the appended ending, or returns the current string instance.</returns>
		public static string EnsureEndsWith(this string s, char ending)
		{
			return s.EnsureEndsWith(new string(ending, 1));
		}

		/// <summary>
		/// Shorthand for checking a string if it is <c>null</c>, <see cref="string.Empty"/> or whitespace only.
		/// Exists in .Net 4.0 as well but not as extension method.
		/// </summary>
		/// <param name="value">The current string instance to check.</param>
		/// <returns>True, if the string is <c>null</c>, <see cref="string.Empty"/> or whitespace only, else false.</returns>
		public static bool IsNullOrWhiteSpace(this string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return true;
			}

			for (int i = 0; i < value.Length; i++)
			{
				if (!Char.IsWhiteSpace(value[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Replaces the current string <paramref name="s"/> instance with the given <paramref name="replacement"/> string.
		/// The difference to the original string.Replace method is, that the comparison is done ignoring any casing.
		/// </summary>
		/// <param name="s">The current instance to replace.</param>
		/// <param name="search">The string to be replaced with <paramref name="replacement"/> case insensitive.</param>
		/// <param name="replacement">The replacement string for searches.</param>
		/// <returns>Returns a new string instance with all search strings replaced with <paramref name="replacement"/>.</returns>
		public static string ReplaceCaseInsensitive(this string s, string search, string replacement)
		{
			return Regex.Replace(s, Regex.Escape(search), replacement.Replace("$", "$$"),
								 RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Replaces all control characters in a given string with their hex codes 0xAA.
		/// Control character 0x09 is replaced with 0x09.
		/// Normal characters remain unchanged.
		/// This method is used to make control characters visible in log messages.
		/// </summary>
		/// <param name="inputString">The string to process.</param>
		/// <returns>input string where control characters are replaced with hex codes</returns>
		/// <exception cref="ArgumentNullException"><paramref name="inputString"/> is <c>null</c>.</exception>
		public static string ReplaceControlCharactersWithHexCode(this string inputString)
		{
			inputString.CheckNotNull("inputString");

			return inputString.Select((c) => char.IsControl(c) ? "0x" + ((int)c).ToString("X2") : c.ToString()).Aggregate(new StringBuilder(), (sb, t) => sb.Append(t)).ToString();
		}

		/// <summary>
		/// Returns a new string being the common prefix of the current string <paramref name="s"/> and the given string <paramref name="other"/>.
		/// </summary>
		/// <param name="s">The current string instance.</param>
		/// <param name="other">An other string to check common prefix with.</param>
		/// <returns>Returns a new string instance being the common prefix of the current string instance and the given <paramref name="other"/> string instance.</returns>
		public static string JointPrefixWith(this string s, string other)
		{
			int size = System.Math.Min(s.Length, other.Length);
			var builder = new StringBuilder(size);
			for (var i = 0; i < size; ++i)
			{
				if (s[i] != other[i])
				{
					break;
				}
				builder.Append(s[i]);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Returns true if the current string <paramref name="value"/> starts with  any of the given search <paramref name="starts"/> strings values.
		/// </summary>
		/// <param name="value">The current string instance for value determination.</param>
		/// <param name="starts">An array of search strings for any match at the start of the string.</param>
		/// <returns>Returns true if the current string <paramref name="value"/> starts with any of the given search <paramref name="starts"/> strings.</returns>
		public static bool StartsWithAnyOf(this string value, params string[] starts)
		{
			return starts.Any(s => value.StartsWith(s));
		}

		/// <summary>
		/// The string as option; null and empty strings give none.
		/// </summary>
		public static Types.Opt<string> NotEmptyAsOpt(this string value)
		{
			return string.IsNullOrEmpty(value) ? Types.Opt<string>.None : new Types.Opt<string>(value);
		}
	}
}
