// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): the code editor of a file: its text editor, with the control of
// CodeEditorSplitView.ContainerTopType (created for each editor, its Tag the editor) above it.
using System;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Editor.AvalonEdit;

namespace ICSharpCode.AvalonEdit.AddIn
{
    public class CodeEditor : DockPanel
    {
        FileName fileName;

        public CodeEditor()
        {
            ClassBrowser = new QuickClassBrowser(this);
            if (CodeEditorSplitView.ContainerTopType != null)
            {
                TopContainer = (FrameworkElement)Activator.CreateInstance(CodeEditorSplitView.ContainerTopType);
                TopContainer.Tag = this;
                SetDock(TopContainer, Dock.Top);
                Children.Add(TopContainer);
            }
            Children.Add(PrimaryTextEditor);
        }

        public TextEditor PrimaryTextEditor { get; } = new CodeEditorView();

        public FrameworkElement TopContainer { get; }

        public QuickClassBrowser ClassBrowser { get; }

        public ITextEditor PrimaryTextEditorAdapter { get; private set; }

        public FileName FileName
        {
            get => fileName;
            set
            {
                fileName = value;
                PrimaryTextEditorAdapter = new AvalonEditTextEditorAdapter(PrimaryTextEditor, value);
            }
        }

        public Document.TextDocument Document => PrimaryTextEditor.Document;
    }
}
