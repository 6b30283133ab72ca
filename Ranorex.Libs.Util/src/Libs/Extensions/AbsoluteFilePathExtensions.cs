/*
 * Turns a file path into an optional value that holds the path only when the given file system
 * service reports that the file exists; otherwise it is None.
 */
namespace Ranorex.Libs.Extensions
{
    using System.IO;
    using Ranorex.Common;
    using Ranorex.Common.IO;
    using Ranorex.Common.Types;
    using Ranorex.Common.Extensions;

    internal static class AbsoluteFilePathExtensions
    {
        public static Opt<AbsoluteFilePath> Exists(this AbsoluteFilePath f, IFileSystemService fileSystem)
        {
            return fileSystem.File.Exists(f) ? f.ToOpt() : Opt<AbsoluteFilePath>.None;
        }
    }
}
