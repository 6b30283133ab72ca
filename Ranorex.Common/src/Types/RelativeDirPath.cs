using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// A relative directory path.
    /// </summary>
    [PublicAPI]
    [DebuggerDisplay("{value}")]
    [JsonConverter(typeof(RelativeDirPathJsonConv))]
    public sealed class RelativeDirPath : IConstrainedValue<RelativeDirPath>, System.IEquatable<RelativeDirPath>, System.IComparable<RelativeDirPath>
    {
        /// <summary>
        /// The path spec for the CURRENT directory.
        /// </summary>
        public static readonly RelativeDirPath CurrentDir;

        /// <summary>
        /// The path spec for the PARENT directory.
        /// </summary>
        public static readonly RelativeDirPath ParentDir;

        /// <summary>
        /// Current and Parent are built from PathChars.DirSepString. The static constructor must
        /// set them before CurrentDir and ParentDir, because those constructors validate against
        /// RelDirStarts.
        /// </summary>
        internal static readonly string Current;
        internal static readonly string Parent;
        internal static readonly string[] RelDirStarts;
        /// <summary>
        /// Stored as CIString, so equality and hashing follow CIString's comparison, while
        /// ordering below uses the plain string.
        /// </summary>
        private readonly CIString value;

        /// <summary>
        /// Order matters here: RelDirStarts has to exist before the two instances are constructed,
        /// otherwise the start check would see a null list.
        /// </summary>
        static RelativeDirPath()
        {
            Current = $".{PathChars.DirSepString}";
            Parent = $"..{PathChars.DirSepString}";
            RelDirStarts = new[] { Current, Parent };
            CurrentDir = new RelativeDirPath(new CIString(Current));
            ParentDir = new RelativeDirPath(new CIString(Parent));
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value => StringRep;

        /// <exception cref="System.ArgumentException">If relative path is empty or consists of whitespaces.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="relativeDirectoryPath"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">If the <paramref name="relativeDirectoryPath"/> is not a canonical directory path.</exception>
        public RelativeDirPath(CIString relativeDirectoryPath)
        {
            // Accepts only canonical paths that start with the current or parent marker and end
            // with a separator, e.g. ".\a\b\". "a\b" or ".\a" throw here; FromString normalizes
            // them first.
            relativeDirectoryPath.Value
                .CheckPathString(nameof(relativeDirectoryPath))
                .CheckStartsWithAnyOf(nameof(relativeDirectoryPath), RelDirStarts)
                .CheckEndsWith(PathChars.DirSepString, nameof(relativeDirectoryPath))
                .CheckIsCanonicalPath();
            value = relativeDirectoryPath;
        }

        /// <summary>
        /// Repeats the constructor's checks unchanged.
        /// </summary>
        private static void CheckRelativePath(CIString relativeDirectoryPath)
        {
            relativeDirectoryPath.Value
                .CheckPathString(nameof(relativeDirectoryPath))
                .CheckStartsWithAnyOf(nameof(relativeDirectoryPath), RelDirStarts)
                .CheckEndsWith(PathChars.DirSepString, nameof(relativeDirectoryPath))
                .CheckIsCanonicalPath();
        }

        /// <exception cref="System.ArgumentException">If relative path is empty or consists of whitespaces.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="relativeDirPath"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">If the <paramref name="relativeDirPath"/> is not a canonical directory path.</exception>
        public static explicit operator RelativeDirPath(string relativeDirPath)
        {
            // Goes through FromString, so input is normalized before validation, unlike the
            // CIString constructor.
            return FromString(relativeDirPath);
        }

        /// <summary>
        /// Converts the specified relative directory path to string.
        /// </summary>
        /// <param name="relativeDirPath">The relative directory path.</param>
        /// <returns>A string that represents the relative directory path.</returns>
        public static explicit operator string(RelativeDirPath relativeDirPath) => relativeDirPath.StringRep;

        /// <summary>
        /// Indicates whether the current <see cref="RelativeDirPath"/> object has same
        /// value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="RelativeDirPath"/> objects represent the same
        /// value.</returns>
        public static bool operator ==(RelativeDirPath x, RelativeDirPath y)
        {
            // Compares the CIString values, so equality uses CIString's rules rather than plain
            // string equality.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            return x.value == y.value;
        }

        /// <summary>
        /// Indicates whether the current <see cref="RelativeDirPath"/> object
        /// does not have same value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="RelativeDirPath"/> objects are not equal.</returns>
        public static bool operator !=(RelativeDirPath x, RelativeDirPath y) => !(x == y);

        /// <summary>
        /// Determines whether the first <see cref="RelativeDirPath"/> is less than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="RelativeDirPath"/> is less than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator <(RelativeDirPath x, RelativeDirPath y) =>
            x != y && y != null && (x == null || x.CompareTo(y) < 0);

        /// <summary>
        /// Determines whether the first <see cref="RelativeDirPath" /> is greater than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="RelativeDirPath" /> is greater than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator >(RelativeDirPath x, RelativeDirPath y) =>
            x != y && x != null && (y == null || x.CompareTo(y) > 0);

        /// <summary>
        /// Extends the <see cref="RelativeDirPath"/> with the given <see cref="DirName"/>.
        /// </summary>
        /// <param name="p">The <see cref="RelativeDirPath"/>.</param>
        /// <param name="d">The <see cref="DirName"/>.</param>
        /// <returns>Relative directory path combined with directory name.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="p"/> or <paramref name="d"/> is <c>null</c>.</exception>
        public static RelativeDirPath operator /(RelativeDirPath p, DirName d) => FromString(Path.Combine((string)p.value, d.Value));

        /// <summary>
        /// Joins the two paths
        /// </summary>
        /// <param name="p">The first relative directory path.</param>
        /// <param name="y">The second.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="p"/> or <paramref name="y"/> is <c>null</c>.</exception>
        public static RelativeDirPath operator /(RelativeDirPath p, RelativeDirPath y)
        {
            // Strips a leading ".\" from both sides before combining. For example, ".\a\" / ".\b\"
            // combines "a\" and "b\" into "a\b\", which FromString turns back into ".\a\b\".
            return FromString(Path.Combine(p.WithoutLocalDir, y.WithoutLocalDir));
        }

        /// <summary>
        /// Extends the <see cref="RelativeDirPath" /> with the given <see cref="DirName" />.
        /// </summary>
        /// <param name="p">The <see cref="RelativeDirPath" />.</param>
        /// <param name="f">The <see cref="FileName" />.</param>
        /// <returns>Relative directory path combined with file name.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="p" /> or <paramref name="f" /> is <c>null</c>.</exception>
        public static RelativeFilePath operator /(RelativeDirPath p, FileName f) => new RelativeFilePath(p, f);

        /// <summary>
        /// Creates a new <see cref="RelativeDirPath"/> instance from string or throws.
        /// </summary>
        /// <param name="dirPath">A path to a directory. The directory doesn't have to exist,
        /// so files can be moved into that directory.
        /// The path is relative to home directory.</param>
        /// <exception cref="System.ArgumentException">If argument is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">If relative location of file is <c>null</c>
        /// whitespace, or contains invalid characters.</exception>
        public static RelativeDirPath FromString(string dirPath)
        {
            // Null throws ArgumentException with the empty-path message rather than
            // ArgumentNullException.
            if (dirPath == null)
            {
                throw new System.ArgumentException(Localization.PathIsEmpty);
            }
            try
            {
                // Normalization must come before validation: fix the string, make it canonical,
                // add a leading ".\" or "..\", then add a trailing separator. For example, "a\b"
                // becomes ".\a\b\".
                var relDirPath = dirPath.FixPathString().MakeCanonical();
                relDirPath = EnsureHasLocalDirSpec(relDirPath).EnsureEndsWith(PathChars.DirSepChar);
                return new RelativeDirPath(
                    new CIString(relDirPath));
            }
            catch (System.Exception e)
            {
                // Any failure in normalization or validation is rethrown as ArgumentException with
                // the original as inner exception, and the message lists the characters rejected
                // in input.
                var msg = string.Format(Localization.RelDirPathInvalid2A,
                    dirPath, ": * ? | < > |"
                    /* invalid path for input*/);
                throw new System.ArgumentException(msg, e);
            }
        }

        /// <summary>
        /// Compares the specified object with the current object
        /// </summary>
        /// <param name="other">The specified object to compare with the current object.</param>
        /// <returns>An integer representing the relationship between the two objects.</returns>
        public int CompareTo(RelativeDirPath other)
        {
            // Culture-sensitive ordering on the raw string.
            return other == null ? 1 : string.Compare(Value, other.Value,
                System.StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>
        ///   <c>true</c> if the current <see cref="RelativeDirPath" /> equals the other parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(RelativeDirPath other) => this == other;

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => obj is RelativeDirPath && this == (RelativeDirPath)obj;

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the CIString that equality compares, so paths differing only in case hash alike.
            return value.GetHashCode();
        }

        /// <summary>
        /// Returns the path of this instance.
        /// </summary>
        /// <returns>
        /// The path.
        /// </returns>
        public override string ToString() => Value;

        /// <summary>
        /// Drops only a leading ".\"; "..\" prefixes are kept, e.g. ".\a\" gives "a\" and "..\a\"
        /// stays "..\a\".
        /// </summary>
        internal string WithoutLocalDir => StringRep.Substring(Value.StartsWith(Current) ? 2 : 0);

        private static string ShortenPath(string p)
        {
            // p must not be null.
            Require.That(p != null, "Cannot shorten a <null> path.");
            // Removes leading ".\" pairs while the character at index 2 is a dot. For example,
            // ".\.\a" becomes ".\a", and ".\..\a" becomes "..\a".
            for (; p.StartsWith(Current) && (p.Length > Current.Length && p[2] == '.'); p = p.Substring(2))
            {
            }
            return p;
        }

        /// <summary>
        /// Adds a leading ".\" or "..\" unless one is already there. ".." becomes "..\", "."
        /// becomes ".\", "x" becomes ".\x", and ".x" becomes ".\.x".
        /// </summary>
        private static string EnsureHasLocalDirSpec(string s)
        {
            if (s.StartsWith(Current) || s.StartsWith(Parent))
                return s;
            if (s == @"..")
                return Parent + s.Substring("..".Length);
            if (s == ".")
                return Current + s.Substring(".".Length);
            return Current + s;
        }

        private string StringRep => value.Value;

        private sealed class RelativeDirPathJsonConv : JsonTypeConverter<RelativeDirPath, string>
        {
            /// <summary>
            /// Writes the raw string. Reading goes back through FromString, so text that was not
            /// normalized is fixed up or rejected.
            /// </summary>
            protected override string ToJson(RelativeDirPath obj) => (string)obj.value;

            protected override RelativeDirPath ToObj(string json) => FromString(json);
        }
    }
}
