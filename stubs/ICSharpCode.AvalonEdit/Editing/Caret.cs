// Stand-in for AvalonEdit's Caret (AvalonEdit is not served): the caret of a text area, as a line and column (1-based) and as
// an offset into its document.
namespace ICSharpCode.AvalonEdit.Editing
{
    public sealed class Caret
    {
        readonly TextArea textArea;
        TextViewPosition position = new TextViewPosition(1, 1);

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public TextViewPosition Position
        {
            get => position;
            set => position = value;
        }

        public int Line
        {
            get => position.Line;
            set => position = new TextViewPosition(value, position.Column);
        }

        public int Column
        {
            get => position.Column;
            set => position = new TextViewPosition(position.Line, value);
        }

        public int Offset
        {
            get => textArea.Document == null ? 0 : textArea.Document.GetOffset(position.Line, position.Column);
            set => position = new TextViewPosition(textArea.Document.GetLocation(value));
        }

        /// <summary>Scrolls the caret into view (the stand-in's view shows the whole document).</summary>
        public void BringCaretToView()
        {
        }
    }
}
