// Stand-in for AvalonEdit's Selection (AvalonEdit is not served): a selected range of a text area's document.
namespace ICSharpCode.AvalonEdit.Editing
{
    public sealed class Selection
    {
        public static readonly Selection Empty = new Selection(0, 0);

        Selection(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; }

        public int EndOffset { get; }

        public int Length => EndOffset - StartOffset;

        public bool IsEmpty => Length == 0;

        public static Selection Create(TextArea textArea, int startOffset, int endOffset)
        {
            return startOffset == endOffset ? Empty : new Selection(System.Math.Min(startOffset, endOffset), System.Math.Max(startOffset, endOffset));
        }
    }
}
