// Stand-in of the IDE framework's build error (ICSharpCode.SharpDevelop, not served): an error or warning of a build, at a place of a file.
namespace ICSharpCode.SharpDevelop.Project
{
    public class BuildError
    {
        public BuildError() : this(string.Empty, 0, 0, string.Empty, string.Empty)
        {
        }

        public BuildError(string fileName, int line, int column, string errorCode, string errorText)
        {
            FileName = fileName;
            Line = line;
            Column = column;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public BuildError(string fileName, string errorText) : this(fileName, 0, 0, string.Empty, errorText)
        {
        }

        public string FileName { get; set; }

        public int Line { get; set; }

        public int Column { get; set; }

        public string ErrorCode { get; set; }

        public string ErrorText { get; set; }

        public bool IsWarning { get; set; }
    }
}
