/*
 * Describes the tree merge tool to the git integration: the name its driver and attribute lines
 * use, the executable inside a given folder, the file extensions it handles, and an argument
 * template for each merge file.
 */
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration.MergeTools
{
    using Ranorex.Common.Validation;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The three-way tree merger for test suites and repositories.
    /// </summary>
    internal sealed class RanorexTreeMergeTool : IMergeTool
    {
        public string ConfigName
        {
            get
            {
                return "rx-tree-merge";
            }
        }

        public RanorexTreeMergeTool(AbsoluteDirPath exeLocation)
        {
            exeLocation.CheckNotNull();
            // The executable name is fixed; only its folder comes from the caller.
            this.Path = exeLocation / FileName.FromString("Ranorex.MagicMerger.exe");
        }

        public AbsoluteFilePath Path
        {
            get;
            private set;
        }

        public IEnumerable<string> SupportedExtensions
        {
            get
            {
                // A new read-only list is built on each access, so callers cannot alter the tool's
                // extensions.
                return new ReadOnlyCollection<string>(new List<string>
                {
                   "rxtst",
                   "rxrep",
                });
            }
        }

        public IReadOnlyDictionary<string, string> ParamsTemplate
        {
            get
            {
                // A new read-only dictionary is returned on each get. GitSourceControl swaps the
                // marker in each value for git's placeholder for that key, giving arguments such
                // as -base:%O.
                return new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
                {
                    {"BaseFile", "-base:#PARAM_VALUE#"},
                    {"LeftFile", "-mine:#PARAM_VALUE#"},
                    {"RightFile", "-theirs:#PARAM_VALUE#"},
                    {"OutputFile", "-output:#PARAM_VALUE#"},
                    {"FilePath", "-filepath:#PARAM_VALUE#"},
                });
            }
        }
    }
}
