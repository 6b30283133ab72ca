// Stand-in of the IDE framework's editor control service (ICSharpCode.SharpDevelop.Editor, not served): the editor options every code editor uses.
using ICSharpCode.AvalonEdit;

namespace ICSharpCode.SharpDevelop.Editor
{
    public static class EditorControlService
    {
        public static TextEditorOptions GlobalOptions { get; } = new TextEditorOptions();
    }
}
