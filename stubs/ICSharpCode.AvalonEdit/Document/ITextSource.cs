// Stand-in for AvalonEdit's ITextSource (AvalonEdit is not served): a read-only text.
namespace ICSharpCode.AvalonEdit.Document
{
    public interface ITextSource
    {
        string Text { get; }
    }
}
