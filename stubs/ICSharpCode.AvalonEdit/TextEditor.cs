// Stand-in for AvalonEdit's TextEditor (AvalonEdit is not served): shows its document in a
// RichTextBox, rebuilt on every document change.
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : ContentControl
    {
        private readonly RichTextBox view = new RichTextBox { IsReadOnly = true };

        public TextEditor()
        {
            Content = view;
            TextArea.Document = Document;
            Document.Changed += (s, e) => Dispatcher.Invoke(new Action(() => view.Document = TextArea.TextView.Render(Document)));
        }

        public TextDocument Document { get; } = new TextDocument();

        public TextArea TextArea { get; } = new TextArea();

        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>The document position at a point of the editor: the stand-in's view has no layout of its own
        /// to measure, so there is none.</summary>
        public TextViewPosition? GetPositionFromPoint(Point point) => null;

        public void ScrollTo(int line, int column)
        {
            TextArea.Caret.Position = new TextViewPosition(line, column);
        }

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
