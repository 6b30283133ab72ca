// Stand-in of the IDE framework's parseable file content finder (ICSharpCode.SharpDevelop, not served): the text of a
// file as the parser sees it (its open editor's, else the file's on disk).
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop
{
    public class ParseableFileContentFinder
    {
        public ITextBuffer Create(FileName fileName) => ParserService.GetParseableFileContent(fileName);
    }
}
