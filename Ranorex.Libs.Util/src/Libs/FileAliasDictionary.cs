/*
 * Keeps FileAlias entries keyed by full source path and narrows BasePath to the directory prefix
 * that all added aliases share. ChangeBasePath then re-roots an alias's directory from that common
 * base onto another one, which the zip code uses to build entry names. Rename retargets the
 * destination name of every alias with a given source file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ranorex.Core;

namespace Ranorex.Libs
{
    internal class FileAliasDictionary
    {
        readonly Dictionary<CaseInsensitiveString, FileAlias> files;
        
        public FileAliasDictionary()
        {
            files = new Dictionary<CaseInsensitiveString, FileAlias>();
            // An empty BasePath means nothing has been added yet, so the next Add takes that
            // file's SourceDir as the base.
            BasePath = string.Empty;
        }

        public IEnumerable<FileAlias> Files
        {
            get { return files.Values; }
        }

        public  CaseInsensitiveString BasePath { get; private set; }

        public void Add(FileAlias file)
        {
            // Example: adding C:\a\b and then C:\a\c narrows BasePath to C:\a.
            BasePath = BasePath == string.Empty
                           ? file.SourceDir
                           : GetBasePath(BasePath.ToString(), file.SourceDir.ToString());

            // BasePath is narrowed even for a duplicate source path, but the first alias stored
            // under that path is kept.
            if (!files.ContainsKey(file.SourcePath))
            {
                files.Add(file.SourcePath, file);
            }
        }

        public FileAlias Find(string sourcePath)
        {
            FileAlias result;
            // TryGetValue leaves result null when no alias has this source path.
            files.TryGetValue(sourcePath, out result);
            return result;
        }

        public string ChangeBasePath(FileAlias file, string newBasePath)
        {
            string destDir = file.SourceDir.ToString();

            // Example: BasePath C:\a, SourceDir C:\a\b\c and newBasePath "" give the remainder
            // \b\c, which SaveCombine turns into "b\c\". A directory outside BasePath keeps its
            // full path.
            if (file.SourceDir.StartsWith(BasePath))
            {
                destDir = destDir.Substring(BasePath.ToString().Length);
            }

            destDir = SaveCombine(newBasePath, destDir);

            return destDir;
        }

        internal void Rename(string fileName, string newFileName)
        {
            foreach (FileAlias file in Files)
            {
                if (file.SourceFileName == fileName)
                {
                    file.DestinationFileName = newFileName;
                }
            }
        }

        /// <summary>
        /// Compares segments pairwise, stops at the first mismatch and joins the matches with
        /// backslashes. Example: "C:\a\.\b" and "C:\a\c" give "C:\a". If no segment matches, the
        /// result is empty, and the next Add restarts from that file's directory.
        /// </summary>
        static string GetBasePath(string p1, string p2)
        {
            char dirSep = Path.DirectorySeparatorChar;
            CaseInsensitiveString[] pathParts = Clean(p1.Split(new[] { dirSep }));
            CaseInsensitiveString[] pathParts2 = Clean(p2.Split(new[] { dirSep }));
          
            string result = string.Empty;
            for (int i = 0; i < Math.Min(pathParts.Length, pathParts2.Length); i++)
            {
                if (pathParts[i] != pathParts2[i])
                {
                    break;
                }
                
                result += pathParts[i] + "\\";
            }

            if (!string.IsNullOrEmpty(result))
            {
                // Drops the trailing backslash added by the last matched segment.
                result = result.Substring(0, result.Length - 1);
            }

            return result;
        }

        static CaseInsensitiveString[] Clean(string[] pathParts)
        {
            List<CaseInsensitiveString> list = new List<CaseInsensitiveString>();
            foreach (string part in pathParts)
            {
                // Only "." segments are removed. ".." and empty segments still take part in the
                // comparison.
                if (part != ".")
                {
                    list.Add(part);
                }
            }
            return list.ToArray();
        }
        
        /// <summary>
        /// Joins the non-empty segments of both paths, with a separator after each, so the result
        /// always ends in a separator. A leading "\\" on pathA is written back explicitly because
        /// splitting would lose it.
        /// </summary>
        private static string SaveCombine(string pathA, string pathB)
        {
            StringBuilder builder = new StringBuilder();
            if (pathA.StartsWith("\\\\"))
            {
                builder.Append("\\\\");
            }

            string[] pathAParts = pathA.Split(Path.DirectorySeparatorChar);
            string[] pathBParts = pathB.Split(Path.DirectorySeparatorChar);
            foreach (string part in pathAParts)
            {
                if (part != string.Empty)
                {
                    builder.Append(part);
                    builder.Append(Path.DirectorySeparatorChar);
                }
            }
            foreach (string part in pathBParts)
            {
                if (part != string.Empty)
                {
                    builder.Append(part);
                    builder.Append(Path.DirectorySeparatorChar);
                }
            }

            return builder.ToString();
        }

    }
}
