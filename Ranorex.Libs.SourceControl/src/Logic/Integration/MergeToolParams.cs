/*
 * Parameter names for merge tool templates, plus a token standing for where a parameter's value is
 * substituted.
 */
namespace Ranorex.Libs.SourceControl.Logic.Integration
{
    internal static class MergeToolParams
    {
        public const string BaseFile = "BaseFile";
        public const string LeftFile = "LeftFile";
        public const string RightFile = "RightFile";
        public const string OutputFile = "OutputFile";
        public const string FilePath = "FilePath";

        public const string ValPlaceHolder = "#PARAM_VALUE#";
    }
}
