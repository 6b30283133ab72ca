/*
 * Represents an absolute file path as an AbsoluteDirPath plus a FileName, with its text formed by
 * appending the file name directly to the directory's string. FromString normalizes the input with
 * FixPathString, splits it at the last directory separator, and parses each half with its own
 * type. The halves are then joined through WithPath and ISetFile.AndFile. Equality and hashing
 * compare the two parts through their own operators, while ordering compares the joined text. The
 * nested converter stores the path in JSON as one string and reads it back through FromString.
 */
namespace Ranorex.Common.Types
{
    using System;
    using System.Diagnostics;
    using Data;
    using Extensions;
    using Newtonsoft.Json;
    using Validation;
    using Path = System.IO.Path;

    [DebuggerDisplay("{Value}"), JsonConverter(typeof(AbsoluteFilePathJsonConv))]
    public sealed class AbsoluteFilePath : ISetFile, IConstrainedValue<AbsoluteFilePath>, IEquatable<AbsoluteFilePath>, IComparable<AbsoluteFilePath>
    {
        /// <summary>
        /// FromString splits only on this character, so a path that still has none of it after
        /// FixPathString has no split point and is rejected.
        /// </summary>
        private static readonly char DirectorySeparator = Path.DirectorySeparatorChar;
        private static readonly char AltDirectorySeparator = Path.AltDirectorySeparatorChar;

        /// <summary>
        /// The path string.
        /// </summary>
        public string Value
        {
            get { return StringRep; }
        }

        private string StringRep
        {
            // No separator is added here, so the directory text must supply it; e.g. directory
            // "/foo/bar/" and file "baz" give "/foo/bar/baz".
            get { return Directory.ToString() + File;}
        }

        /// <summary>
        /// Stores both parts as given, with no checks; GetHashCode calls methods on both parts and
        /// the string form calls Directory.ToString.
        /// </summary>
        public AbsoluteFilePath(AbsoluteDirPath directory, FileName file)
        {
            Directory = directory;
            File = file;
        }

        /// <summary>
        /// The directory path the file is contained in.
        /// </summary>
        public AbsoluteDirPath Directory { get; }

        /// <summary>
        /// The file name.
        /// </summary>
        public FileName File { get; }

        /// <summary>
        /// Same semantics as <see cref="FromString"/>.
        /// </summary>
        /// <param name="filePatrh"></param>
        /// <returns></returns>
        public static explicit operator AbsoluteFilePath(string filePatrh)
        {
            return FromString(filePatrh);
        }

        /// <summary>
        /// Gives a string representation.
        /// </summary>
        public static explicit operator string(AbsoluteFilePath filePath)
        {
            return filePath.Value;
        }

        public static bool operator ==(AbsoluteFilePath x, AbsoluteFilePath y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;

            // Compares part by part with the directory and file-name types' own == operators, not
            // by the joined string.
            return x.Directory == y.Directory && x.File == y.File;
        }

        public static bool operator !=(AbsoluteFilePath x, AbsoluteFilePath y)
        {
            return !(x == y);
        }

        public static bool operator <(AbsoluteFilePath x, AbsoluteFilePath y)
        {
            // A null sorts before any instance, and equal values are never less; e.g. x null and y
            // non-null gives true.
            if (x == y || y == null) return false;
            if (x == null) return true;
            return x.CompareTo(y) < 0;
        }

        public static bool operator >(AbsoluteFilePath x, AbsoluteFilePath y)
        {
            if (x == y || x == null) return false;
            if (y == null) return true;
            return x.CompareTo(y) > 0;
        }

        /// <summary>
        /// Constructs instance from string and checks the file path. The directory part ends with the directory separator.
        /// </summary>
        /// <param name="filePath">The absolute path string; everything after the last directory separator is the file name.</param>
        /// <exception cref="ArgumentException">If the string is <code>null</code>, empty or invalid.</exception>
        public static AbsoluteFilePath FromString(string filePath)
        {
            // This check sits outside the try, so a blank input raises the PathIsEmpty message
            // rather than the wrapped invalid-path one.
            if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentException(Localization.PathIsEmpty);

            try
            {
                var path = filePath.FixPathString();
                // Trace: "/foo/bar/baz" has its last separator at index 8, so the directory part
                // is "/foo/bar/" with the separator kept, and the file part is "baz".
                var lastDirSep = path.LastIndexOf(DirectorySeparator);

                if (lastDirSep < 0)
                    throw new ArgumentException(string.Format(Localization.FilePathNotAbsolute1A, filePath));

                var directoryPath = path.Substring(0, lastDirSep + 1);
                var fileName = path.Substring(lastDirSep + 1);

                return WithPath(AbsoluteDirPath.FromString(directoryPath)).AndFile(FileName.FromString(fileName));
            }
            catch (Exception e)
            {
                // The character list is passed into the message as its second format argument.
                const string invalidChars = @": * ? | < > |";
                throw new ArgumentException(string.Format(Localization.AbsFilePathInvalid2A, filePath, invalidChars), e);
            }
        }

        /// <summary>
        /// The file name here is a placeholder that AndFile replaces. The result is typed as
        /// ISetFile, so a caller must call AndFile to get a usable AbsoluteFilePath.
        /// </summary>
        public static ISetFile WithPath(AbsoluteDirPath path)
        {
            return new AbsoluteFilePath(path, FileName.WithName("NotSet").AndExtension(FileExtension.NoExtension));
        }

        public int CompareTo(AbsoluteFilePath other)
        {
            if (other == null) return 1;
            // String.CompareTo compares using the current culture, so ordering follows the full
            // text while == follows the parts.
            return StringRep.CompareTo(other.StringRep);
        }

        public bool Equals(AbsoluteFilePath other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            var other = obj as AbsoluteFilePath;
            // The != here goes through the overloaded operator, which reduces to a reference null
            // check on other.
            return other != null && other == this;
        }

        public override int GetHashCode()
        {
            // Combines the hashes of the same two parts that == compares, so equal paths hash
            // alike.
            return HashHelper.HashCode(Directory.GetHashCode(), File.GetHashCode());
        }

        /// <summary>
        /// Gives a description of this path string.
        /// </summary>
        public override string ToString()
        {
            return StringRep;
        }

        AbsoluteFilePath ISetFile.AndFile(FileName file)
        {
            // Returns a new instance with this directory and the given file name; this instance is
            // left unchanged.
            return new AbsoluteFilePath(Directory, file);
        }

        private sealed class AbsoluteFilePathJsonConv : JsonTypeConverter<AbsoluteFilePath, string>
        {
            protected override string ToJson(AbsoluteFilePath obj)
            {
                return obj.Value;
            }

            protected override AbsoluteFilePath ToObj(string json)
            {
                return AbsoluteFilePath.FromString(json);
            }
        }
    }
}
