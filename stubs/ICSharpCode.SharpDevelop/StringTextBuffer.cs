// Stand-in of the IDE framework's text buffer over a string (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop
{
    public class StringTextBuffer : ITextBuffer
    {
        public StringTextBuffer(string text)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; }

        public int TextLength => Text.Length;

        public ITextBuffer CreateSnapshot() => this;
    }
}
