// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): the code editor's
// options (the editor control service's global options).
using ICSharpCode.SharpDevelop.Editor;

namespace ICSharpCode.AvalonEdit.AddIn.Options
{
    public class CodeEditorOptions : TextEditorOptions
    {
        public static CodeEditorOptions Instance { get; } = new CodeEditorOptions();

        CodeEditorOptions() : base(EditorControlService.GlobalOptions)
        {
        }
    }
}
