/*
 * Opens one version of a merged file outside the merger. The file is copied to a temporary folder,
 * named after the original file with a -Mine, -Theirs or -Base suffix. The copy then goes to the
 * test suite runner or to Spy, or is started directly, depending on what the node belongs to. The
 * temporary copy is deleted when the started process exits.
 */
using System.Diagnostics;
using System.IO;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs.Linq;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Logic.Extensions;
using Ranorex.Tools.Utils;
using Ranorex.Tools.Utils.Input;

namespace Ranorex.Tools.Services
{
    /// <summary>
    /// Provides feature for opening a merged XmlNode in 
    /// external text editor / Ranorex Studio / Ranorex Spy, 
    /// depends on file extensions set with <see cref="MergeTreeExtensionMethods.SetNodeType"/>
    /// </summary>
    internal sealed class OpenFileExternalService : IOpenFileExternalService
    {
        private readonly AppInput input;

        public OpenFileExternalService(AppInput input)
        {
            this.input = input;
        }

        /// <inheritdoc />
        public void Open(Node<XmlNode> node, AbsoluteFilePath file)
        {
            var fileWithExtension = CopyWithFileNameAsOriginal(file);

            var externalEditor = string.Empty;
            var arguments = string.Empty;

            if(node.IsMemberOfTestSuite())
            {
                externalEditor = Paths.GetTestSuiteRunnerPath();
                arguments = fileWithExtension.Path.Value.QuoteIfNeeded();
            }
            else if(node.IsMemberOfRepository())
            {
                externalEditor = Paths.GetSpyPath();
                arguments = fileWithExtension.Path.Value.QuoteIfNeeded();
            }
            else
            {
                // Neither a suite nor a repository node, so the copy itself is started with no
                // arguments, and its extension decides what opens it.
                externalEditor = fileWithExtension.Path.Value;
            }

            var editor = new Process()
            {
                EnableRaisingEvents = true,
                StartInfo = { FileName = externalEditor, Arguments = arguments }
            };
            
            editor.Start();
            // EnableRaisingEvents above is what makes Exited fire. The handler disposes the copy,
            // which deletes its whole temporary directory.
            editor.Exited += (s, e) => fileWithExtension.Dispose();
        }

        private TemporaryFile CopyWithFileNameAsOriginal(AbsoluteFilePath file)
        {
            var fileNameSuffix = string.Empty;
            var resolutionfileName = input.OriginalFileName;
            // Only file names are compared, not full paths. If inputs share a name, the first
            // match in the order Left, Right, Base wins, and a file matching none gets no suffix.
            if(file.File == input.LeftFile.File)
            {
                fileNameSuffix = "-Mine";
            }
            else if(file.File == input.RightFile.File)
            {
                fileNameSuffix = "-Theirs";
            }
            else if(file.File == input.BaseFile.File)
            {
                fileNameSuffix = "-Base";
            }

            // For an original Suite.rxtst and the left file this gives Suite-Mine.rxtst. The
            // extension comes from the original name, not from the copied file.
            return TemporaryFile.CopyOf(file, new FileName(resolutionfileName.Name + fileNameSuffix, resolutionfileName.Extension));
        }
    }
}
