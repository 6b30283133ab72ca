// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): a line of a document.
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface IDocumentLine
    {
        int Offset { get; }

        int Length { get; }

        int LineNumber { get; }

        string Text { get; }
    }
}
