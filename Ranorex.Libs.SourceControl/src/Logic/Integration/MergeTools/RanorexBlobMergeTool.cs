/*
 * Describes the image merge tool for rximg files. It holds a fixed configuration name, the path of
 * Ranorex.MergeTool.exe inside the directory given at construction, and a template that maps five
 * parameter names to the #PARAM_VALUE# placeholder. No state is shared, and each getter builds its
 * result anew.
 */
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration.MergeTools
{
    using Ranorex.Common.Validation;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal sealed class RanorexBlobMergeTool : IMergeTool
    {
        public string ConfigName
        {
            get
            {
                return "rx-img-merge";
            }
        }

        public RanorexBlobMergeTool(AbsoluteDirPath exeLocation)
        {
            exeLocation.CheckNotNull();
            // Only the constructor assigns the path, by joining the directory with the executable
            // name, so it does not change afterwards.
            this.Path = exeLocation / FileName.FromString("Ranorex.MergeTool.exe");
        }

        public AbsoluteFilePath Path
        {
            get;
            private set;
        }

        /// <summary>
        /// List of supported file extensions.
        /// </summary>
        public IEnumerable<string> SupportedExtensions
        {
            get
            {
                return new ReadOnlyCollection<string>(new List<string>
                {
                   "rximg",
                });
            }
        }

        public IReadOnlyDictionary<string, string> ParamsTemplate
        {
            get
            {
                // Values carry only the placeholder and no command-line flag, and FilePath is a
                // key that the repository tool's template does not have.
                return new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
                {
                    {"BaseFile", "#PARAM_VALUE#"},
                    {"RightFile", "#PARAM_VALUE#"},
                    {"LeftFile", "#PARAM_VALUE#"},
                    {"OutputFile", "#PARAM_VALUE#"},
					{"FilePath", "#PARAM_VALUE#" },
                });
            }
        }
    }
}
