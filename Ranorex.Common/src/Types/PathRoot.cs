using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
	/// <summary>
	/// Represents the root element of a path: either a drive letter ("C:\") or a network element ("\\host.domain.com\").
	/// </summary>
	[JsonConverter(typeof(PathRootJsonConv))]
	public sealed class PathRoot : IConstrainedValue<PathRoot>, IEquatable<PathRoot>, IComparable<PathRoot>
	{
		internal const string ServerPrefix = @"\\";
		/// <summary>
		/// Only the length of this constant (3) is used; its characters are never compared.
		/// </summary>
		internal const string DriveLetterPrefix = @"_:\";

		private readonly CIString value;

		/// <summary>
		/// Initializes the path root object with a string that represents the root element.
		/// </summary>
		/// <param name="pathRoot">An string that represents the root element of a path.</param>
		public PathRoot(CIString pathRoot)
		{
			pathRoot.CheckNotNull("pathRoot");
			if (pathRoot.Value == "/" && PathChars.DirSepChar == '/') { value = pathRoot; return; }

			// Anything shorter than "C:\" can be neither root form.
			if (pathRoot.Value.Length < DriveLetterPrefix.Length)
			    throw new ArgumentException(String.Format(Localization.NoValidPathRoot1A, pathRoot));
			// Both root forms end in a backslash. IsNetworkRoot relies on this check having run
			// and skips the final character.
			if (pathRoot.Value.Last() != '\\')
			    throw new ArgumentException(String.Format(Localization.NoValidPathRoot1A, pathRoot));
			// Accepted examples: "C:\", "\\host.domain.com\", and an IP address between the "\\"
			// prefix and the trailing backslash.
			if (!IsDriveLetter(pathRoot.Value) && !IsNetworkRoot(pathRoot.Value))
			    throw new ArgumentException(String.Format(Localization.NoValidPathRoot1A, pathRoot));
			value = pathRoot;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		public string Value { get { return value.Value; } }

		/// <summary>
		/// Gets the character count of this private object in a string-like manner.
		/// </summary>
		public int Length => value.Length;

		/// <summary>
		/// Constructs a <see cref="PathRoot"/> from a string.
		/// </summary>
		/// <param name="pathRoot">The string to convert.</param>
		public static explicit operator PathRoot(string pathRoot)
		{
			return FromString(pathRoot);
		}

		/// <summary>
		/// Converts a <see cref="PathRoot"/> to a string.
		/// </summary>
		/// <param name="pathRoot">The path to convert.</param>
		public static explicit operator string(PathRoot pathRoot)
		{
			return pathRoot.Value;
		}

		/// <summary>
		/// Returns whether the path root is equal to the other path root.
		/// </summary>
		/// <param name="x">The root to compare.</param>
		/// <param name="y">The root to compare.</param>
		public static bool operator ==(PathRoot x, PathRoot y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x is null || y is null)
				return false;
			return x.value == y.value;
		}

		/// <summary>
		/// This operator returns whether two path roots are different.
		/// </summary>
		/// <param name="x">The path root to compare.</param>
		/// <param name="y">The path root to compare.</param>
		public static bool operator !=(PathRoot x, PathRoot y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Returns whether the root is less than the other root.
		/// </summary>
		/// <param name="x">The root to compare.</param>
		/// <param name="y">The root to compare.</param>
		public static bool operator <(PathRoot x, PathRoot y)
		{
			if (x == y || y is null)
				return false;
			return x is null || x.CompareTo(y) < 0;
		}

		/// <summary>
		/// Returns whether the root is greater than the other root.
		/// </summary>
		/// <param name="x">The root to compare.</param>
		/// <param name="y">The root to compare.</param>
		public static bool operator >(PathRoot x, PathRoot y)
		{
			if ( x == y || x is null )
				return false;
			return y is null || x.CompareTo(y) > 0;
		}

		/// <summary>
		/// Converts a string to a <see cref="PathRoot"/>.
		/// <para>
		/// The string needs not to end with a directory separation char, e.g. a
		/// backslash character on Windows. If it does not end with one, it will
		/// be appended automatically. So you may directly use this method to
		/// ensure that a path string denotes a path to a directory.
		/// </para>
		/// </summary>
		/// <param name="filePath">The file path to create.</param>
		public static PathRoot FromString(string filePath)
		{
			filePath.CheckNotNull("filePath");

			// A missing trailing backslash is added, so "C:" becomes "C:\". The constructor still
			// validates the result.
			return new PathRoot(filePath.FixPathString()
									   .EnsureEndsWith(PathChars.DirSepString)
									   .ToCaseInsensitiveString());
		}

		/// <summary>
		/// Extracts the path root from a string.
		/// </summary>
		/// <param name="src">The string to extract the path root from.</param>
		public static PathRoot ExtractFromString(string src)
		{
		    // Throws ArgumentException from the constructor when no valid root can be taken from
		    // the string.
		    return new PathRoot((CIString)TryExtractRootFrom(src));
		}

		/// <summary>
		/// Checks, if a given path is a rooted path.
		/// </summary>
		/// <param name="s"></param>
		public static bool IsRooted(string s)
		{
		    // Any string starting with "\\" counts as rooted, without checking the host. A drive
		    // root needs a letter, a colon and a backslash as its first three characters.
		    return s.StartsWith(ServerPrefix)
				   || IsDriveLetter(s.Crop(DriveLetterPrefix.Length));
		}

		/// <summary>
		/// Returns an integer that indicates whether this instance precedes,
		/// follows, or appears in the same position in the sort order as
		/// the specified private object.
		/// </summary>
		/// <param name="other">The private object to compare with
		/// this instance.</param>
		public int CompareTo(PathRoot other)
		{
			return other is null ? 1 : value.CompareTo(other.value);
		}

		/// <inheritdoc/>
		public bool Equals(PathRoot other)
		{
			return this == other;
		}

		///<inheritdoc/>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj) || (obj is PathRoot root && this == root);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		/// <summary>
		/// Gets a string representation of this object.
		/// </summary>
		public override string ToString()
		{
			return Value;
		}

		private static string TryExtractRootFrom(string s)
		{
			var maybeFixed = s.Trim().FixPathString();
			if (PathChars.DirSepChar == '/' && maybeFixed.StartsWith("/")) return "/";
			var maybeDriveLetter = maybeFixed.Crop(DriveLetterPrefix.Length);
			// "C:\temp\a.txt" gives "C:\". Anything that does not start with a drive root is
			// handled as a network path.
			return IsDriveLetter(maybeDriveLetter)
				? maybeDriveLetter
				: TryExtractNetworkRootFrom(maybeFixed);
		}

		private static string TryExtractNetworkRootFrom(string s)
		{
		    // The search starts after the "\\" prefix, so "\\host\share\x" gives "\\host\". With
		    // no further backslash the whole string is returned, for example "\\host", which the
		    // constructor rejects because it lacks a trailing backslash.
		    var slashIndex = s.IndexOf('\\', ServerPrefix.Length);
		    return slashIndex > 0
				? s.Substring(0, slashIndex + 1)
				: s;
		}

		private static bool IsNetworkRoot(string s)
		{
			if (s.Length <= ServerPrefix.Length || !s.StartsWith(ServerPrefix))
				return false;
			// see RFC 1034 1035 1123 2181:
			//
			if (IPAddress.TryParse(s.Substring(ServerPrefix.Length, s.Length - ServerPrefix.Length - 1), out var ip))
				return true;
			// A host name may contain only ASCII letters, digits, hyphens and dots. The trailing
			// backslash is left out of the loop.
			for (int i = ServerPrefix.Length; i < s.Length - 1; ++i)
				if (!(s[i].IsInRange('0', '9') || s[i].IsInRange('a', 'z') || s[i].IsInRange('A', 'Z') ||
				      s[i] == '-' || s[i] == '.'))
				    return false;
			// The character just before the trailing backslash must not be a hyphen, so "\\host-\"
			// is rejected.
			if (s[s.Length - 1 - 1] == '-')
				return false;
			return true;
		}

		private static bool IsDriveLetter(string s)
		{
			// The string must be exactly three characters: an ASCII letter, a colon and a
			// backslash. "C:" and "C:\x" both fail.
			return (s.Length == DriveLetterPrefix.Length)
				   && (s[0].IsInRange('A', 'Z') || s[0].IsInRange('a', 'z'))
				   && s[1] == ':' && s[2] == '\\';
		}

		/// <summary>
		/// JSON conversion allowing to read/write <see cref="PathRoot"/>s from/to JSON.
		/// </summary>
		private sealed class PathRootJsonConv : JsonTypeConverter<PathRoot, string>
		{
			protected override string ToJson(PathRoot obj)
			{
				return (string)obj.value;
			}

			protected override PathRoot ToObj(string json)
			{
				return FromString(json);
			}
		}
	}
}
