/*
 * Replaces the code editor's Help command binding so that Help opens the Ranorex documentation.
 * Each time the active view changes, it finds the current text editor, looks up the first binding
 * for ApplicationCommands.Help and swaps it for one that calls OnHelpExecuted.
 */
using System.Windows;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.AddIn;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    internal class HelpAutostartCommand : AutostartCommandBase
    {
        protected override void OnActiveViewContentChanged()
        {
            if (WorkbenchSingleton.Workbench == null)
            {
                return;
            }

            var textEditor = SharpDevelopHelper.GetCurrentTextEditorControl();
            if (textEditor == null)
            {
                return;
            }

            // The cast assumes the editor's TextEditor service is a CodeEditorView. If there is no
            // Help binding, nothing is added; a binding added here is found and swapped again on
            // later changes, so the number of Help bindings stays the same.
            var avalonEditor = (CodeEditorView)textEditor.GetService(typeof(ICSharpCode.AvalonEdit.TextEditor));
            var cmd = GetHelpCommand(avalonEditor.CommandBindings);

            if (cmd != null)
            {
                avalonEditor.CommandBindings.Remove(cmd);
                avalonEditor.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, OnHelpExecuted));
            }
        }

        private static CommandBinding GetHelpCommand(CommandBindingCollection commandBindings)
        {
            foreach (CommandBinding binding in commandBindings)
            {
                if (binding.Command == ApplicationCommands.Help)
                {
                    return binding;
                }
            }
            return null;
        }
        
        private void OnHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RxDocumentation.ShowDocumentation();
        }
    }
}
