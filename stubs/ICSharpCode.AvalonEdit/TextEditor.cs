// Stand-in for AvalonEdit's TextEditor (AvalonEdit is not served): shows its document in a
// RichTextBox, rebuilt on every document change.
using System;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : ContentControl
    {
        private readonly RichTextBox view = new RichTextBox { IsReadOnly = true };

        public TextEditor()
        {
            Content = view;
            Document.Changed += (s, e) => Dispatcher.Invoke(new Action(() => view.Document = TextArea.TextView.Render(Document)));
        }

        public TextDocument Document { get; } = new TextDocument();

        public TextArea TextArea { get; } = new TextArea();

        public bool IsReadOnly
        {
            get { return view.IsReadOnly; }
            set { view.IsReadOnly = value; }
        }

        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return view.HorizontalScrollBarVisibility; }
            set { view.HorizontalScrollBarVisibility = value; }
        }
    }
}
