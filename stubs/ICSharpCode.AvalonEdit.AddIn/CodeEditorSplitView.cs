// Stand-in of the IDE framework's split code editor view (ICSharpCode.AvalonEdit.AddIn, not served): the control type
// an add-in places above every code editor.
using System;

namespace ICSharpCode.AvalonEdit.AddIn
{
    public class CodeEditorSplitView
    {
        public static Type ContainerTopType { get; set; }
    }
}
