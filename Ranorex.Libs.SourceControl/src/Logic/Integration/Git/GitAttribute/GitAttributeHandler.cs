/*
 * Reads and writes .gitattributes files through the injected file system service. It checks
 * whether a file exists, reads a whole file into a GitAttributeFile, and writes one back,
 * replacing the file with its current lines.
 */
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitAttribute
{
    internal sealed class GitAttributeHandler : IGitAttributeHandler
    {
        private readonly IFileSystemService fileSystemSvc;

        public GitAttributeHandler(IFileSystemService fileSystemSvc)
        {
            this.fileSystemSvc = fileSystemSvc.CheckNotNull(nameof(fileSystemSvc));
        }

        public bool FileExists(AbsoluteFilePath gitAttrFilePath)
        {
            return fileSystemSvc.File.Exists(gitAttrFilePath);
        }

        public GitAttributeFile GetFile(AbsoluteFilePath gitAttrFilePath)
        {
            // There is no existence check here; GitSourceControl calls FileExists before every
            // GetFile.
            return new GitAttributeFile(gitAttrFilePath, fileSystemSvc.File.ReadAllLines(gitAttrFilePath));
        }

        public void WriteFile(GitAttributeFile file)
        {
            file.CheckNotNull(nameof(file));
            fileSystemSvc.File.WriteAllLines(file.Path, file.Lines);
        }
    }
}
