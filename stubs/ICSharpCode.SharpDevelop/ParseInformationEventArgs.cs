// Stand-in of the IDE framework's parser service (ICSharpCode.SharpDevelop, not served): a file parsed again, with its old and new compilation units.
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Dom;

namespace ICSharpCode.SharpDevelop
{
    public class ParseInformationEventArgs : EventArgs
    {
        public ParseInformationEventArgs(FileName fileName, IProjectContent projectContent, ICompilationUnit oldCompilationUnit, ParseInformation newParseInformation)
        {
            FileName = fileName;
            ProjectContent = projectContent;
            OldCompilationUnit = oldCompilationUnit;
            NewParseInformation = newParseInformation;
        }

        public FileName FileName { get; }

        public IProjectContent ProjectContent { get; }

        public ICompilationUnit OldCompilationUnit { get; }

        public ParseInformation NewParseInformation { get; }

        public ICompilationUnit NewCompilationUnit => NewParseInformation?.CompilationUnit;
    }
}
