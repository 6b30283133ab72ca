using System.Diagnostics.CodeAnalysis;
using System.IO;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Ranorex.Common.Data;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// A relative file path.
    /// </summary>
    [PublicAPI]
    [JsonConverter(typeof(RelativeFilePathJsonConv))]
    public sealed class RelativeFilePath : IConstrainedValue<RelativeFilePath>, System.IEquatable<RelativeFilePath>, System.IComparable<RelativeFilePath>
    {
        /// <exception cref="System.ArgumentNullException"><paramref name="dir" /> or <paramref name="file" /> is <c>null</c>.</exception>
        public RelativeFilePath(RelativeDirPath dir, FileName file)
        {
            // Both parts are required. The full path is the directory (which ends in a separator)
            // followed by the file name, e.g. ".\a\" + "f.txt".
            Directory = dir.CheckNotNull(nameof(dir));
            File = file.CheckNotNull(nameof(file));
        }

        /// <summary>
        /// Gets the directory.
        /// </summary>
        /// <value>The directory.</value>
        public RelativeDirPath Directory { get; }

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <value>The file.</value>
        public FileName File { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value => StringRep;

        /// <summary>
        /// Drops only a leading ".\", the same way RelativeDirPath.WithoutLocalDir does.
        /// </summary>
        internal string WithoutCurrentDir => StringRep.Substring(Value.StartsWith(@".\") ? 2 : 0);

        private string StringRep => Directory.Value + File.Value;

        /// <exception cref="System.ArgumentException">If relative file path is empty or consists of whitespaces.</exception>
        /// <exception cref="System.ArgumentException">If relative file path is not valid, eg. cannot be divided to directory and file part.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="relativeFilePath"/> is <c>null</c>.</exception>
        public static explicit operator RelativeFilePath(string relativeFilePath)
        {
            return FromString(relativeFilePath);
        }

        /// <summary>
        /// Converts the specified relative file path to string.
        /// </summary>
        /// <param name="relativeFilePath">The relative file path.</param>
        /// <returns>A string that represents the relative file path.</returns>
        public static explicit operator string(RelativeFilePath relativeFilePath) => relativeFilePath.StringRep;

        /// <summary>
        /// Indicates whether the current <see cref="RelativeFilePath"/> object has same
        /// value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="RelativeFilePath"/> objects represent the same
        /// value.</returns>
        public static bool operator ==(RelativeFilePath x, RelativeFilePath y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            // Compares the parts separately, so it follows the equality rules of RelativeDirPath
            // and FileName.
            return x.Directory == y.Directory && x.File == y.File;
        }

        /// <summary>
        /// Indicates whether the current <see cref="RelativeFilePath"/> object
        /// does not have same value as the specified object.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns><c>true</c> if both <see cref="RelativeFilePath"/> objects are not equal.</returns>
        public static bool operator !=(RelativeFilePath x, RelativeFilePath y) => !(x == y);

        /// <summary>
        /// Determines whether the first <see cref="RelativeFilePath"/> is less than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="RelativeFilePath"/> is less than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator <(RelativeFilePath x, RelativeFilePath y) =>
            x != y && y != null && (x == null || x.CompareTo(y) < 0);

        /// <summary>
        /// Determines whether the first <see cref="RelativeFilePath" /> is greater than the second one.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// <c>true</c> if the first <see cref="RelativeFilePath" /> is greater than the second one; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator >(RelativeFilePath x, RelativeFilePath y) =>
            x != y && x != null && (y == null || x.CompareTo(y) > 0);

        /// <summary>
        /// Creates a new <see cref="RelativeFilePath"/> instance from string or throws
        /// if creation fails.
        /// </summary>
        /// <param name="relativeFilePath">A path to a file.
        /// The file and any of its subdirectories don't have to exist,
        /// so files can be created. The path is relative to the home directory.</param>
        /// <exception cref="System.ArgumentException">If argument is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">If relative location of file is empty, 
        /// consists of whitespaces, or contains invalid characters.</exception>
        public static RelativeFilePath FromString(string relativeFilePath)
        {
            // Null, empty and whitespace-only input all throw ArgumentException, never
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(relativeFilePath))
            {
                throw new System.ArgumentException(Localization.PathIsEmpty);
            }
            try
            {
                // Splits on the last separator. For example, "a\b\f.txt" gives "f.txt" and "a\b",
                // and the directory becomes ".\a\b\".
                var fileName = Path.GetFileName(relativeFilePath);
                var dirName = Path.GetDirectoryName(relativeFilePath);
                // A bare file name has an empty directory part, so it falls back to ".\". "f.txt"
                // therefore yields ".\f.txt".
                var dir = dirName.Length > 0 ? RelativeDirPath.FromString(dirName) : RelativeDirPath.CurrentDir;
                var file = FileName.FromString(fileName);
                return new RelativeFilePath(dir, file);
            }
            catch (System.Exception e)
            {
                // Any failure while splitting or validating is wrapped in ArgumentException, with
                // the original exception kept as the inner one.
                var msg = string.Format(Localization.RelFilePathInvalid2A1, relativeFilePath, ": * ? | < > |"
                    //invalid path for input
                );
                throw new System.ArgumentException(msg, e);
            }
        }

        /// <summary>
        /// Compares the specified object with the current object
        /// </summary>
        /// <param name="other">The specified object to compare with the current object.</param>
        /// <returns>An integer representing the relationship between the two objects.</returns>
        public int CompareTo(RelativeFilePath other)
        {
            // Culture-sensitive comparison on the joined string; a null other sorts first.
            return other == null
                ? 1
                : System.String.Compare(StringRep, other.StringRep, System.StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>
        ///   <c>true</c> if the current <see cref="RelativeFilePath" /> equals the other parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(RelativeFilePath other) => this == other;

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => obj is RelativeFilePath && this == (RelativeFilePath)obj;

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Combines the part hashes, matching the part-wise equality above.
            return HashHelper.HashCode(Directory, File);
        }

        /// <summary>
        /// Returns the path of this instance.
        /// </summary>
        /// <returns>
        /// The path.
        /// </returns>
        public override string ToString() => StringRep;

        private sealed class RelativeFilePathJsonConv : JsonTypeConverter<RelativeFilePath, string>
        {
            protected override string ToJson(RelativeFilePath obj) => obj.Value;

            /// <summary>
            /// Reading goes through FromString, so a round trip normalizes the path, e.g. "f.txt"
            /// is read back as ".\f.txt".
            /// </summary>
            protected override RelativeFilePath ToObj(string json) => FromString(json);
        }
    }
}
