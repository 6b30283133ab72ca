// Stand-in of the IDE framework's editor over the text editor control (ICSharpCode.SharpDevelop.Editor.AvalonEdit, not served).
using System;
using ICSharpCode.AvalonEdit;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Editor.AvalonEdit
{
    public class AvalonEditTextEditorAdapter : ITextEditor
    {
        public AvalonEditTextEditorAdapter(TextEditor textEditor, FileName fileName)
        {
            TextEditor = textEditor;
            FileName = fileName;
            Document = new AvalonEditDocumentAdapter(textEditor.Document, this);
            Caret = new CaretAdapter(textEditor);
            Language = new DefaultLanguageBinding
            {
                FormattingStrategy = string.Equals(System.IO.Path.GetExtension(fileName ?? string.Empty), ".vb", StringComparison.OrdinalIgnoreCase)
                    ? new ICSharpCode.VBNetBinding.VBNetFormattingStrategy() : (IFormattingStrategy)new CSharpBinding.FormattingStrategy.CSharpFormattingStrategy(),
            };
            textEditor.TextArea.AddService(typeof(ITextEditor), this);
        }

        public TextEditor TextEditor { get; }

        public FileName FileName { get; }

        public IDocument Document { get; }

        public ITextEditorCaret Caret { get; }

        /// <summary>The language of the file (by its extension): Visual Basic, else C#.</summary>
        public ILanguageBinding Language { get; }

        /// <summary>
        /// This stub only scrolls to the place and leaves the caret where it was, unlike the
        /// framework's adapter, which also moves the caret there.
        /// </summary>
        public void JumpTo(int line, int column) => TextEditor.ScrollTo(line, column);

        public void ClearSelection() => TextEditor.TextArea.Selection = ICSharpCode.AvalonEdit.Editing.Selection.Empty;

        public object GetService(Type serviceType)
        {
            if (serviceType.IsInstanceOfType(this))
                return this;
            if (serviceType.IsInstanceOfType(TextEditor))
                return TextEditor;
            if (serviceType.IsInstanceOfType(TextEditor.TextArea))
                return TextEditor.TextArea;
            return TextEditor.TextArea.GetService(serviceType);
        }

        sealed class CaretAdapter : ITextEditorCaret
        {
            readonly TextEditor textEditor;

            public CaretAdapter(TextEditor textEditor)
            {
                this.textEditor = textEditor;
            }

            public int Offset
            {
                get => textEditor.TextArea.Caret.Offset;
                set => textEditor.TextArea.Caret.Offset = value;
            }

            public int Line
            {
                get => textEditor.TextArea.Caret.Line;
                set => textEditor.TextArea.Caret.Line = value;
            }

            public int Column
            {
                get => textEditor.TextArea.Caret.Column;
                set => textEditor.TextArea.Caret.Column = value;
            }

            public ICSharpCode.NRefactory.Location Position
            {
                get => new ICSharpCode.NRefactory.Location(Column, Line);
                set => textEditor.TextArea.Caret.Position = new TextViewPosition(value.Line, value.Column);
            }
        }
    }
}
