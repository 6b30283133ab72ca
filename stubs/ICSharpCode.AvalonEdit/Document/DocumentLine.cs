// Stand-in for AvalonEdit's DocumentLine (AvalonEdit is not served): one line of a TextDocument.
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
    }
}
