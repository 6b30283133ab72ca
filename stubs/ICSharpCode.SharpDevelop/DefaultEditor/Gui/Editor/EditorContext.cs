// Stand-in of the IDE framework's default editor (ICSharpCode.SharpDevelop.DefaultEditor.Gui.Editor, not served): what an editor holds.
using ICSharpCode.NRefactory;
using ICSharpCode.SharpDevelop.Editor;

namespace ICSharpCode.SharpDevelop.DefaultEditor.Gui.Editor
{
    public static class EditorContext
    {
        /// <summary>The parser language of the editor's file (by its extension); null for other files.</summary>
        public static SupportedLanguage? GetEditorLanguage(ITextEditor editor) => ParserFactory.GetSupportedLanguage(editor?.FileName);
    }
}
