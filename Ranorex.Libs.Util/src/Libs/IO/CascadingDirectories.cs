/*
 * Builds every combination of folder and file name in the order chosen by ProbeMode, and returns
 * the first candidate that is a rooted path of an existing file, or None if there is no such
 * candidate.
 */
namespace Ranorex.Libs.IO
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Ranorex.Common.Extensions;
    using Ranorex.Common.IO;
    using Ranorex.Common.Types;

    /// <summary>
    /// Folders probed in order for the first existing file of a list of file names.
    /// </summary>
    internal sealed class CascadingDirectories
    {
        private readonly IFileSystemService fileSystem;

        public CascadingDirectories(IFileSystemService fileSystem, string[] directories)
        {
            this.fileSystem = fileSystem;
            Directories = directories;
        }

        public string[] Directories { get; }

        public Opt<string> GetFile(IEnumerable<string> fileNames, ProbeMode mode)
        {
            // The names are copied into an array because the query enumerates them once for each
            // folder.
            var names = fileNames.ToArray();
            // For folders A and B and names x and y, IterateFolderFirst probes A/x, A/y, B/x, B/y.
            // Any other mode probes A/x, B/x, A/y, B/y.
            var candidates = mode == ProbeMode.IterateFolderFirst
                ? Directories.SelectMany(dir => names.Select(name => Path.Combine(dir, name)))
                : names.SelectMany(name => Directories.Select(dir => Path.Combine(dir, name)));

            foreach (var candidate in candidates)
            {
                // A relative candidate is skipped rather than resolved against the current
                // directory, and only rooted candidates are checked for existence.
                if (Path.IsPathRooted(candidate) && fileSystem.File.Exists(AbsoluteFilePath.FromString(candidate)))
                    return candidate.ToOpt();
            }
            return Opt<string>.None;
        }
    }
}
