// Stand-in for AvalonEdit's TextArea (AvalonEdit is not served): the editing area of a text editor: its document, caret,
// selection and text view; services (such as the IDE's text editor) are added by the host.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public sealed class TextArea : Control, IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public TextArea()
        {
            Caret = new Caret(this);
            Selection = Selection.Empty;
            CommandBindings.Add(new CommandBinding(AvalonEditCommands.IndentSelection, (s, e) => IndentSelection()));
        }

        /// <summary>Re-indents the lines of the selection (the caret's line when nothing is selected); the depth
        /// counts from the first of them.</summary>
        void IndentSelection()
        {
            if (Document == null)
                return;
            var first = Document.GetLineByOffset(Selection.IsEmpty ? Caret.Offset : Selection.StartOffset).LineNumber;
            var last = Document.GetLineByOffset(Selection.IsEmpty ? Caret.Offset : Selection.EndOffset).LineNumber;
            new CSharpIndentationStrategy(Options).Indent(new TextDocumentAccessor(Document, first, last), true);
        }

        public TextEditorOptions Options { get; set; } = new TextEditorOptions();

        public TextView TextView { get; } = new TextView();

        public TextDocument Document { get; set; }

        public Caret Caret { get; }

        public Selection Selection { get; set; }

        public void AddService(Type serviceType, object service) => services[serviceType] = service;

        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out var service) ? service : null;
    }
}
