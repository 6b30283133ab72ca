using System;
using Newtonsoft.Json;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
    /// <summary>
    /// Represents a directory path.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{StringRep}")]
    [JsonConverter(typeof(DirPathJsonConv))]
    public sealed class DirPath : IConstrainedValue<DirPath>, IEquatable<DirPath>, IComparable<DirPath>
    {
        /// <summary>
        /// Exactly one of the two fields is non-null. Each constructor sets one and leaves the
        /// other null, and IsAbsolute, StringRep, equality and hashing all branch on which one is
        /// set.
        /// </summary>
        private readonly AbsoluteDirPath absolute;
        private readonly RelativeDirPath relative;

        /// <summary>
        /// Provides standard access to the file system I/O operations.
        /// </summary>
        private static IFileSystemService FileSysIO => BaseServiceFactory.CreateFileSystemIO();

        /// <summary>
        /// Constructor that takes an absolute directory path.
        /// </summary>
        /// <param name="absoluteDirPath">The absolute directory path.</param>
        public DirPath(AbsoluteDirPath absoluteDirPath)
        {
            // A null argument is rejected here, so every instance holds exactly one path.
            absolute = absoluteDirPath.CheckNotNull(nameof(absoluteDirPath));
            relative = null;
        }

        /// <summary>
        /// Constructor that takes a relative directory path.
        /// </summary>
        /// <param name="relativeDirPath">The relative directory path.</param>
        public DirPath(RelativeDirPath relativeDirPath)
        {
            absolute = null;
            relative = relativeDirPath.CheckNotNull(nameof(relativeDirPath));
        }

        /// <summary>
        /// Gets the string value of this directory path.
        /// </summary>
        public string Value
        {
            get { return StringRep; }
        }

        /// <summary>
        /// Returns whether this path is an absolute directory path.
        /// </summary>
        public bool IsAbsolute
        {
            get { return absolute != null; }
        }

        /// <summary>
        /// Returns whether this path is a relative directory path.
        /// </summary>
        public bool IsRelative
        {
            get { return !IsAbsolute; }
        }

        /// <summary>
        /// Value, ToString, the string cast and JSON output all read this, so they always give the
        /// same text.
        /// </summary>
        private string StringRep
        {
            get { return IsAbsolute ? absolute.Value : relative.Value; }
        }

        /// <summary>
        /// Creates a directory path from the string representation.
        /// <para>
        /// The string needs not to end with a directory separation char, e.g. a
        /// backslash character on Windows. If it does not end with one, it will
        /// be appended automatically. So you may directly use this method to
        /// ensure that a path string denotes a path to a directory.
        /// </para>
        /// </summary>
        /// <param name="dirPath">The directory path to create.</param>
        public static DirPath FromString(string dirPath)
        {
            dirPath.CheckNotNull(nameof(dirPath));

            // The separator is appended before the root test and parsing, so "C:\temp" and
            // "C:\temp\" produce equal paths. PathRoot.IsRooted alone decides between the absolute
            // and the relative form.
            string fixed_dirPath = dirPath.FixPathString().EnsureEndsWith(PathChars.DirSepChar);
            return PathRoot.IsRooted(fixed_dirPath)
                ? new DirPath(AbsoluteDirPath.FromString(fixed_dirPath))
                : new DirPath(RelativeDirPath.FromString(fixed_dirPath));
        }

        /// <summary>
        /// Constructs a <see cref="DirPath"/> from a string.
        /// </summary>
        /// <param name="dirPath">The string to convert.</param>
        public static explicit operator DirPath(string dirPath)
        {
            return FromString(dirPath);
        }

        /// <summary>
        /// Converts a <see cref="DirPath"/> to a string.
        /// </summary>
        /// <param name="dirPath">The path to convert.</param>
        public static explicit operator string(DirPath dirPath)
        {
            return dirPath.StringRep;
        }

        /// <summary>
        /// Returns whether the directory paths are equal.
        /// </summary>
        /// <param name="x">The directory path to compare.</param>
        /// <param name="y">The directory path to compare.</param>
        public static bool operator ==(DirPath x, DirPath y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;
            // An absolute and a relative path never compare equal. Within the same kind, the held
            // path's own equality decides.
            return x.IsAbsolute == y.IsAbsolute &&
                  (x.IsAbsolute ? x.absolute == y.absolute
                                : x.relative == y.relative);
        }

        /// <summary>
        /// This operator returns whether the directory paths are different.
        /// </summary>
        /// <param name="p1">The directory path to compare.</param>
        /// <param name="p2">The directory path to compare.</param>
        public static bool operator !=(DirPath p1, DirPath p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Returns whether the first directory path is less than the second.
        /// </summary>
        /// <param name="x">The directory path to compare.</param>
        /// <param name="y">The directory path to compare.</param>
        public static bool operator <(DirPath x, DirPath y)
        {
            // Null sorts before every non-null path, and null < null is false. This matches
            // CompareTo, which returns 1 for a null argument.
            if (x == y || y is null)
                return false;
            return x is null || x.CompareTo(y) < 0;
        }

        /// <summary>
        /// Returns whether the first directory path is greater than the second.
        /// </summary>
        /// <param name="x">The directory path to compare.</param>
        /// <param name="y">The directory path to compare.</param>
        public static bool operator >(DirPath x, DirPath y)
        {
            if (x == y || x is null)
                return false;
            return y is null || x.CompareTo(y) > 0;
        }

        /// <summary>
        /// Returns an expanded version ot this directory path that includes
        /// all elements. E.g. "." and "..".
        /// <para>
        /// If this path is already absolute, it simply returns itself.
        /// </para>
        /// </summary>
        public AbsoluteDirPath ToAbsolute()
        {
            // A relative path is resolved against the process's current directory at the time of
            // the call, so the result changes when the working directory changes. FileSysIO asks
            // BaseServiceFactory for a service on every access.
            return !IsAbsolute
                ? (FileSysIO.Directory.GetCurrentDirectory() / relative)
                : absolute;
        }

        /// <summary>
        /// Returns an expanded version of this directory path that includes
        /// all elements. E.g. "." and "..".
        /// <para>
        /// If this path is already absolute, it simply returns itself.
        /// </para>
        /// </summary>
        /// <param name="basePath">Gives the base path used
        /// when resolving a relative private path.</param>
        public AbsoluteDirPath ToAbsolute(AbsoluteDirPath basePath)
        {
            return !IsAbsolute
                ? (basePath / relative)
                : absolute;
        }

        /// <summary>
        /// Returns an integer that indicates whether this instance precedes,
        /// follows, or appears in the same position in the sort order as
        /// the specified directory path object.
        /// </summary>
        /// <param name="other">The directory path object to compare with
        /// this instance.</param>
        public int CompareTo(DirPath other)
        {
            // string.CompareTo uses the current culture's rules, so the sort order can differ
            // between cultures.
            return other is null ? 1 : StringRep.CompareTo(other.StringRep);
        }

        /// <inheritdoc/>
        public bool Equals(DirPath other)
        {
            return this == other;
        }

        ///<inheritdoc/>
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj) || (obj is DirPath path && this == path);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Equal DirPaths hold inner paths of the same kind, so delegating to the held path
            // keeps the hash in step with ==.
            return IsAbsolute ? absolute.GetHashCode()
                              : relative.GetHashCode();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return StringRep;
        }

        /// <summary>
        /// JSON conversion allowing to read/write <see cref="DirPath"/>s from/to JSON.
        /// </summary>
        private sealed class DirPathJsonConv : JsonTypeConverter<DirPath, string>
        {
            protected override string ToJson(DirPath obj)
            {
                return obj.Value;
            }

            /// <summary>
            /// Reads go through FromString, so a JSON value without the trailing separator gets
            /// one, and a JSON null is rejected by the not-null check.
            /// </summary>
            protected override DirPath ToObj(string json)
            {
                return FromString(json);
            }
        }
    }
}
