using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using NLog;
using Ranorex.Common;
using Ranorex.Common.Types;
using FileAttributes = System.IO.FileAttributes;

namespace Ranorex.Libs
{
    /// <summary>
    /// Collection of static methods related to file system
    /// </summary>
    public static class FileSystem
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary> 
        /// Grant everyone access to the file or directory at the specified absolute path.
        /// Also grants all permissions to any subdirectories and files.
        /// </summary>
        /// <param name="fullPath">The absolute/ full path of the file ot the directory to which full access is granted</param>
        /// <returns>Returns true if the access could be granted, otherwise false</returns>
        public static bool GrantAccessToEverybody(string fullPath)
        {
            try
            {
                DirectoryInfo info = new DirectoryInfo(fullPath);
                DirectorySecurity directorySecurity = info.GetAccessControl();
                // ContainerInherit and ObjectInherit pass the rule to child folders and files.
                // PropagationFlags.None passes it on to all deeper levels.
                directorySecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                                                                         InheritanceFlags.ContainerInherit |
                                                                         InheritanceFlags.ObjectInherit,
                                                                         PropagationFlags.None,
                                                                         AccessControlType.Allow));
                info.SetAccessControl(directorySecurity);
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false; no exception leaves this method.
                logger.Error(() => $"Failed to grant file access. {ex}");
                return false;
            }
        }

        /// <summary>
        /// A directory created at the specified absolute file path.
        /// If the specified directory already exists, an exception is NOT thrown (wrapper for System.IO.Directory.CreateDirectory).
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <returns></returns>
        public static Exception TryCreateDirectory(string directoryPath)
        {
            try
            {
                // if the specified directory already exists, an exception is NOT thrown
                Directory.CreateDirectory(directoryPath);
            }
            catch (Exception e)
            {
                logger.Warn(() => $"TryCreateDirectory failed to create directory '{directoryPath}'. {e}");
                // The exception is returned, not thrown. Null means the directory exists now.
                return e;
            }
            return null;
        }

        /// <summary>
        /// Delete a file if it exists.
        /// </summary>
        /// <param name="path"></param>
        /// <returns>True, if a file existed and was deleted. False, ir file did not exist.</returns>
        public static bool DeleteFileIfExists(string path)
        {
            bool fileExisted;
            // Exceptions from File.Delete are not caught here.
            if (fileExisted = File.Exists(path))
                File.Delete(path);
            return fileExisted;
        }

        /// <summary>
        /// Deletes the specified file (if it exists)
        /// </summary>
        /// <param name="filePath">Absolute path to file which should be deleted</param>
        public static Exception TryDeleteFile(this string filePath)
        {
            try
            {
                // A null path is skipped and reported as success.
                if (filePath != null) File.Delete(filePath);
                return null;
            }
            catch (Exception e)
            {
                logger.Warn(() => $"TryDeleteFile failed to delete file '{filePath}'. {e}");
                return e;
            }
        }
        
        /// <summary>
        /// Evaluate the full absolute file paths assigned by the specified path with wildcards.
        /// </summary>
        /// <param name="pathWithWildCards">Relative, Absolute or full path containing the wildcards '*' and '?'.</param>
        /// <param name="workingDirectory">Path to a directory which should be used as working contextual working directory. Only used for relative file paths</param>
        /// <returns>Returns a sorted list of paths matching the specified search pattern.</returns>
        public static IList<string> EvaluatePath(string pathWithWildCards, string workingDirectory)
        {
            if(pathWithWildCards == null)
                throw new ArgumentNullException(nameof(pathWithWildCards));

            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

            // Environment variables are expanded before splitting, so separators inside a
            // variable's value also start new search segments.
            workingDirectory = (workingDirectory != null ? Environment.ExpandEnvironmentVariables(workingDirectory) : null);
            pathWithWildCards = Environment.ExpandEnvironmentVariables(pathWithWildCards);

            int searchStart;
            int index = 0;
            string subPath = string.Empty;

            // searchStart points past the root and any separators that follow it. A path without a
            // root starts at the working directory.
            List<string> filePaths = new List<string>() { GetSearchRoot(pathWithWildCards, separators, workingDirectory, out searchStart) };
            // Each segment between separators is one search step. An index of -1 marks the last
            // segment, which is still processed before the loop ends.
            while (index > -1)
            {
                index = pathWithWildCards.IndexOfAny(separators, searchStart);
                string expression = pathWithWildCards.Substring(
                    searchStart, (index > -1 ? index : pathWithWildCards.Length) - searchStart);
                
                //if we have only dots (e.g. ../.. we just combine the currently matched search results with it
                if (string.IsNullOrEmpty(expression.Trim(new[] { '.' })))
                {
                    subPath = Path.Combine(subPath, expression);
                }
                
                //otherwise we will try to execute the search for the paths on the file system
                else
                {
                    List<string> entries = new List<string>();
                    
                    //iterate over all results we already found and test for every
                    //of them if the specified new search expression also occurs.
                    foreach (string filePath in filePaths)
                    {
                        string extendedPath = Path.Combine(filePath, subPath);
                        try
                        {
                            // Every segment is used as a search pattern, so a literal name matches
                            // a single entry or none.
                            entries.AddRange(Directory.GetFileSystemEntries(extendedPath, expression));
                        }
                        catch (Exception e)
                        {
                            // A failing branch, such as a missing folder or a file used as a
                            // folder, is logged and dropped. The result can be empty instead of an
                            // exception.
                            logger.Warn(() => $"EvaluatePath failed to evaluate expression '{expression}' for path '{extendedPath}'. {e}");
                        }
                    }

                    // Only matches of the latest segment carry on. Once the list is empty, every
                    // later step also finds nothing.
                    filePaths = entries;
                    subPath = string.Empty;
                }

                searchStart = index + 1;
            }
            
            return filePaths;
        }

        /// <summary>
        /// Determine whether a file or directory is read only.
        /// </summary>
        /// <param name="fileName">The file path.</param>
        /// <returns><c>true</c> if read only, else <c>false</c>.</returns>
        public static bool IsFileReadOnly(string fileName)
        {
            try
            {
                // Null or empty names count as not read-only.
                return !string.IsNullOrEmpty(fileName) &&
                       File.GetAttributes(fileName).HasFlag(FileAttributes.ReadOnly);
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                return false;
            }
            catch (System.IO.IOException)
            {
                // IO errors and denied access are reported as read-only, so callers treat the file
                // as not writable.
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        /// <summary>
        /// Determines whether the file has a read-deny file permission.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>Whether access to the file is allowed.</returns>
        public static bool IsFileReadAccessible(AbsoluteFilePath file)
        {
            try
            {
                FileInfo info = new FileInfo(file.Value);
                FileSecurity accessControl = info.GetAccessControl();
                // Inherited rules are included. Identities are returned as SIDs, so no account
                // name lookup happens.
                var acl = accessControl.GetAccessRules(true, true, typeof(SecurityIdentifier));
                const int readMask = 131209;

                foreach (FileSystemAccessRule rule in acl)
                {
                    // Only Deny rules that cover every bit of readMask count. A rule that denies
                    // part of it is ignored.
                    if ((readMask & (int)rule.FileSystemRights) == readMask &&
                        rule.AccessControlType == AccessControlType.Deny)
                    {
                        return false;
                    }
                }
            }
            catch
            {
                // Any failure to read the access list counts as not readable.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calculates the relative path of the target file to the specified root directory.
        /// The result is not normalized.
        /// </summary>
        /// <param name="path">absolute target file</param>
        /// <param name="rootDirectory">absolute root directory which should be used to form the relative path</param>
        /// <returns></returns>
        public static string CalculateRelativePathToRoot(string path, string rootDirectory)
        {
            // Empty parts are removed, so trailing or doubled separators do not affect matching.
            // Only DirectorySeparatorChar splits.
            var rootParts = rootDirectory.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            var directoryName = Path.GetDirectoryName(path);
            // GetDirectoryName returns null for a root path or for null input.
            if (directoryName == null)
            {
                throw new NullReferenceException("p");
            }
            var pathParts = directoryName.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

            var rootEnumerator = rootParts.GetEnumerator();
            var sourceEnumerator = pathParts.GetEnumerator();
            var resultBuilder = new StringBuilder();
            string rootString = null, sourceString = null;
            bool hasRoot = true, hasSource = true; //this variable is needed because either of the subnsequent checks might yield "false"

            //move forward through enumerators until they end or one is not equal to the corresponding in the other enumerator
            do
            {
                // With &=, a flag stays false once its enumerator has ended.
                hasRoot &= rootEnumerator.MoveNext();
                hasSource &= sourceEnumerator.MoveNext();
                if (hasRoot)
                {
                    rootString = (string)rootEnumerator.Current;
                }
                if (hasSource)
                {
                    sourceString = (string)sourceEnumerator.Current;
                }
            }
            // Segments are compared ignoring case. After a mismatch, both enumerators stay on the
            // differing segment, and the loops below include it.
            while (hasRoot && hasSource &&
                   string.Compare(rootString, sourceString, StringComparison.OrdinalIgnoreCase) == 0);

            // One ".." is added per remaining root segment. Example: root C:\a\b\c and file
            // C:\a\x\f.txt give "..\..\x\f.txt".
            while (hasRoot)
            {
                resultBuilder.Append("..");
                resultBuilder.Append(Path.DirectorySeparatorChar);
                hasRoot = rootEnumerator.MoveNext();
            }

            while (hasSource)
            {
                if (!string.IsNullOrEmpty((string)sourceEnumerator.Current))
                {
                    resultBuilder.Append((string)sourceEnumerator.Current);
                    resultBuilder.Append(Path.DirectorySeparatorChar);
                }
                hasSource = sourceEnumerator.MoveNext();
            }
            string result = Path.Combine(resultBuilder.ToString(), Path.GetFileName(path));

            // In case we don't have common parts between root nad the given file (for example, we have
            // different drive letters), combining the two will give us the unexpected results, so we
            // return the given path in such cases.
            if (result.Contains(":"))
            {
                return path;
            }

            return result;
        }

        /// <summary>
        /// Checks if path is non-absolute or drive relative.
        /// </summary>
        /// <example>
        /// path = c:foo is drive relative (not non-absolute, since it has drive information)
        /// path = foo\bar is relative. This case can also be checked by using System.IO.Path.IsPathisRooted
        /// </example>
        /// <param name="path">file or directory path to check</param>
        /// <returns>true if the file or directory path is relative, else false</returns>
        public static bool IsRelativePath(string path)
        {
            if (path == null) {throw new ArgumentNullException(nameof(path));}

            // Forward slashes are converted first so that the root prefix matches.
            // GetDirectoryRoot resolves input against the current directory. A path without a
            // drive, such as \foo, therefore does not start with that root and counts as relative.
            path = path.Replace("/", @"\");
            return !path.StartsWith(Directory.GetDirectoryRoot(path));
        }

        /// <summary>
        /// Converts the specified path to an 8.3 short path name. (Only on Windows)
        /// </summary>
        /// <param name="longName"></param>
        /// <returns></returns>
        public static string ToShortPathName(string longName)
        {
            const int pathLength = 260+1; // max path length according to MS documentation plus trailing 0
            StringBuilder sb = new StringBuilder(pathLength);
            // GetShortPathName returns 0 on failure, for example when the path does not exist.
            // That case gives null.
            if (NativeMethods.GetShortPathName(longName, sb, pathLength) == 0)
            {
                return null;
            }
            return sb.ToString();
        }

        public static string GetTemporaryDirectory()
        {
            // The directory exists when this returns.
            var tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDir);
            return tempDir;
        }

        public static FileName CreateUniqueFileName(AbsoluteDirPath directory, CIString name, FileExtension ext)
        {
            var filename = FileName.FromString(string.Format("{0}{1}", name, ext));

            // The first candidate has no number, then the name gets 1, 2, and so on. Example:
            // log.txt exists, so log1.txt is tried. No file is created.
            int? counter = null;
            while (File.Exists((directory / filename).Value))
            {
                counter = (counter.HasValue? counter.Value + 1 : 1);
                filename = FileName.FromString(string.Format("{0}{1}{2}", name, counter, ext));
            }

            return filename;
        }


        private static readonly string InvalidCharacters = new string(Path.GetInvalidFileNameChars());

        /// <summary>
        /// Tries to delete the specified directory recursively.
        /// </summary>
        /// <param name="path">absolute path to directory which should be deleted</param>
        /// <returns></returns>
        internal static Exception TryDeleteDirectory(string path)
        {
            try
            {
                // The root's attributes are reset first, so a read-only root does not block the
                // recursive delete. A missing directory throws here and is returned.
                DeleteFileSystemInfoRecursive(new DirectoryInfo(path) { Attributes = FileAttributes.Normal });
                return null;
            }
            catch (Exception e)
            {
                logger.Warn(() => $"TryDeleteDirectory failed to delete path '{path}'. {e}");
                return e;
            }
        }

        /// <summary>
        /// Tries to remove the read only attribute from a single file at the specified absolute path.
        /// </summary>
        /// <param name="path">path to the file from which the read only attribute should be removed</param>
        /// <returns>Exception if the uri not exists or could not be modified</returns>
        internal static Exception TryRemoveReadOnlyAttribute(string path)
        {
            try
            {
                RemoveReadOnlyAttribute(path);
                return null;
            }
            catch (Exception e)
            {
                logger.Warn(() => $"TryRemoveReadOnlyAttribute failed to remove read only attribute from path '{path}'. {e}");
                return e;
            }
        }

        internal static bool TryEnsureFileIsWritable(string absoluteFilePath)
        {
            try
            {
                EnsureFileIsWritable(absoluteFilePath);
                return true;
            }
            catch (Exception e)
            {
                // Failures are logged only at trace level.
                logger.Trace(() => $"TryEnsureFileIsWritable failed to make path writable '{absoluteFilePath}'. {e}");
                return false;
            }
        }

        internal static void EnsureFileIsWritable(string absoluteFilePath)
        {
            var path = absoluteFilePath;

            // try to remove the read-only attribute from the file
            TryRemoveReadOnlyAttribute(path);

            // IsFileReadOnly is also true on IO errors or denied access. Access is granted first,
            // then the attribute is cleared again.
            if (IsFileReadOnly(path))
            {
                GrantAccessToEverybody(path);
                TryRemoveReadOnlyAttribute(path);
            }

            if (IsFileReadOnly(path))
            {
                throw new InvalidOperationException("The file " + path + " could not be made writable. No changes to any files been made yet. Please ensure the files are writable before trying to upgrade.");
            }
        }

        internal static bool IsValidFilename(string testName)
        {
            // Only the characters are checked.
            if (string.IsNullOrEmpty(testName)) return false;
            if (testName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return false;
            return true;
        }

        /// <summary>
        /// Using the same trick we used succesfully in Ranorex Studio to check if the specified full path is valid.
        /// </summary>
        /// <param name="testPath"></param>
        /// <returns></returns>
        internal static bool IsValidPath(string testPath)
        {
            if (string.IsNullOrEmpty(testPath)) return false;
            if (testPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0) return false;
            // At most two leading separators are allowed, which is exactly the UNC prefix.
            if (testPath.TakeWhile(c => c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar).Count() > 2) return false;

            // Computed before the trailing backslash is trimmed below.
            var isAbsolutePath = !IsRelativePath(testPath);
            var startsWithUnc = false;
            // After one trailing backslash is removed, "C:\" becomes "C:", which is accepted at
            // once.
            if (testPath.EndsWith("\\")) testPath = testPath.Substring(0, testPath.Length - 1);
            if (testPath.EndsWith(":") && testPath.Length == 2) return true;
            if (testPath.StartsWith("\\\\"))
            {
                testPath = testPath.Substring(2);
                startsWithUnc = true;
            }
            var splittedDirectory = testPath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
            if (isAbsolutePath)
            {
                // A drive path's first segment must be two characters, such as "C:". A UNC server
                // segment is only checked for invalid path characters above.
                if (!startsWithUnc && splittedDirectory[0].Length != 2) return false;
            }
            else
            {
                if (!IsValidFilename(splittedDirectory[0])) return false;
            }
            // Empty segments from doubled separators fail IsValidFilename.
            for (int i = 1; i < splittedDirectory.Length; i++)
            {
                if (!IsValidFilename(splittedDirectory[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// Uri accepts both file URIs and plain absolute paths. Relative input makes it throw.
        /// Trailing separators are removed and the result is upper-cased, so case and a trailing
        /// slash do not affect equality.
        /// </summary>
        internal static string NormalizePath(string path) { return Path.GetFullPath(new Uri(path).LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).ToUpperInvariant(); }

        internal static bool DirectoryEquals(string dir1, string dir2)
        {
            try
            {
                return NormalizePath(dir1) == NormalizePath(dir2);
            }
            catch
            {
                // Any exception, including a relative path rejected by Uri, counts as not equal.
                return false;
            }
        }

        internal static string RemoveInvalidCharacters(string nameToFix)
        {
            // only alphabetic characters, numbers and underscores are acceptable as control file names
            var stringBuilder = new StringBuilder();
            for (int i = 0; i < nameToFix.Length; i++)
            {
                // IsLetterOrDigit also accepts non-ASCII letters and digits. All other characters
                // are dropped. Example: "my-file.v2" becomes "myfilev2".
                if (Char.IsLetterOrDigit(nameToFix[i]) || nameToFix[i] == '_')
                {
                    stringBuilder.Append(nameToFix[i]);
                }
                else
                {
                    stringBuilder.Append("");
                }
            }
            return stringBuilder.ToString();
        }

        private static void DeleteFileSystemInfoRecursive(FileSystemInfo info)
        {
            // Children are deleted first because DirectoryInfo.Delete without recursion fails on a
            // non-empty folder.
            if (info is DirectoryInfo dir)
            {
                foreach (var child in dir.GetFileSystemInfos())
                    DeleteFileSystemInfoRecursive(child);
            }

            // Clearing ReadOnly first lets Delete succeed on read-only entries.
            info.Attributes = FileAttributes.Normal;
            info.Delete();
        }

        private static void RemoveReadOnlyAttribute(string path)
        {
            FileInfo info = new FileInfo(path);
            info.Attributes = info.Attributes & ~FileAttributes.ReadOnly;
        }

        /// <summary>
        /// Tries to evaluate the search path root. This is the fixed part of the specified path, like the drive letter
        /// or the contextual directory which should be used as search root.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="separators"></param>
        /// <param name="workingDirectory"></param>
        /// <param name="searchStart"></param>
        /// <returns></returns>
        static string GetSearchRoot(string path, IList<char> separators, string workingDirectory, out int searchStart)
        {
            string pathRoot = Path.GetPathRoot(path);
            if (pathRoot == null)
            {
                throw new NullReferenceException(nameof(pathRoot));
            }
            // Example: "C:\logs\*.txt" gives root "C:\" and searchStart 3. "*\x" gives an empty
            // root and searchStart 0.
            searchStart = pathRoot.Length;
            while (searchStart < path.Length && separators.Contains(path[searchStart]))
            {
                ++searchStart;
            }

            // if we have no drive information (relative path) apply contextual working directory (if specified), otherwise use current working directory.
            if (string.IsNullOrEmpty(pathRoot))
            {
                // "." resolves against the process's current directory at search time.
                pathRoot = (string.IsNullOrEmpty(workingDirectory) ? "." : workingDirectory);
            }

            return pathRoot;
        }

        private static class NativeMethods
        {
            [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern uint GetShortPathName([MarshalAs(UnmanagedType.LPWStr)]string lpszLongPath, [MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpszShortPath, uint cchBuffer);

        }
    }
}
