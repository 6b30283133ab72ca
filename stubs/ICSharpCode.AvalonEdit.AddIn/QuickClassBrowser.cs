// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): the class browser above a code editor: the class at the caret.
using ICSharpCode.SharpDevelop;

namespace ICSharpCode.AvalonEdit.AddIn
{
    public class QuickClassBrowser
    {
        readonly CodeEditor editor;

        internal QuickClassBrowser(CodeEditor editor)
        {
            this.editor = editor;
        }

        /// <summary>The full name of the innermost class at the caret, or null.</summary>
        public string SelectedClassItemText
        {
            get
            {
                var unit = ParserService.GetParseInformation(editor.FileName)?.CompilationUnit;
                var caret = editor.PrimaryTextEditor.TextArea.Caret;
                return unit?.GetInnermostClass(caret.Line, caret.Column)?.FullyQualifiedName;
            }
        }
    }
}
