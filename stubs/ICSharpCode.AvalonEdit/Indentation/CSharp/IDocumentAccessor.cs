// Stand-in for AvalonEdit's IDocumentAccessor (AvalonEdit is not served): the lines of a document, one after the other, for an
// indentation strategy.
namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    public interface IDocumentAccessor
    {
        bool IsReadOnly { get; }

        string Text { get; set; }

        bool MoveNext();
    }
}
