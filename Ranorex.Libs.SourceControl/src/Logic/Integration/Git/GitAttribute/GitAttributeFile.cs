/*
 * Holds a .gitattributes path with an editable copy of its lines, which callers change in place
 * and pass back to be written.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitAttribute
{
    /// <summary>
    /// The lines of a .gitattributes file, e.g. <c>*.rxtst merge=rx-tree-merge</c>.
    /// </summary>
    internal sealed class GitAttributeFile
    {
        public GitAttributeFile(AbsoluteFilePath path, IEnumerable<string> lines)
        {
            this.Path = path.CheckNotNull(nameof(path));
            // Copies the lines into a new list, so edits do not reach the caller's sequence.
            this.Lines = new List<string>(lines.CheckNotNull(nameof(lines)));
        }

        public AbsoluteFilePath Path { get; }

        public List<string> Lines { get; }
    }
}
