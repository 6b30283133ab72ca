// Stand-in for AvalonEdit's StringTextSource (AvalonEdit is not served): a read-only text over a string.
namespace ICSharpCode.AvalonEdit.Document
{
    public class StringTextSource : ITextSource
    {
        public StringTextSource(string text)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; }
    }
}
