// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): the text editor of a code editor;
// F1 (Help) asks the IDE's help for the editor's file, which the stand-in host has none of, so it logs it.
using System.Windows.Input;
using ICSharpCode.Core;

namespace ICSharpCode.AvalonEdit.AddIn
{
    public class CodeEditorView : TextEditor
    {
        public CodeEditorView()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (sender, e) => LoggingService.Info("No help system for the code editor.")));
        }
    }
}
