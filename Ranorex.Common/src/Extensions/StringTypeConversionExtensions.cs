using System;
using Ranorex.Common.Types;

namespace Ranorex.Common.Extensions {
    /// <summary>
    /// Extension methods for type <see cref="string"/>.
    /// </summary>
    public static class StringTypeConversionExtensions
    {
        /// <summary>
        /// Converts a string to a <see cref="CIString"/>.
        /// </summary>
        public static CIString ToCaseInsensitiveString(this string s)
        {
            // Each conversion in this class only forwards to the target type's FromString or
            // constructor. All validation, normalisation and exceptions come from there.
            return new CIString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="DirName"/>.
        /// </summary>
        public static DirName ToDirName(this string s)
        {
            return DirName.FromString(s);
        }

        /// <summary>
        /// Converts a string to an <see cref="AbsoluteDirPath"/>.
        /// </summary>
        /// <exception cref="System.ArgumentException">If <paramref name="s"/> is a relative path.</exception>
        public static AbsoluteDirPath ToAbsoluteDirPath(this string s)
        {
            // As documented, absolute and relative conversions reject each other's input, while
            // ToDirPath and ToFilePath accept both forms.
            return AbsoluteDirPath.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="RelativeDirPath"/>.
        /// </summary>
        /// <exception cref="System.ArgumentException">If <paramref name="s"/> is an absolute path.</exception>
        public static RelativeDirPath ToRelativeDirPath(this string s)
        {
            return RelativeDirPath.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="DirPath"/>.
        /// </summary>
        public static DirPath ToDirPath(this string s)
        {
            return DirPath.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="FileExtension"/>.
        /// </summary>
        public static FileExtension ToFileExtension(this string s)
        {
            return FileExtension.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="FileName"/>.
        /// </summary>
        /// <exception cref="System.ArgumentException">If the extension is malformed.</exception>
        public static FileName ToFileName(this string s)
        {
            return FileName.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="AbsoluteFilePath"/>.
        /// </summary>
        /// <exception cref="System.ArgumentException">If <paramref name="s"/> is a relative path.</exception>
        public static AbsoluteFilePath ToAbsoluteFilePath(this string s)
        {
            return AbsoluteFilePath.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="RelativeFilePath"/>.
        /// </summary>
        /// <exception cref="System.ArgumentException">If <paramref name="s"/> is an absolute path.</exception>
        public static RelativeFilePath ToRelativeFilePath(this string s)
        {
            return RelativeFilePath.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="FilePath"/>.
        /// </summary>
        public static FilePath ToFilePath(this string s)
        {
            return FilePath.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="Name"/>.
        /// </summary>
        public static Name ToName(this string s)
        {
            return new Name(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="CIName"/>.
        /// </summary>
        public static CIName ToCIName(this string s)
        {
            return new CIName(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="PathRoot"/>.
        /// </summary>
        public static PathRoot ToPathRoot(this string s)
        {
            return PathRoot.FromString(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="Readable"/>.
        /// </summary>
        public static Readable ToReadable(this string s)
        {
            return new Readable(s);
        }

        /// <summary>
        /// Converts a string to a <see cref="Trimmed"/>.
        /// </summary>
        public static Trimmed ToTrimmed(this string s)
        {
            return new Trimmed(s);
        }

        internal static string FixPathString(this string s)
        {
            // Whitespace is trimmed first so it cannot end up inside the canonical form.
            s = s.Trim();
            // The alternative separator is unified before MakeCanonical, so canonicalisation only
            // ever sees one separator kind.
            s = s.Replace(PathChars.AltDirSepChar, PathChars.DirSepChar);
            s = s.MakeCanonical();
            return s;
        }
    }
}
