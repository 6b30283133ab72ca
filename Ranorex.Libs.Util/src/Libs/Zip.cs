/*
 * Builds zip archives from FileAlias sets with SharpZipLib and extracts archives with FastZip.
 * ZipFiles installs a name transform that turns each added file's full path into its directory
 * relative to the dictionary's BasePath, followed by its destination name. This keeps the layout
 * below the common base and applies renames. UnzipFiles rejects entries that resolve outside the
 * destination, makes existing target files writable before they are overwritten, and returns the
 * extracted paths.
 */
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Ranorex.Libs
{

    internal static class Zip
    {
        internal static void ZipFiles(List<string> files, string destinationFile)
        {
            // A plain file list is zipped with identity aliases, so entries keep their own names.
            ZipFiles(FileAlias.CreateAsIdentity(files), destinationFile);
        }

        internal static void ZipFiles(FileAliasDictionary files, string destinationFile)
        {
            //create a zip file
            using (Stream destStream = File.Open(destinationFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                using (ZipFile zipStream = ZipFile.Create(destStream))
                {
                    // Wraps the existing transform, so SharpZipLib's own name handling still runs
                    // on the relative name.
                    zipStream.EntryFactory.NameTransform = new RelativeFileNameTransform(files, zipStream.EntryFactory.NameTransform);
                    // The outer using block disposes destStream, so the zip object must not close
                    // it.
                    zipStream.IsStreamOwner = false; // We manage the lifetime of the stream ourselves.
                    // Adds are buffered between BeginUpdate and CommitUpdate. CommitUpdate writes
                    // the archive.
                    zipStream.BeginUpdate();

                    foreach (FileAlias file in files.Files)
                    {
                        string fileName = file.SourcePath.ToString();
                        // Aliases whose source file no longer exists are skipped without an error.
                        if (File.Exists(fileName))
                        {
                            // The last argument asks for Unicode text in the entry name.
                            zipStream.Add(fileName, CompressionMethod.Deflated, true);
                        }
                    }

                    zipStream.CommitUpdate();
                }
            }
        }

        internal static List<string> UnzipFiles(string zipFile, string destination)
        {
            // A null or empty path throws ArgumentNullException. A path to a missing file throws
            // FileNotFoundException.
            if (string.IsNullOrEmpty(zipFile))
            {
                throw new System.ArgumentNullException(nameof(zipFile));
            }

            if (!File.Exists(zipFile))
            {
                throw new FileNotFoundException(zipFile);
            }

            FastZipEvents events = new FastZipEvents();
            var unzippedFiles = new List<string>();
            
            // Records each entry's target path under the destination as soon as it has been
            // extracted.
            events.CompletedFile = (sender, e) =>
                                   {
                                       var unzipped = Path.Combine(destination, e.Name);
                                       unzippedFiles.Add(unzipped);
                                   };
            
            events.ProcessFile = (sender, e) =>
                            {
                                var destinationFile = Path.Combine(destination, e.Name);
                                // An entry such as "..\x.txt" resolves outside the destination,
                                // and throwing here aborts the whole extraction.
                                if (!IsInsideDirectory(destination, e.Name))
                                {
                                    throw new FileLoadException("The zip entry resolves to a path outside of the destination directory.", e.Name);
                                }
                                if (File.Exists(destinationFile))
                                {
                                    // Clears the read-only state of the file about to be
                                    // overwritten. This throws InvalidOperationException if the
                                    // file cannot be made writable.
                                    FileSystem.EnsureFileIsWritable(destinationFile);
                                }
                                e.ContinueRunning = true;
                            };

            events.FileFailure = (sender, e) =>
                            {
                                // Any per-file failure becomes a FileLoadException carrying the
                                // entry name, which stops extraction.
                                throw new FileLoadException(e.Exception.Message, e.Name);
                            };

            FastZip fastZip = new FastZip(events);
            // Directories without files are not created, and file attributes and timestamps are
            // taken from the archive.
            fastZip.CreateEmptyDirectories = false;
            fastZip.RestoreAttributesOnExtract = true;
            fastZip.RestoreDateTimeOnExtract = true;
            fastZip.ExtractZip(zipFile, destination, "");

            return unzippedFiles;
        }

        private static bool IsInsideDirectory(string directory, string name)
        {
            // The trailing separator keeps a sibling such as C:\outside from passing as inside
            // C:\out. Example: C:\out with "..\evil.txt" resolves to C:\evil.txt, which fails the
            // prefix test.
            string root = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }

            string fullPath = Path.GetFullPath(Path.Combine(root, name));
            return fullPath.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
        }

        private class RelativeFileNameTransform : INameTransform
        {
            private readonly FileAliasDictionary aliases;
            private readonly INameTransform baseTransform;

            public RelativeFileNameTransform(FileAliasDictionary aliases, INameTransform baseTransform)
            {
                this.aliases = aliases;
                this.baseTransform = baseTransform;
            }

            #region INameTransform Members

            public string TransformDirectory(string name)
            {
                return baseTransform.TransformDirectory(MakeRelative(name));
            }

            public string TransformFile(string name)
            {
                return baseTransform.TransformFile(MakeRelative(name));
            }

            #endregion

            /// <summary>
            /// Names with no alias, such as directories, are only cleaned. Example: BasePath
            /// C:\proj and source C:\proj\sub\a.txt with destination b.txt give "sub\" + "b.txt",
            /// which CleanName turns into "sub/b.txt".
            /// </summary>
            string MakeRelative(string name)
            {
                FileAlias file = aliases.Find(name);
                if (file == null)
                {
                    return ZipEntry.CleanName(name);
                }

                return ZipEntry.CleanName(
                    Path.Combine(aliases.ChangeBasePath(file, string.Empty),
                                 file.DestinationFileName.ToString()));
            }
        }
    }
}
