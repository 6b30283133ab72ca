// Stand-in for AvalonEdit's AvalonEditCommands (AvalonEdit is not served): the editing commands a text area handles.
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit
{
    public static class AvalonEditCommands
    {
        /// <summary>Indents the lines of the selection (C# indentation).</summary>
        public static readonly RoutedCommand IndentSelection = new RoutedCommand("IndentSelection", typeof(TextArea));
    }
}
