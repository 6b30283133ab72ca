using System;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Wrapper to enforce that the file is ALWAYS an absolute path
    /// </summary>
    internal class FileWrapper
    {
        /// <summary>
        /// Holds the normalized path; every comparison and the hash ignore case.
        /// </summary>
        private readonly string File;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileWrapper" /> class.
        /// Checks that filePath is rooted.
        /// </summary>
        /// <param name="filePath">The path to the file as string.</param>
        public FileWrapper(AbsoluteFilePath filePath)
        {
            filePath.Check();
            this.File = filePath.Value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileWrapper" /> class.
        /// </summary>
        /// <param name="file">The file.</param>
        private FileWrapper(string file)
        {
            // Strings that do not parse as absolute paths are kept unchanged, so a wrapper may
            // hold a relative or arbitrary string.
            File = GetFixedNormalizedRepresentation(file);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value
        {
            get { return File; }
        }

        /// <summary>
        /// Parse a string like AbsoluteFilePath
        /// </summary>
        /// <param name="file">The file name ot parse</param>
        /// <returns>The FileWrapper</returns>
        public static FileWrapper FromString(string file)
        {
            return new FileWrapper(file);
        }

        #region Equals and CompareTo stuff

        /// <summary>
        /// == operator
        /// </summary>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <param name="s">The string.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator ==(FileWrapper fileWrapper, string s)
        {
            return EqualsImpl(fileWrapper, s);
        }
        /// <summary>
        /// == operator
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator ==(string s, FileWrapper fileWrapper)
        {
            return EqualsImpl(fileWrapper, s);
        }
        /// <summary>
        /// == operator
        /// </summary>
        /// <param name="afp">afp.</param>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator ==(AbsoluteFilePath afp, FileWrapper fileWrapper)
        {
            return EqualsImpl(fileWrapper, afp.Value);
        }
        /// <summary>
        /// == operator
        /// </summary>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <param name="afp">afp.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator ==(FileWrapper fileWrapper, AbsoluteFilePath afp)
        {
            return EqualsImpl(fileWrapper, afp.Value);
        }
        /// <summary>
        /// != operator
        /// </summary>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <param name="s">The string.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator !=(FileWrapper fileWrapper, string s)
        {
            return !EqualsImpl(fileWrapper, s);
        }
        /// <summary>
        /// != operator
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator !=(string s, FileWrapper fileWrapper)
        {
            return !EqualsImpl(fileWrapper, s);
        }
        /// <summary>
        /// != operator
        /// </summary>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <param name="afp">afp.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator !=(FileWrapper fileWrapper, AbsoluteFilePath afp)
        {
            return !EqualsImpl(fileWrapper, afp.Value);
        }

        /// <summary>
        /// != operator
        /// </summary>
        /// <param name="afp">afp.</param>
        /// <param name="fileWrapper">fileWrapper.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        public static bool operator !=(AbsoluteFilePath afp, FileWrapper fileWrapper)
        {
            return !EqualsImpl(fileWrapper, afp.Value);
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// result of comparison.
        /// </returns>
        public int CompareTo(FileWrapper other)
        {
            // Ordinal, ignoring case, to match Equals and GetHashCode.
            return string.Compare(File, other.File, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>result of equals.</returns>
        public bool Equals(FileWrapper other)
        {
            return Equals((object)other);
        }
        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object other)
        {
            // Equal to a FileWrapper, an AbsoluteFilePath or a string. A string is normalized
            // first so that two spellings of the same absolute path compare equal.
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other is FileWrapper)
            {
                return File.Equals(((FileWrapper)other).File, StringComparison.OrdinalIgnoreCase);
            }
            if (other is AbsoluteFilePath)
            {
                return File.Equals(((AbsoluteFilePath)other).Value, StringComparison.OrdinalIgnoreCase);
            }
            if (other is string)
            {
                string recordableItemIdStr = GetFixedNormalizedRepresentation(other as string);
                return File.Equals(recordableItemIdStr, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>the hash code.</returns>
        public override int GetHashCode()
        {
            // Must stay case-insensitive, or wrappers that are equal would hash differently in
            // sets and dictionaries.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(File);
        }
        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>string.</returns>
        public override string ToString()
        {
            return File;
        }
        /// <summary>
        /// Handles null on either side before dispatching to Equals; two nulls are equal.
        /// </summary>
        private static bool EqualsImpl(FileWrapper fileWrapper, object s)
        {
            if (ReferenceEquals(fileWrapper, s))
            {
                return true;
            }
            // The cast to object avoids calling the overloaded == operator again, which would
            // recurse.
            if ((object)fileWrapper == null || s == null)
            {
                return false;
            }
            return fileWrapper.Equals(s);
        }
        #endregion Equals and CompareTo stuff

        /// <summary>
        /// If parsing as an AbsoluteFilePath throws, the input is returned unchanged.
        /// </summary>
        private static string GetFixedNormalizedRepresentation(string file)
        {
            try
            {
                // check if we already have an absolute file
                var tempAbsoluteFilePath = AbsoluteFilePath.FromString(file);
                return tempAbsoluteFilePath.Value;
            }
            catch (Exception)
            {
                return file;
            }
        }
    }
}
