using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Tools.Utils.Input;
using Ranorex.Common.IO;

namespace Ranorex.Tools.Logic.Merging
{
    /// <summary>
    /// MergerLogicForCodeFiles' methods used by merge tool.
    /// </summary>
    internal class MergerLogicForCodeFiles
    {
        protected readonly IFileSystemService fileSystem;

        #region Public
        /// <param name="fileService"> <see cref="IFileSystemService"/> instance to be used by this component.</param> 
        public MergerLogicForCodeFiles(IFileSystemService fileService)
        {
            // A null service is rejected here instead of failing later on the first file access.
            fileService.CheckNotNull(nameof(fileService));

            fileSystem = fileService;
        }

        /// <summary>
        /// Generated code file types, RXREP, RXREC, do not have a corresponding metadata file. Thus, in case of conflicts Git always wants to resolve the conflict, 
        /// despite a potential conflit-avoiding setting being defined.
        /// To avoid this unnecessary conflict, we consider the changes that our MergeTool generates as the best and overwrite the changes that are not ours.
        /// </summary>
        /// <param name="appInput">An structure containing all the parameters needed for running our MergeTool.</param>
        /// <returns> True if the input file is generated from a RXREP or a RXREC file, False in any other case.</returns>
        public bool MergeFiles(AppInput appInput)
        {
            // Only generated code is handled. Returning false makes the caller report Failure, and
            // no file is written.
            if (IsGeneratedCode(appInput.OriginalFilePath))
            {
                // This compares the two paths, not file contents. When the output path already is
                // the left file, nothing is copied.
                if(IsOutputFileDifferentFromMine(appInput.LeftFile, appInput.OutputFile))
                {
                    // Overwrite is on, so whatever version control put in the output file is
                    // replaced by the left version.
                    OverwriteOutputFileWithMine(appInput.LeftFile, appInput.OutputFile);
                }
                return true;
            }
            return false;
        }
        #endregion

        #region Private
        /// <summary>
        /// From the file path determines if it is a generated code file, i.e. if a .rxrec or a .rxrep file with the same name exists.
        /// </summary>
        /// <param name="path">Path to the file we are going to analyze.</param>
        private bool IsGeneratedCode(AbsoluteFilePath path)
        {
            // Drops the last two characters, which assumes a two-letter extension such as "cs" or
            // "vb". For example, "Rec1.cs" becomes "Rec1." and then "Rec1.rxrec". A path shorter
            // than two characters throws.
            string pathWithoutExtension = path.Value.Remove(path.Value.Length - 2);
            AbsoluteFilePath rxrec = AbsoluteFilePath.FromString(pathWithoutExtension + "rxrec");
            AbsoluteFilePath rxrep = AbsoluteFilePath.FromString(pathWithoutExtension + "rxrep");
            // A sibling with either extension is enough to treat the file as generated.
            return (fileSystem.File.Exists(rxrec) || fileSystem.File.Exists(rxrep));
        }

        private bool IsOutputFileDifferentFromMine(AbsoluteFilePath mine, AbsoluteFilePath output)
        {
            return mine.CompareTo(output) != 0;
        }

        private void OverwriteOutputFileWithMine(AbsoluteFilePath mine, AbsoluteFilePath output)
        {
            fileSystem.File.Copy(mine, output, true);
        }
        #endregion
    }
}
