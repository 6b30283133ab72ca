// Stand-in of the IDE host's file utility (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): file-name comparisons and relative paths, the file-saving and file-saved notices, a file loaded with
// its failure reported.
using System;
using System.Collections.Generic;
using System.IO;

namespace ICSharpCode.Core
{
    public static class FileUtility
    {
        public static readonly StringComparer EqualFileNameComparer = StringComparer.OrdinalIgnoreCase;

        public static string ApplicationBinPath => Path.GetDirectoryName(typeof(FileUtility).Assembly.Location);

        public static string NormalizePath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            return Path.GetFullPath(fileName.Replace('\\', Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar);
        }

        public static bool IsEqualFileName(string fileName1, string fileName2)
        {
            if (fileName1 == null || fileName2 == null)
            {
                return fileName1 == fileName2;
            }
            return string.Equals(NormalizePath(fileName1), NormalizePath(fileName2), StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsBaseDirectory(string baseDirectory, string testDirectory)
        {
            if (baseDirectory == null || testDirectory == null)
            {
                return false;
            }
            baseDirectory = NormalizePath(baseDirectory) + Path.DirectorySeparatorChar;
            testDirectory = NormalizePath(testDirectory) + Path.DirectorySeparatorChar;
            return testDirectory.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase);
        }

        public static string GetRelativePath(string baseDirectoryPath, string absPath)
        {
            var baseUri = new Uri(NormalizePath(baseDirectoryPath) + Path.DirectorySeparatorChar);
            var relative = baseUri.MakeRelativeUri(new Uri(NormalizePath(absPath)));
            return Uri.UnescapeDataString(relative.ToString()).Replace('/', '\\');
        }

        public static string GetAbsolutePath(string baseDirectoryPath, string relPath)
        {
            return NormalizePath(Path.Combine(baseDirectoryPath, relPath.Replace('\\', Path.DirectorySeparatorChar)));
        }

        public static bool IsDirectory(string filename)
        {
            return Directory.Exists(filename);
        }

        public static bool IsEmptyDirectory(string path)
        {
            return Directory.Exists(path) && Directory.GetFileSystemEntries(path).Length == 0;
        }

        public static event EventHandler<FileNameEventArgs> FileSaving;

        public static event EventHandler<FileNameEventArgs> FileSaved;

        public static void RaiseFileSaving(FileNameEventArgs e)
        {
            FileSaving?.Invoke(null, e);
        }

        public static void RaiseFileSaved(FileNameEventArgs e)
        {
            FileSaved?.Invoke(null, e);
        }

        /// <summary>Runs the load of the file; a failure is shown to the user and reported as Failed.</summary>
        public static FileOperationResult ObservedLoad(NamedFileOperationDelegate loadFile, string fileName)
        {
            try
            {
                loadFile(fileName);
                return FileOperationResult.OK;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                MessageService.ShowError("Unable to load " + fileName + ": " + ex.Message);
                return FileOperationResult.Failed;
            }
        }
    }
}
