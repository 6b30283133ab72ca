namespace Ranorex.Common.Types
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Data;
    using Extensions;
    using Newtonsoft.Json;
    using Validation;
    using Environment = System.Environment;
    using Path = System.IO.Path;

    /// <summary>
    /// Absolute directory path held as a PathRoot plus a RelativeDirPath. Equality and hashing use
    /// these two parts, while ordering compares the joined text.
    /// </summary>
    [DebuggerDisplay("{Value}"), JsonConverter(typeof(AbsoluteDirPathJsonConv))]
    public sealed class AbsoluteDirPath : IConstrainedValue<AbsoluteDirPath>, IEquatable<AbsoluteDirPath>, IComparable<AbsoluteDirPath>
    {
        /// <summary>
        /// Absolute path string.
        /// </summary>
        public string Value
        {
            get { return StringRep; }
        }

        private string StringRep
        {
            // The text is rebuilt on every access, as the root text followed by
            // Directory.WithoutLocalDir. Nothing is cached.
            get { return Root.Value + Directory.WithoutLocalDir; } 
        }

        public AbsoluteDirPath(PathRoot root) : this(root, RelativeDirPath.CurrentDir) {}

        public AbsoluteDirPath(PathRoot root, RelativeDirPath directory)
        {
            Root = root.CheckNotNull("root");
            Directory = directory.CheckNotNull("directory");
        }

        public PathRoot Root {get;}

        public RelativeDirPath Directory { get; }

        /// <summary>
        /// Creates an instance from an absolute directory path string.
        /// </summary>
        public static AbsoluteDirPath FromString(string dirPath)
        {
            // Null, empty and blank input fail here, before the try block, so they get the
            // empty-path message rather than the invalid-path one.
            if (string.IsNullOrWhiteSpace(dirPath)) throw new ArgumentException(Localization.PathIsEmpty);

            try
            {
                // Appending the separator when it is missing makes input with and without a
                // trailing separator yield the same root and relative part.
                var fixedPathString = dirPath.FixPathString().EnsureEndsWith(PathChars.DirSepChar);
                var root = PathRoot.ExtractFromString(fixedPathString);
                // The root's text must be a prefix of the fixed string, because its length decides
                // where the relative part starts.
                var relativePart = RelativeDirPath.FromString(fixedPathString.Substring(root.Value.Length));

                return new AbsoluteDirPath(root, relativePart);
            }
            catch (Exception e)
            {
                // Any failure from the steps above, including one from PathRoot or
                // RelativeDirPath, is rethrown as an ArgumentException with the cause as its inner
                // exception.
                const string invalidChars = @": * ? | < > |";
                throw new ArgumentException(string.Format(Localization.AbsDirPathInvalid2A, dirPath, invalidChars), e);
            }
        }

        /// <summary>
        /// Same semantics as <see cref="FromString"/>.
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static explicit operator AbsoluteDirPath(string dirPath)
        {
            return FromString(dirPath);
        }

        /// <summary>
        /// Casts to a string.
        /// </summary>
        /// <returns><code>AbsoluteDirPath</code> in a string representation.</returns>
        public static explicit operator string(AbsoluteDirPath dirPath)
        {
            return dirPath.StringRep;
        }

        public static bool operator ==(AbsoluteDirPath x, AbsoluteDirPath y)
        {
            // Equality compares the two components, not the joined text.
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;

            return x.Root == y.Root && x.Directory == y.Directory;
        }

        public static bool operator !=(AbsoluteDirPath x, AbsoluteDirPath y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Null sorts before every non-null path. Equal paths are neither less nor greater.
        /// </summary>
        public static bool operator <(AbsoluteDirPath x, AbsoluteDirPath y)
        {
            if (x == y || y == null) return false;
            if (x == null) return true;
            return x.StringRep.CompareTo(y.StringRep) < 0;
        }

        public static bool operator >(AbsoluteDirPath x, AbsoluteDirPath y)
        {
            if (x == y || x == null) return false;
            if (y == null) return true;
            return x.StringRep.CompareTo(y.StringRep) > 0;
        }

        /// <summary>
        /// Combines the file name with the current path to a new file path object.
        /// E.g.,
        /// <code>
        /// aDir = (AbsoluteDirPath) "/foo/bar/";
        /// fileName = (FileName) "baz";
        /// aDir / fileName == (AbsoluteFilePath) "/foo/bar/baz";
        /// </code>
        /// </summary>
        /// <param name="dp">The path.</param>
        /// <param name="fn">The file name.</param>
        /// <returns>The new path.</returns>
        public static AbsoluteFilePath operator /(AbsoluteDirPath dp, FileName fn)
        {
            // WithPath supplies a placeholder file name, and AndFile replaces it while keeping
            // this directory.
            return AbsoluteFilePath.WithPath(dp).AndFile(fn);
        }

        /// <summary>
        /// Combines the relative file path with an absolute directory path. This will return a new, absolute file path.
        /// </summary>
        /// <returns>A new, absolute path.</returns>
        public static AbsoluteFilePath operator /(AbsoluteDirPath dp, RelativeFilePath f)
        {
            // The joined string is parsed again, so the result passes the same validation as any
            // absolute file path string.
            return AbsoluteFilePath.FromString(Path.Combine(dp.Value, f.WithoutCurrentDir));
        }

        /// <summary>
        /// Combines a directory name with the given absolute directory path to obtain an absolute directory path.
        /// </summary>
        public static AbsoluteDirPath operator /(AbsoluteDirPath dp, DirName dn)
        {
            // Joins the parts directly without re-parsing the text.
            return new AbsoluteDirPath(dp.Root, dp.Directory/dn);
        }

        /// <summary>
        /// Combines the relative path of the directory with the given absolute path, yielding a new absolute directory path.
        /// </summary>
        /// <returns>A new, absolute path.</returns>
        public static AbsoluteDirPath operator /(AbsoluteDirPath dp, RelativeDirPath rp)
        {
            // Path.Combine returns its second argument when that argument is rooted. The result is
            // then parsed again through FromString.
            return FromString(Path.Combine(dp.Value, rp.Value));
        }

        public int CompareTo(AbsoluteDirPath other)
        {
            if (other == null) return 1;
            return StringRep.CompareTo(other.StringRep);
        }

        public bool Equals(AbsoluteDirPath other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is AbsoluteDirPath && this == (AbsoluteDirPath) obj;
        }

        public override int GetHashCode()
        {
            // Hashes the same two parts that == compares, so equal paths hash alike.
            return HashHelper.HashCode(Root, Directory);
        }

        public bool IsAncestorOf(AbsoluteDirPath other)
        {
            // This is a case-insensitive prefix test on the text, so a path counts as its own
            // ancestor. The other path must not be null.
            return other.Value.StartsWith(Value, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Computes the path to a directory relative to this one.
        /// </summary>
        /// <param name="dir">Must be in same PathRoot (C:, D: etc) as this one, otherwise an exception is thrown.</param>
        /// <returns>The relative subdirectory to the given path.</returns>
        public RelativeDirPath RelativePathToDir(AbsoluteDirPath dir)
        {
            // No relative path connects different roots, so these are rejected up front.
            if (dir.Root != Root) throw new ArgumentException(string.Format(Localization.CannotCalculateRelativePath2A,StringRep,dir.StringRep));
            return RelativeDirPath.FromString(MakeRelative(StringRep, dir.StringRep));
        }

        /// <summary>
        /// Computes the relative path to a filesystem entry on the same PathRoot (drive letter) as this one.
        /// </summary>
        /// <param name="file">The file to comnpute the relative path to.</param>
        /// <returns>The relative path to the given file.</returns>
        public RelativeFilePath RelativePathToFile(AbsoluteFilePath file)
        {
            if (Root != file.Directory.Root)
                throw new ArgumentException(string.Format(Localization.CannotCalculateRelativePath2A, StringRep, file.Value));
                
            // The file's root is checked through its directory, because AbsoluteFilePath has no
            // root of its own.
            return RelativeFilePath.FromString(MakeRelative(StringRep, file.Value));            
        }


        public override string ToString()
        {
            return StringRep;
        }

        private sealed class AbsoluteDirPathJsonConv : JsonTypeConverter<AbsoluteDirPath, string>
        {
            protected override string ToJson(AbsoluteDirPath obj)
            {
                return obj.Value;
            }

            protected override AbsoluteDirPath ToObj(string json)
            {
                return AbsoluteDirPath.FromString(json);
            }
        }


        private static string MakeRelative(string from, string to)
        {
            // Both strings are absolute, as Uri requires. The from path needs its trailing
            // separator, otherwise Uri treats its last segment as a file name.
            var uriFrom = new Uri(from);
            var uriTo = new Uri(to);
            
            // MakeRelativeUri returns escaped text with '/' separators. Unescaping turns sequences
            // such as %20 back into spaces. For example, from C:\a\b\ to C:\a\c\ gives "../c/".
            return Uri.UnescapeDataString(uriFrom.MakeRelativeUri(uriTo).ToString());
        }

    }
}
