/*
 * Finds the first file with the given extension directly inside one folder, without searching
 * subfolders. It returns that file as an optional value, or None when the folder has no match.
 */
namespace Ranorex.Libs.Extensions
{
    using System.IO;
    using System.Linq;
    using Ranorex.Common.IO;
    using Ranorex.Common.Types;
    using Ranorex.Common.Extensions;

    internal static class ISystemIOExtensions
    {
        public static Opt<AbsoluteFilePath> FirstFileWithExt(this IFileSystemService fileSystem, AbsoluteDirPath folder, FileExtension ext)
        {
            var files = fileSystem.Directory.GetFiles(folder, Pattern.FilesOfType(ext), SearchOption.TopDirectoryOnly);

            // First means first in the order GetFiles returns.
            return files.Any() ? files.First().ToOpt() : Opt<AbsoluteFilePath>.None;
        }
    }
}
