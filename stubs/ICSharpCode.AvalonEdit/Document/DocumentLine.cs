// Stand-in for AvalonEdit's DocumentLine (AvalonEdit is not served): one line of a TextDocument, its number and neighbours.
namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class DocumentLine
    {
        internal DocumentLine(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }

        public int Length { get; }

        public int EndOffset => Offset + Length;

        public int LineNumber { get; internal set; }

        public int DelimiterLength { get; internal set; }

        public DocumentLine PreviousLine { get; internal set; }

        public DocumentLine NextLine { get; internal set; }
    }
}
