/*
 * Represents a file by its absolute source directory, its file name and a destination name that
 * may differ from it. The identity factories set the destination name equal to the source name and
 * collect the aliases into a FileAliasDictionary, dropping any path that throws while it is
 * parsed.
 */
using System.Collections.Generic;
using System.IO;
using Ranorex.Core;

namespace Ranorex.Libs
{
    internal class FileAlias
    {
        FileAlias(string sourcePath, string sourceFilename, string destinationFilename)
        {
            // A null or empty directory, as with a bare name like "a.txt", resolves against the
            // current directory via ".". GetFullPath makes SourceDir absolute, so the dictionary
            // can compare prefixes.
            SourceDir = Path.GetFullPath(string.IsNullOrEmpty(sourcePath) ? "." : sourcePath);
            SourceFileName = sourceFilename;
            DestinationFileName = destinationFilename;
            // This combined path is the key FileAliasDictionary stores and looks aliases up by.
            SourcePath = Path.Combine(SourceDir.ToString(), sourceFilename);
        }

        public CaseInsensitiveString SourceDir { get; }

        public CaseInsensitiveString SourceFileName { get; }

        public CaseInsensitiveString DestinationFileName { get; set; }

        public CaseInsensitiveString SourcePath { get; }

        public static FileAlias CreateAsIdentity(string filename)
        {
            try
            {
                string path = Path.GetDirectoryName(filename);
                string name = Path.GetFileName(filename);
                return new FileAlias(path, name, name);
            }
            catch
            {
                // Any exception from splitting or resolving the path yields null instead of
                // propagating.
                return null;
            }
        }

        public static FileAliasDictionary CreateAsIdentity(List<string> files)
        {
            FileAliasDictionary result = new FileAliasDictionary();

            foreach (string file in files)
            {
                FileAlias alias = CreateAsIdentity(file);
                // Aliases that came back null are left out, so unparsable paths vanish without an
                // error.
                if (alias != null)
                {
                    result.Add(alias);
                }
            }

            return result;
        }
    }
}
