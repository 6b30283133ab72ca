/*
 * Shared path-separator constants and sets of characters to reject, built once from the platform's
 * System.IO.Path values.
 */
using System.Linq;

namespace Ranorex.Common
{
    internal static class PathChars
    {
        public static readonly char AltDirSepChar = System.IO.Path.AltDirectorySeparatorChar;

        public static readonly char DirSepChar = System.IO.Path.DirectorySeparatorChar;

        public static readonly string AltDirSepString = new string(AltDirSepChar, 1);

        public static readonly string DirSepString = new string(DirSepChar, 1);

        public static readonly string ServerPrefix = new string(DirSepChar, 2);

        /// <summary>
        /// Union drops duplicates. When the alternate separator differs from the main one, as with
        /// '/' and '\' on Windows, the alternate one is also rejected, which leaves a single
        /// separator style in accepted paths.
        /// </summary>
        public static readonly char[] Invalid = System.IO.Path.GetInvalidPathChars().Union(AltDirSepChar == DirSepChar ? new char[] { '<', '>' } : new char[] { AltDirSepChar, '<', '>' }).ToArray();

        // character not allowed in the middle of directory names ..
        public static readonly char[] InvalidFolderCharsNoSep = new char[] { '*', '"', ':', '=', '?' };

        internal const string InvalidCharsDisplayString = ": * ? | < > |";
    }
}
