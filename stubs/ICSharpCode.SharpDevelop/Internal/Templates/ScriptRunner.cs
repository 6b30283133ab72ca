// Stand-in of the IDE framework's template script runner (ICSharpCode.SharpDevelop, not served): a file template's text
// with its ${Name} tags filled from the file-creation properties.
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class ScriptRunner
    {
        public string CompileScript(FileTemplate item, FileDescriptionTemplate file)
        {
            return StringParser.Parse(file.Content);
        }
    }
}
