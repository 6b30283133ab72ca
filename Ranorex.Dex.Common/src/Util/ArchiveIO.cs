/*
 * Wraps DotNetZip to build, extend and unpack zip archives on disk. Every archive object comes
 * from NewZip or ReadZip and passes through Configure, so all calls share the same encoding and
 * buffer settings. Create and ZipFiles build a new archive and write it once at the end.
 * CreateDirectory and Append rewrite an existing archive in place. ExtractAll checks every entry
 * path before extracting.
 */
namespace Ranorex.Dex.Common.Util
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Ranorex.Common.Types;
    using Ranorex.Common.Validation;
    using Ionic.Zip;

    internal sealed class ArchiveIO : IArchiveIO
    {
        public void Create(AbsoluteFilePath zipFile, IEnumerable<AbsoluteFilePath> files)
        {
            files.CheckNotNull("files");

            using (var zip = NewZip())
            {
                // Every file lands in the archive root.
                files.ToList().ForEach(file => zip.AddFile(file.Value, "."));
                zip.Save(zipFile.Value);
            }
        }

        public void CreateDirectory(AbsoluteFilePath zipFile, DirName name)
        {
			// The archive must already exist; it is rewritten in place after the entry is added.
			using (var zip = ReadZip(zipFile.Value))
			{
				zip.AddDirectoryByName(name.Value);
				zip.Save();
			}
        }

        public void Append(AbsoluteFilePath zipFile, RelativeDirPath directoryInArchive, IEnumerable<AbsoluteFilePath> files)
        {
            using (var zip = ReadZip(zipFile.Value))
            {
                foreach (var file in files)
                {
                    zip.AddFile(file.Value, directoryInArchive.Value);
                }

                zip.Save();
            }
        }

        public void ExtractAll(AbsoluteFilePath zipFile, AbsoluteDirPath destinationDir)
        {
			using (var zip = NewZip(zipFile.Value))
			{
                Directory.CreateDirectory(destinationDir.Value);

                // A single trailing separator makes the prefix test match only true children: with
                // base C:\out\ an entry resolving to C:\out2\x is rejected, which a bare C:\out
                // prefix would let through.
                var basePath = Path.GetFullPath(destinationDir.Value)
                                   .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                               + Path.DirectorySeparatorChar;

                // All entries are checked first, so one escaping entry aborts the call before any
                // file is extracted.
                foreach (var entry in zip.Entries)
                {
                    EnsureEntryInsideDir(basePath, entry);
                }

                zip.ExtractAll(destinationDir.Value, ExtractExistingFileAction.OverwriteSilently);
			}
        }

		public void ZipFiles(AbsoluteDirPath baseDir, AbsoluteFilePath targetZip, IEnumerable<AbsoluteFilePath> files, Action<AbsoluteFilePath> onFileProgress)
		{
			using (var zip = NewZip())
			{
			        files.ToList().ForEach(f =>
			                                   {
			                                       var relativeDirInZip = GetDirRelativeFromBaseDir(baseDir, f);
			                                       zip.AddFile(f.Value, relativeDirInZip.Value);
			                                       // Progress is reported after each add but before
			                                       // Save, so the caller hears about a file before the
			                                       // archive is written.
			                                       onFileProgress(f);
			                                   });

				zip.Save(targetZip.Value);
			}
        }

        internal static RelativeDirPath GetDirRelativeFromBaseDir(AbsoluteDirPath baseDir, AbsoluteFilePath f)
        {
            var fileDir    = f.Directory.Value;
            var expectedBase = baseDir.Value;

            // Case-insensitive prefix test; whatever follows the prefix becomes the archive
            // folder, e.g. base C:\work\ and file directory C:\work\a\b give .\a\b.
            if(!fileDir.ToLowerInvariant().StartsWith(expectedBase.ToLowerInvariant()))
            {
                throw new IOException($"File {f} does not have expected base path {expectedBase}.");
            }

            fileDir = ".\\" + fileDir.Substring(expectedBase.Length);

            return RelativeDirPath.FromString(fileDir);
        }

		private static void EnsureEntryInsideDir(string basePath, ZipEntry entry)
		{
			// GetFullPath resolves .. segments, so a name like ../x resolves outside basePath and
			// fails the test.
			var targetPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));

			if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
			{
				throw new IOException($"Archive entry {entry.FileName} lies outside of target directory {basePath}.");
			}
		}

		private static ZipFile NewZip()
		{
			return Configure(new ZipFile());
		}

		private static ZipFile NewZip(string file)
		{
			return Configure(new ZipFile(file));
		}

		private static ZipFile ReadZip(string file)
		{
			return Configure(ZipFile.Read(file));
		}

		private static ZipFile Configure(ZipFile zip)
		{
		    zip.AlternateEncodingUsage     = ZipOption.AsNecessary;
			zip.AlternateEncoding          = Encoding.UTF8;
			zip.CodecBufferSize            = 1024 * 1024;
			zip.BufferSize                 = 1024 * 1024;
			// Minus one turns off parallel deflate; entry names the default code page cannot hold
			// are stored as UTF-8.
			zip.ParallelDeflateThreshold   = -1;

			return zip;
		}
	}
}
